// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class NameGenerator {
	public static bool namesLoaded;

	public static void LoadNames() {
	}

	public static string GetFirstName() {
		return null;
	}

	public static string GetLastName() {
		return null;
	}
}
