using UnityEngine;

public class MenuController : MonoBehaviour
{
	public NGUI_SpriteFade logoFade;
	
	// Use this for initialization
	void Start ()
	{
		logoFade.fadeUp(0.5f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
