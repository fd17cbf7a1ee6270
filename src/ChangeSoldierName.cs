/*
 * Lets the player rename a soldier with on-screen touch keyboards. Init fills the labels from the
 * given names or a CharacterInfo. ButtonPressed opens one keyboard or confirms the change. Each
 * frame, Update filters the typed text into the matching label. When a keyboard finishes, Update
 * closes it and restores the earlier name if the entry is empty. Confirming copies the label texts
 * back to the soldier, saves, and hides this object.
 */
using UnityEngine;
using System;
 
public class ChangeSoldierName : MonoBehaviour{
	public string currFirstName;
	public string currLastName;

	public UILabel firstNameLabel;
	public UILabel lastNameLabel;
	public UILabel warningMessage;

    private TouchScreenKeyboard firstNameKeyboard;
    private TouchScreenKeyboard lastNameKeyboard;
	private CharacterInfo soldier;

	/// <summary>
	/// Only these ASCII letters, apostrophe and hyphen are allowed; Update strips every other
	/// character.
	/// </summary>
	private static string alphabetAndAccents = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm'-";
	
	public void Init ( string fName, string lName ){
		currFirstName = fName;
		currLastName = lName;
		firstNameLabel.text = currFirstName;
		lastNameLabel.text = currLastName;
		warningMessage.text = string.Empty;
		
		ScDebug.Log(alphabetAndAccents.Length);
	}
	
	public void Init ( CharacterInfo guy ){
		soldier = guy;
		string firstName = guy.firstName;
		string lastName = guy.lastName;
		
		currFirstName = firstName;
		currLastName = lastName;
		firstNameLabel.text = currFirstName;
		lastNameLabel.text = currLastName;
		warningMessage.text = string.Empty;
		
		ScDebug.Log(alphabetAndAccents.Length);
	}
	
	void Update(){
Profiler.BeginSample("In change soldier name update");				
		if( firstNameKeyboard != null ){
			
			if( firstNameKeyboard.text.Contains(" ") ){
				firstNameKeyboard.text = firstNameKeyboard.text.Replace(" ", string.Empty);
			}
			// Names are capped at 12 characters after spaces are removed.
			if( firstNameKeyboard.text.Length > 12 ){
				firstNameKeyboard.text = firstNameKeyboard.text.Substring(0,12);
			}
			for( int i = 0 ; i < firstNameKeyboard.text.Length ; i++ ){
				if( !alphabetAndAccents.Contains( firstNameKeyboard.text.Substring(i,1) ) ){
					firstNameKeyboard.text = firstNameKeyboard.text.Remove( i, 1 );
					// Setting i to -1 makes the loop's i++ restart at 0, so the whole string is
					// rescanned after each removal; for example, "Jo3n" loses '3' at index 2 and
					// is rescanned as "Jon".
					i = -1;
				}
			}
			
			firstNameLabel.text = firstNameKeyboard.text;
			
			if( firstNameKeyboard.done ){
				// An empty entry falls back to the name set by Init, and clearing the keyboard
				// lets another one open.
				if( firstNameKeyboard.text == string.Empty ){
					firstNameLabel.text = currFirstName;
				}
				
				firstNameKeyboard = null;
			}
		}
		
		if( lastNameKeyboard != null ){
			
			if( lastNameKeyboard.text.Contains(" ") ){
				lastNameKeyboard.text = lastNameKeyboard.text.Replace(" ", string.Empty);
			}
			if( lastNameKeyboard.text.Length > 12 ){
				lastNameKeyboard.text = lastNameKeyboard.text.Substring(0,12);
			}
			for( int i = 0 ; i < lastNameKeyboard.text.Length ; i++ ){
				if( !alphabetAndAccents.Contains( lastNameKeyboard.text.Substring(i,1) ) ){
					lastNameKeyboard.text = lastNameKeyboard.text.Remove( i, 1 );
					i = -1;
				}
			}
			
			lastNameLabel.text = lastNameKeyboard.text;
			
			if( lastNameKeyboard.done ){
				if( lastNameKeyboard.text == string.Empty ){
					lastNameLabel.text = currLastName;
				}
				
				lastNameKeyboard = null;			
			}
		}
Profiler.EndSample();		
	}
	
	public void ButtonPressed ( string buttonId ){
		if( buttonId == "FirstNameButton" ){
			// Only one keyboard may be open, so presses while either is open are ignored.
			if( firstNameKeyboard == null && lastNameKeyboard == null ){
				firstNameKeyboard = new TouchScreenKeyboard (firstNameLabel.text, TouchScreenKeyboardType.NamePhonePad, false, false, false, false, LocStrings.strings["mustEnterName"]);	
			}
		}
		else if( buttonId == "LastNameButton" ){
			if( firstNameKeyboard == null && lastNameKeyboard == null ){
				lastNameKeyboard = new TouchScreenKeyboard (lastNameLabel.text, TouchScreenKeyboardType.NamePhonePad, false, false, false, false, LocStrings.strings["mustEnterName"]);	
			}
		}
		else if( buttonId == "ConfirmNameChange" ){
			if( firstNameKeyboard == null && lastNameKeyboard == null ){
				// After the string-only Init, soldier is null, so confirming saves and closes
				// without renaming a character.
				if( soldier != null ){
					soldier.firstName = firstNameLabel.text;
					soldier.lastName = lastNameLabel.text;
				}
				SaveGame.SaveToPlayerPrefs();
				this.gameObject.SetActiveRecursively( false );
			}
		}
	}
}
