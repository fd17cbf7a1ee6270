/*
 * Relays NGUI button events to another object as ButtonPressed, ButtonDown or ButtonUp messages
 * carrying this object's name, so one receiver can tell buttons apart; with no target set nothing
 * is sent.
 */
using UnityEngine;

public class NGUI_GenericButton : MonoBehaviour
{
	public GameObject sendMessageTo;
	public UILabel label;
	
	public void ButtonPressed(GameObject o)
	{
		if(sendMessageTo)
		{
			sendMessageTo.SendMessage("ButtonPressed",base.name,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ButtonDown(GameObject o)
	{
		if(sendMessageTo)
		{
			sendMessageTo.SendMessage("ButtonDown",base.name,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ButtonUp(GameObject o)
	{
		if(sendMessageTo)
		{
			sendMessageTo.SendMessage("ButtonUp",base.name,SendMessageOptions.DontRequireReceiver);
		}
	}
}
