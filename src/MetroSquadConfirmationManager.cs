/*
 * Confirmation screen for a new squad. refresh fills four soldier name, class and portrait widgets
 * and the squad name from MetroSquadCreationData, and the squad name can be edited through a touch
 * keyboard. Update cleans the keyboard text each frame and writes the result back to
 * MetroSquadCreationData when the keyboard closes; sliding is turned off while it is open.
 */
using UnityEngine;

public class MetroSquadConfirmationManager : MonoBehaviour
{
	public UITexture[] soldierPortraits;
	public UILabel[] soldierNames;
	public TextMesh[] soldierClasses;
	public UILabel squadNameText;
	public string squadName;

	public static string alphabetAndAccents = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm'-";
	/// <summary>
	/// The characters allowed in a typed squad name; Update removes any others.
	/// </summary>
	public static string alphabetAndAccentsAndNumbers = " 0123456789QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm'/-";
	
	private TouchScreenKeyboard squadNameKeyboard = null;
	private bool squadNamePcKeyboard = false;
	private float finishedTime = -666;

	void Awake ()
	{
		LocStrings.Init ();
	}

	void Update ()
	{
		if (squadNameKeyboard != null)
		{
			// The keyboard text is capitalized and cut to 21 characters, then scanned. Removing a
			// character resets i to -1, so the scan restarts at 0.
			if(squadNameKeyboard.text.Length > 0 && char.IsLower(squadNameKeyboard.text[0]))
				squadNameKeyboard.text = char.ToUpper(squadNameKeyboard.text[0]) + squadNameKeyboard.text.Substring(1);

			if (squadNameKeyboard.text.Length>21)
				squadNameKeyboard.text = squadNameKeyboard.text.Substring(0,21);

			for (int i=0; i<squadNameKeyboard.text.Length; i++)
			{
				if (!alphabetAndAccentsAndNumbers.Contains(squadNameKeyboard.text.Substring(i,1)))
				{
					squadNameKeyboard.text = squadNameKeyboard.text.Remove(i,1);
					i = -1;
				}
			}

			setSquadNameText (squadNameKeyboard.text);

			// On done, cancel or close, an empty name falls back to the stored squad name, then
			// the name is saved and sliding is re-enabled.
			if (squadNameKeyboard.done || squadNameKeyboard.wasCanceled || !squadNameKeyboard.active)
			{
				if (squadNameKeyboard.text == string.Empty)
				{
					setSquadNameText(MetroSquadCreationData.squadName);
				}
				
				squadNameKeyboard = null;
				MetroSquadCreationData.squadName = squadName;
				MetroUISlider.Instance.enableSliding = true;
			}
		}
		else
		{
			MetroUISlider.Instance.enableSliding = true;
		}

		// In the editor, squadName is copied to the creation data every frame.
		if (Application.isEditor)
		{
			MetroSquadCreationData.squadName = squadName;
		}
	}
	
	public void startSquadNameKeyboard ()
	{
		if (squadNameKeyboard == null)
		{
			MetroUISlider.Instance.enableSliding = false;
			// The keyboard opens with the current name and shows the localized mustEnterName
			// string as its placeholder.
			squadNameKeyboard = new TouchScreenKeyboard(squadName, TouchScreenKeyboardType.NamePhonePad, false, false, false, false, LocStrings.strings["mustEnterName"]);
		}
	}

	public void FinishKeyboardInput ()
	{
		
		if (squadNamePcKeyboard)
		{
			Debug.Log ("dont finish no!!");
			// Removes '|' characters from the label text, then keeps that text, or falls back to
			// the stored name when it is empty.
			squadNameText.text = squadNameText.text.Replace("|",string.Empty);
			string squadName = squadNameText.text;
			if (squadName == string.Empty)
			{
				setSquadNameText(MetroSquadCreationData.squadName);
			}
			else
			{
				setSquadNameText(squadName);
			}
			MetroSquadCreationData.squadName = this.squadName;
			finishedTime = Time.time;
			
			squadNamePcKeyboard = false;
			MetroUISlider.Instance.enableSliding = true;
		}
	}

	public void refresh ()
	{
		for (int i=0; i<4; i++)
		{
			MetroSquadCreationData.soldierInfo squaddie = MetroSquadCreationData.soldiers[i];
			
			int portrait = squaddie.portrait;
			int specialization = squaddie.specialization;
			string squaddieName = squaddie.firstName + "\n" + MetroSquadCreationData.soldiers[i].lastName;

			soldierNames[i].text = squaddieName;

			soldierClasses[i].text = LocStrings.strings[CharacterInfo.SpecNameFromInt(specialization)];
			
			// The portrait material is loaded from Resources at Portraits/Mug followed by the
			// portrait number.
			soldierPortraits[i].material = Resources.Load("Portraits/Mug"+portrait, typeof(Material)) as Material;
		}

		setSquadNameText (MetroSquadCreationData.squadName);
	}

	/// <summary>
	/// Keeps the label and the squadName field in step.
	/// </summary>
	public void setSquadNameText (string sname)
	{
		squadNameText.text = sname;
		squadName = sname;
	}
}
