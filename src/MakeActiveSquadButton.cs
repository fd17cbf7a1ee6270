using UnityEngine;

//switchs the displayed squad to active
public class MakeActiveSquadButton : MonoBehaviour 
{
	public PCSquadPage squadPage;

	private void OnClick() 
	{
		AudioController.Play("UI_Click");
		squadPage.makeCurrentlyViewedActive();
        PizzaPrefs.SaveToDisk();
    }
}
