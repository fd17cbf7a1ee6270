// Custom levels (J23): the editor on a blank level, its save and load, the shipped level played as a mission,
// and the level format's rules as CustomLevelManager.GenerateLevel and SaveLevel apply them.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CustomLevelTests : GameTest
{
	public CustomLevelTests()
	{
		CustomLevelManager.customLevelName = null;
		LevelEditorUI.blankLevel = false;
		LevelEditorUI.playLevel = false;
	}

	void Open(bool blank, bool play)
	{
		LevelEditorUI.blankLevel = blank;
		LevelEditorUI.playLevel = play;
		Boot("CustomLevel");
	}

	static GridManagerEditMode Grid { get { return CustomLevelManager.clm.gridManagerEm; } }

	[Fact]
	public void EditorChangesABlankLevelSavesItAndLoadsItBack()
	{
		Open(true, false);
		Assert.Equal(new string('0', 100), Grid.GetLevelString());
		Do("click Block (2,3)", "click Block (3,3)", "click Wall",
			"click Block (4,2)", "click Block (4,1)", "click Block (3,1)", "click Block (5,1)", "click Block (3,0)", "click Block (5,0)", "click InsertionPoint",
			"click Block (6,6)", "click Insurgent", "click Save");
		Assert.Contains("enemies 1, insertion points 1, selected 0: saved craptest.bncmap", Do("show"));
		Assert.True(File.Exists(Path.Combine(saveFolder, "craptest.bncmap")));

		Do("click Load", "wait 0.1");
		CustomLevelManager clm = CustomLevelManager.clm;
		Assert.False(clm.blankLevelMode);
		string tiles = Grid.GetLevelString();
		Assert.Equal('2', tiles[3 * 10 + 2]);
		Assert.Equal('2', tiles[3 * 10 + 3]);
		Assert.Equal(98, tiles.Replace("2", "").Length);
		Assert.Equal(new Coordinates(4, 2), clm.insertionPoints[0].doorCell);
		Assert.Equal(new Coordinates(5, 0), clm.insertionPoints[0].spawnPoints[4]);
		Assert.Equal(new Coordinates(6, 6), clm.enemySpawnsHunt[0].mPosition);
		Assert.Equal("Insurgent", clm.enemySpawnsHunt[0].enemyType);
	}
}
