// What every test shares: a fresh engine, save folder and game statics (a new launch, as Unity reloads scripts
// before each play), and the host's commands, as a player gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, as the assembly attribute sets, because they share the engine, the
/// statics and PlayerPrefs.folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Each test gets a fresh folder, so no save reaches another test.
	/// </summary>
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "breach-tests-" + Guid.NewGuid().ToString("N"));

	static List<KeyValuePair<FieldInfo, object>> launchStatics;

	protected GameTest()
	{
		RestoreLaunchStatics();
		UnityEngine.Random.seed = 0;	// the engine's Random as at launch too
		Directory.CreateDirectory(saveFolder);
		// Prefs point at the new folder, and clearing SaveGame.initialized makes the next boot
		// load from it.
		PlayerPrefs.folder = saveFolder;
		SaveGame.initialized = false;
		Engine.Reset();
	}

	// The game's and plug-ins' static fields as the first test found them.
	static void RestoreLaunchStatics()
	{
		// The snapshot is taken only on the first call, so it holds the state before any test ran.
		if (launchStatics == null) {
			launchStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Assembly assembly in new Assembly[] { typeof(GameManager).Assembly, typeof(UICamera).Assembly }) {
				foreach (Type type in assembly.GetTypes()) {
					// Static fields of an open generic type have no value to read.
					if (type.IsGenericTypeDefinition)
						continue;
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						// const fields cannot be set, and readonly ones are left as their
						// initializer made them.
						if (!field.IsLiteral && !field.IsInitOnly)
							launchStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
					}
				}
			}
		}
		// Each restore copies again, so a test never changes the snapshot itself.
		foreach (KeyValuePair<FieldInfo, object> saved in launchStatics)
			saved.Key.SetValue(null, Copy(saved.Value));
	}

	// A fresh copy of a collection, so that what a test adds to it doesn't reach the next one.
	static object Copy(object value)
	{
		// Arrays are cloned shallowly, so their elements are still shared.
		if (value is Array)
			return ((Array)value).Clone();
		// Generic lists and dictionaries are rebuilt through their copy constructor. Any other
		// object held in a static stays shared.
		if ((value is IList || value is IDictionary) && value.GetType().IsGenericType)
			return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	protected void Boot(string scene)
	{
		Host.Boot(scene);
	}

	// Runs the commands; returns what they printed.
	protected string Do(params string[] commands)
	{
		// One writer collects every command's output, in order.
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			Host.Execute(command, output);
		return output.ToString();
	}

	public void Dispose()
	{
		Engine.Reset();
		// A folder still in use must not fail the test, so it is left behind.
		try { Directory.Delete(saveFolder, true); } catch (IOException) {}
	}
}
