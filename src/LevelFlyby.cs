/*
 * Holds the flyby camera, its path nodes and its timing values. Skip starts the round's choice
 * phase, tweens the game camera, and disables this component. The editor draws the node path as a
 * gizmo.
 */
using System;
using UnityEngine;

public class LevelFlyby : MonoBehaviour
{
	public Camera cam;
	
	public Transform[] nodes;
	
	public float length;
	
	public float endTime;
	
	public float currentPosition;
	
	private float timeBackedUp;
	
	[NonSerialized]
	public GameCamera gameCamera;
	
	private void Skip()
	{
		GameManager.m.startMakingChoicesForRound();
		gameCamera.TweenFlybyCam();
		this.enabled = false;
	}
	
	private void OnDrawGizmos()
	{
		// DrawPath needs at least two nodes to form a path.
		if (nodes.Length>1)
			iTween.DrawPath(nodes, Color.green);
	}
}
