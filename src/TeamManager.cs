using UnityEngine;

/// <summary>
/// A Unity component whose constructor, Start and Update are empty.
/// </summary>
public class TeamManager : MonoBehaviour 
{
	public TeamManager () 
    {

	}
	
	void Start () 
    {

	}
	
	void Update () 
    {
	
	}
}
