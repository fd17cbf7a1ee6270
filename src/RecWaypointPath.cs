/*
 * Keeps a character's waypoints in order. RollBackToCell moves the trailing run of waypoints
 * inside a given cell back to the position of that run's first waypoint.
 */
using System;
using System.Collections.Generic;

public class RecWaypointPath  {
	public List<RecWaypoint> waypoints;

	public RecWaypointPath() {
		waypoints = new List<RecWaypoint>();
	}

	public void RollBackToCell(GridCell gC) {
		// With zero or one waypoint there is nothing to roll back.
		if(waypoints.Count <= 1) {
			return;
		}
		int i;
		for(i=waypoints.Count-1; i>=0; i--) {
			if(waypoints[i].gridCell != gC) {
				// Steps forward to the first waypoint of the trailing run. With cells A, B, B, B
				// and gC = B, the loop stops at 0 and waypoints 1 to 3 take waypoint 1's position.
				// If the last waypoint is outside gC, only it is rewritten, with its own position.
				if(i != waypoints.Count-1) {
					i++;
				}
				break;
			}
		}
		// Every waypoint is in gC, so the whole path collapses onto the first one.
		if(i==-1) {
			i=0;
		}
		float newLocX = waypoints[i].locX;
		float newLocZ = waypoints[i].locZ;

		for(;i<waypoints.Count; i++) {
			waypoints[i].locX = newLocX;
			waypoints[i].locZ = newLocZ;
		}
	}
}
