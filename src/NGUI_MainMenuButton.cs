/*
 * Base for main menu buttons: empty handlers to override, plus helpers to set the label and fade
 * every widget.
 */
using UnityEngine;

public class NGUI_MainMenuButton : MonoBehaviour
{	
	public UILabel label;
	public UIWidget[] widgets;

	void Awake()
	{
		// Collected once here, so widgets added later are not faded.
		widgets = this.GetComponentsInChildren<UIWidget>();
	}
	
	public virtual void ButtonPressed(GameObject o)
	{}
	public virtual void ButtonOver(GameObject o)
	{}
	public virtual void ButtonOff(GameObject o)
	{}
	
	public void SetAlphaOnWidgets(float a)
	{
		foreach (UIWidget widget in widgets)
		{
			Color c = widget.color;
			c.a = a;
			widget.color = c;
		}
	}
	
	public void SetLabel(string s)
	{
		if(label)
		{
			label.text = s;
		}
	}
}
