using System;
using System.IO;
using Xunit;
using static GameBoot;

/// <summary>
/// The field and its event scripts, from a new game on the start map: the map's attributes stop the hero, held keys
/// walk him out by its exit to the area and world maps and on to another map, and ScriptDrive runs a script (its
/// labels, jumps and flags) to its end.
/// Each test leaves the game on the title again by the soft reset that the game itself uses.
/// </summary>
public class FieldTests : IDisposable
{
	public void Dispose()
	{
		BackToTitle();
	}

	[Fact]
	public void TheOpeningScriptShowsItsTextThenEndsWritingItsResultWhileTheHeroWaits()
	{
		NewGame();
		ScriptDrive drive = GameCore.m_scriptDrive;
		drive.data.workMem[0xFE] = 0;
		drive.SetEvent("opdemo");
		Run(30, "KeyLeft");
		Assert.True(GameCore.IsEvent());
		Assert.Equal("Opening demo.", drive.messageWindow[0].line[0]);
		Assert.Equal(0, drive.data.workMem[0xFE]);
		Assert.Equal((32, 51), Cell);

		Run(120);
		Assert.False(GameCore.IsEvent());
		Assert.Equal(MessageWindow.Closed, drive.messageWindow[0].status);
		Assert.Equal(2, drive.data.workMem[0xFE]);
		Run(8, "KeyLeft");
		Run(10);
		Assert.Equal((31, 51), Cell);
	}

	[Fact]
	public void WallsBlockOnlyWithAllTheirBitsAndOneWayCellsOnlyFromOneSide()
	{
		NewGame();
		Field field = GameCore.m_field;
		var cases = new (int attr, int dir, bool open)[]
		{
			(0, 3, true),
			(Field.ATTR_OB1, 3, false),
			(Field.ATTR_OB2, 3, false),
			(Field.ATTR_OBN, 3, true),
			(Field.ATTR_TBOX, 3, false),
			(Field.ATTR_OBU, 1, false),
			(Field.ATTR_OBU, 0, true),
			(Field.ATTR_OBD, 0, false),
			(Field.ATTR_OBD, 3, true),
		};
		foreach (var c in cases)
		{
			field.m_bg.SetAttr(33, 51, c.attr);
			Hero.m_dir = c.dir;
			Assert.True(c.open == field.can_move(Hero, 33, 51), "attr " + c.attr.ToString("X") + " dir " + c.dir);
		}
	}

	[Fact]
	public void WalkingOutOfTheStartMapOpensTheAreaMapAndAPlaceThereEntersAnotherMap()
	{
		NewGame();
		Run(8, "KeyLeft");
		Run(40, "KeyDown");
		Run(60);
		Assert.Equal(Field.State.AREA_MAP, GameCore.m_field.m_state);
		Assert.Equal("map/wld_01", GameCore.m_areamp.m_bg.m_fname);

		// The fourth button opens the world map; each of its regions opens this area again.
		Run(2, "KeyButton3");
		Run(60);
		Assert.Equal("map/wld_17", GameCore.m_areamp.m_bg.m_fname);
		Run(2, "KeyButton0");
		Run(60);
		Assert.Equal("map/wld_01", GameCore.m_areamp.m_bg.m_fname);

		// The cursor starts on the place back to the start map; the next place enters m03out.
		Run(2, "KeyRight");
		Run(2, "KeyButton0");
		Run(90);
		Assert.Equal(Field.State.NORMAL, GameCore.m_field.m_state);
		Assert.Equal(BgMap.GetFloorIndex("m03out"), GameCore.m_partyWork._hero_map_id & 0x3FF);
		Assert.Equal((10, 8), Cell);
	}

	// A script added beside the game's own (r3script): a failed check skips its goto, a <label> line calls and
	// returns, a passed check jumps, a background colour fade ends on its colour, and a message before the end waits
	// for a key.
	const string Script =
		"fldcheck|||\n" +
		"|setFlag $<flag0100>$3||\n" +
		"|checkFlag $<flag0100>$12||\n" +
		"|goto fldwrong||\n" +
		"|set1Byte $E0$01||\n" +
		"|<fldsub>||\n" +
		"|checkFlag $<flag0100>$34||\n" +
		"|goto fldright||\n" +
		"|set1Byte $E2$01||\n" +
		"|end||\n" +
		"fldsub|||\n" +
		"|set1Byte $E1$01||\n" +
		"|end||\n" +
		"fldright|||\n" +
		"|set1Byte $E3$01||\n" +
		"|fadeOutBG 255,0,0,20||\n" +
		"||Done.|Done.\n" +
		"|end||\n" +
		"fldwrong|||\n" +
		"|set1Byte $E4$01||\n" +
		"|end||\n";

	[Fact]
	public void ScriptChecksSkipOrTakeTheirGotoAndLabelLinesCallAndReturn()
	{
		NewGame();
		string root = Path.Combine(Path.GetTempPath(), "field-tests-resources");
		Directory.CreateDirectory(Path.Combine(root, "r3script"));
		foreach (string file in Directory.GetFiles(Path.Combine(GameBoot.Assets(), "Resources", "r3script")))
		{
			File.Copy(file, Path.Combine(root, "r3script", Path.GetFileName(file)), true);
		}
		File.AppendAllText(Path.Combine(root, "r3script", "r3script.txt"), Script);
		ScriptDrive game = GameCore.m_scriptDrive;
		string resources = UnityEngine.Resources.root;
		try
		{
			UnityEngine.Resources.root = root;
			var drive = new ScriptDrive();
			UnityEngine.Resources.root = resources;
			drive.SetUp();
			GameCore.m_scriptDrive = drive;
			drive.SetEvent("fldcheck");
			Run(60);
			int[] mem = drive.data.workMem;
			Assert.Equal(3, GameCore.GetFlag(100));
			Assert.Equal((1, 1, 0, 1, 0), (mem[0xE0], mem[0xE1], mem[0xE2], mem[0xE3], mem[0xE4]));
			Assert.Equal("Done.", drive.messageWindow[0].line[0]);
			Assert.Equal(new UnityEngine.Color(0f, 1f, 1f), GameCore.m_field.m_bg.m_layers[0].m_color);
			Assert.True(GameCore.IsEvent());
			Run(2, "KeyButton0");
			Run(30);
			Assert.False(GameCore.IsEvent());
		}
		finally
		{
			UnityEngine.Resources.root = resources;
			GameCore.m_scriptDrive = game;
		}
	}
}
