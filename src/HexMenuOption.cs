/*
 * One node of a menu tree with parent and child links. A node counts as available only when it is
 * not blocked and, recursively, every child is available too.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HexMenuOption {
	public bool accessBlocked = false;
	public string identifier;
	public string label;
	public string description;
	public string iconPath;
	public bool includeParentInCall;

	public List<string> childrenIndexes;
	public List<HexMenuOption> children;
	public HexMenuOption parent;
	
	public HexMenuOption() {
		childrenIndexes = new List<string>();
		children = new List<HexMenuOption>();
	}
	
	public bool IsAvailable {
		get {
			if (accessBlocked) return false;
			
			foreach(HexMenuOption hmo in children) {
				if (!hmo.IsAvailable) return false;
			}
			
			return true;
		}
	}
	
	public bool HasChildren {
		get {
			// Looks only at children, not at childrenIndexes.
			return children.Count > 0;
		}
	}
}
