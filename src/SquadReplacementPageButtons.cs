/*
 * NGUI click handlers for the squad creation and replacement pages. Most buttons reference either
 * page and forward OnClick to whichever is set, checking creationPage first and playing the
 * UI_Click sound. The name buttons commit typed text back to the page. SilhouetteHolder draws one
 * overview slot as either an incomplete silhouette or a soldier label.
 */
using UnityEngine;

public class ClassChoiceButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public SquadReplacementPage replacementPage;
	
	public int classIndex;
	public bool confirm;
		/// <summary>
		/// confirm chooses between committing the previewed class and previewing classIndex; if
		/// both pages are set, only creationPage gets the call.
		/// </summary>
		void OnClick()
	{
		
		if(creationPage != null)
		{
			if(confirm)
			{
				creationPage.setCurrentClass();
				AudioController.Play("UI_Click");
			}
			else
			{
				creationPage.toggleClassDisplay(classIndex);
				AudioController.Play("UI_Click");
			}
			
			
		}
		else if(replacementPage != null)
		{
			if(confirm)
			{
				replacementPage.setCurrentClass();
				AudioController.Play("UI_Click");
			}
			else
			{
				replacementPage.toggleClassDisplay(classIndex);
				AudioController.Play("UI_Click");
			}
		}
	}
}

public class CompleteSquadButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public SquadReplacementPage replacementPage;

	public bool cancel;
	
	/// <summary>
	/// For the replacement page, cancel is ignored and every click saves the replacements.
	/// </summary>
	void OnClick()
	{
		
		if(creationPage != null)
		{
			if(!cancel)	{
				creationPage.createSquad();
			}	else	{
				creationPage.cancelCreation();
			}
			AudioController.Play("UI_Click");
		}
		else if(replacementPage != null)
		{
			replacementPage.saveReplacements();
			AudioController.Play("UI_Click");
		}
	}
}

public class PCFirstNameSoldierButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public SquadReplacementPage replacementPage;	
	public UILabel nameLabel;
	private string oldName;
	private string firstName;
	private bool activated;
	
	private bool waitingToDelete;
	private float timeDeleteDown;
	/// <summary>
	/// Time of the last committed input; -666 places it far in the past.
	/// </summary>
	private float finishedTime = -666;
	private float timeToTriggerDelete = 0.15f;
	
	/// <summary>
	/// Tells each page that is set that a first name is being typed, which finishes any last name
	/// input still open there.
	/// </summary>
	void Start()
	{
		firstName = nameLabel.text;
		if(creationPage != null)
		{
			creationPage.startedTypingFirstName();
		}
		
		if(replacementPage != null)
		{
			replacementPage.startedTypingFirstName();
		}
	}
	
	void OnClick()
	{
		
	}
	
	void Update()	{	
	}
	
	/// <summary>
	/// Commits typed text: strips every "|" character and falls back to the setName value if the
	/// result is empty. It then stamps finishedTime, stores the name on the page and clears the
	/// page's typing flag.
	/// </summary>
	public void FinishKeyboardInput()
	{
		nameLabel.text = nameLabel.text.Replace("|", string.Empty);
		firstName = nameLabel.text;
		if(nameLabel.text == string.Empty)
		{
			nameLabel.text = oldName;
			firstName = oldName;
		}
		activated = false;
		
		finishedTime = Time.time;
		
		if(creationPage != null)
		{
			creationPage.setCurrentFirstName(firstName);
			creationPage.typingFirstName = false;
		}
		
		if(replacementPage != null)
		{
			replacementPage.setCurrentFirstName(firstName);
			replacementPage.typingFirstName = false;
		}
	}
	
	
	/// <summary>
	/// Sets the label, the current name and the fallback name, so an emptied field returns to this
	/// value.
	/// </summary>
	public void setName(string newName)	{
			nameLabel.text = newName;
			firstName = newName;
			oldName = newName;
	}
}

public class PCLastNameSoldierButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public SquadReplacementPage replacementPage;	
	public UILabel nameLabel;
	private string oldName;
	private string lastName;
	private bool activated;
	private float timeActive;
	
	private bool waitingToDelete;
	private float timeDeleteDown;
	private float finishedTime = -666;
	private float timeToTriggerDelete = 0.15f;
	
	void Start()
	{
		lastName = nameLabel.text;
		
		if(creationPage != null)
		{
			creationPage.startedTypingLastName();
		}
		
		if(replacementPage != null)
		{
			replacementPage.startedTypingLastName();
		}
	}
	
	void OnClick()
	{
		// Ignores clicks within one second of the last commit: with finishedTime 10.0, a click at
		// 10.5 is dropped and one at 11.2 activates. The initial -666 lets the first click
		// through.
		if(Time.time - finishedTime > 1f) {
			activate();
			AudioController.Play("UI_Click");	
		}
	}
	
	/// <summary>
	/// Records the current label as the fallback used when input ends empty.
	/// </summary>
	public void activate()
	{
		oldName = nameLabel.text;
		lastName = oldName;
		activated = true;
		timeActive = 0;
	}
	
	void Update()	{
	}
	
	/// <summary>
	/// Same commit steps as the first name button, storing the result as the page's last name.
	/// </summary>
	public void FinishKeyboardInput()
	{
		nameLabel.text = nameLabel.text.Replace("|", string.Empty);
		lastName = nameLabel.text;
		if(nameLabel.text == string.Empty)
		{
			nameLabel.text = oldName;
			lastName = oldName;
		}
		activated = false;
		
		finishedTime = Time.time;
		
		if(creationPage != null)
		{
			creationPage.setCurrentLastName(lastName);
			creationPage.typingLastName = false;
		}
		if(replacementPage != null)
		{
			replacementPage.setCurrentLastName(lastName);
			replacementPage.typingLastName = false;
		}
	}
	
	public void setName(string newName)	{
			nameLabel.text = newName;
			lastName = newName;
			oldName = newName;
	}
}

/// <summary>
/// Squad name field for the creation page only; creationPage must be set, as no null check guards
/// it.
/// </summary>
public class PCNameSquadButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public UILabel nameLabel;
	private string oldName;
	private string squadName;
	private bool activated;
	
	private bool waitingToDelete;
	private float timeDeleteDown;
	private float finishedTime = -666;
	private float timeToTriggerDelete = 0.15f;
	
	void Start()
	{
		squadName = nameLabel.text;
		creationPage.startedTypingSquadName();
	}
	
	void OnClick()
	{
	}
	
	void Update()	{	
	}
	
	/// <summary>
	/// Commits the squad name with the same rules as the soldier name fields, falling back to the
	/// setName value when empty.
	/// </summary>
	public void FinishKeyboardInput()
	{
		nameLabel.text = nameLabel.text.Replace("|", string.Empty);
		squadName = nameLabel.text;
		if(nameLabel.text == string.Empty)
		{
			nameLabel.text = oldName;
			squadName = oldName;
		}
		activated = false;
		
		finishedTime = Time.time;
		
		creationPage.setCurrentSquadName(squadName);
		creationPage.typingSquadName = false;
	}
	
	public void setName(string newName)	{
			nameLabel.text = newName;
			squadName = newName;
			oldName = newName;
	}
}

public class PortraitChoiceButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public SquadReplacementPage replacementPage;
	
	public int portraitIndex;
	void OnClick()
	{
		if(creationPage != null)
		{
			creationPage.setCurrentPortrait(portraitIndex);
			AudioController.Play("UI_Click");
		}
		else if(replacementPage != null)
		{
			replacementPage.setCurrentPortrait(portraitIndex);
			AudioController.Play("UI_Click");
		}
	}
}

/// <summary>
/// Both pages are checked independently, so if both are set, each saves its current soldier.
/// </summary>
public class SaveCurrSoldierButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public SquadReplacementPage replacementPage;
	void OnClick()
	{
		
		if(creationPage != null)
		{
			creationPage.saveCurrentMan();
			AudioController.Play("UI_Click");
		}
		if(replacementPage != null)
		{
			replacementPage.saveCurrentMan();
			AudioController.Play("UI_Click");
		}
	}
}

public class SilhouetteHolder : MonoBehaviour
{
	public UITexture silhouetteGuy;
	public UISprite warningIcon;
	public UILabel label;
	
	/// <summary>
	/// Marks the slot incomplete with the silhouette, the warning icon and a fixed two-line label.
	/// </summary>
	public void showSilhoutte()
	{
		silhouetteGuy.gameObject.SetActive(true);
		warningIcon.gameObject.SetActive(true);
		label.text = "SOLDIER\nINCOMPLETE";
	}
	
	/// <summary>
	/// Hides the silhouette and warning and shows the given text, such as the result of the page's
	/// soldierString.
	/// </summary>
	public void hideSilhoutte(string soldierString)
	{
		silhouetteGuy.gameObject.SetActive(false);
		warningIcon.gameObject.SetActive(false);
		label.text = soldierString;
	}
}

/// <summary>
/// Selects slot soldierNum on the page; the replacement page acts only if that squaddie is dead.
/// </summary>
public class SoldierEditButton : MonoBehaviour	{
	public SquadCreationPage creationPage;
	public SquadReplacementPage replacementPage;
	public int soldierNum;
	void OnClick()	{
		if(creationPage != null)
		{	
			creationPage.selectMan(soldierNum);
			AudioController.Play("UI_Click");
		}
		else if(replacementPage != null)
		{
			replacementPage.selectMan(soldierNum);
			AudioController.Play("UI_Click");
		}
	}
}

/// <summary>
/// Chooses squadType on the creation page; creationPage must be set.
/// </summary>
public class SquadChoiceButton : MonoBehaviour
{
	public SquadCreationPage creationPage;
	public int squadType;
	void OnClick()
	{
		
		creationPage.setCurrentSquad(squadType);
		AudioController.Play("UI_Click");
	}
}
