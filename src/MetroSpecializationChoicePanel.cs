/*
 * When the slider is not scrolling, a click records the chosen specialization (non-negative index
 * only) with an analytics event and then opens the class detail view.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Specialization Choice Panel")]
public class MetroSpecializationChoicePanel : MonoBehaviour
{
	public int choiceIndex;


	public MetroSquadCreationManager squadCreationManager;

	void OnClick ()
	{
		if (MetroUISlider.Instance.NotScrolling())
		{
			if(choiceIndex >=0){
				Apsalar.SendEvent("clk_sqdcreat_"+CharacterInfo.SpecNameFromInt(choiceIndex));
				MetroSquadCreationData.setCurrentSpecialization (choiceIndex);
			}
			Apsalar.SendEvent("clk_sqdcreat_classDetail");
			squadCreationManager.showClassDetail();
		}
	}
}
