using UnityEngine;

//base of every page of the desktop menu.  PCMenuManager turns the page's object on and off by name and then calls
//these; a page overrides them to fill itself in when it opens (num: the squad, soldier or element it is opened for)
public class PCMenu : MonoBehaviour {

	public virtual void initialize() {
	}

	public virtual void activateMenu(int num) {
	}

	public virtual void deactivateMenu() {
	}
}
