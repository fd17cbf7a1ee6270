// What every test shares: a fresh engine and save folder, and the host's commands, as a player gives them.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "breach-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(saveFolder);
		PlayerPrefs.folder = saveFolder;
		SaveGame.initialized = false;
		Engine.Reset();
	}

	protected void Boot(string scene)
	{
		Host.Boot(scene);
	}

	// Runs the commands; returns what they printed.
	protected string Do(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			Host.Execute(command, output);
		return output.ToString();
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(saveFolder, true); } catch (IOException) {}
	}
}
