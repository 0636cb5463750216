using System;
using UnityEngine;
using Xunit;
using static GameBoot;

/// <summary>
/// The script jobs of the field, reached by walking from a new game: m03out's exit in its bottom wall leads back
/// to the area map, the world map's second region opens the second area, whose first place enters its town
/// (m04out), with its area's music. There an NPC asks a question and answers by the flag it set, a box gives its
/// item once, an NPC walks its rounds by its action program and a last townsman runs the staff roll; the area's
/// second place enters the quiet land (e03out), whose script runs the field specials and brings the hero back.
/// Each test leaves the game on the title again by the soft reset that the game itself uses.
/// </summary>
public class ScriptJobsTests : IDisposable
{
	static string Line(int n) => GameCore.m_scriptDrive.messageWindow[0].line[n];

	public void Dispose()
	{
		BackToTitle();
	}

	// From the arrival on m03out to column 18 and down through the gap in the bottom wall.
	static void OutOfTheSecondMap()
	{
		Run(64, "KeyRight");
		Run(10);
		Run(48, "KeyDown");
		Run(60);
	}

	// The world map (fourth button) puts its cursor on the first region, below it lies the second region,
	// whose area's first place enters m04out at (10,8).
	static void ToTheSecondTown()
	{
		NewGame();
		ToTheSecondMap();
		OutOfTheSecondMap();
		Run(2, "KeyButton3");
		Run(60);
		Run(2, "KeyDown");
		Run(10);
		Run(2, "KeyButton0");
		Run(60);
		Run(2, "KeyButton0");
		Run(90);
		Assert.Equal(Field.State.NORMAL, GameCore.m_field.m_state);
		Assert.Equal(BgMap.GetFloorIndex("m04out"), GameCore.m_partyWork._hero_map_id & 0x3FF);
		Assert.Equal((10, 8), Cell);
	}

	[Fact]
	public void TheSecondMapsExitOpensTheAreaMapAndTheSecondWorldRegionItsOwnArea()
	{
		NewGame();
		ToTheSecondMap();
		// Map info 0 ends its event list: no events read on from the next map info. m03out is area 1, as the start
		// map, and plays its music.
		Assert.Empty(GameCore.m_field.m_map_info.m_events);
		Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());

		OutOfTheSecondMap();
		AreaMap area = GameCore.m_areamp;
		Assert.Equal(Field.State.AREA_MAP, GameCore.m_field.m_state);
		Assert.Equal("map/wld_01", area.m_bg.m_fname);
		Assert.Equal(1, Field<int>(area, "m_cursor_idx"));

		Run(2, "KeyButton3");
		Run(60);
		Assert.Equal("map/wld_17", area.m_bg.m_fname);
		Run(2, "KeyDown");
		Run(10);
		Run(2, "KeyButton0");
		Run(60);
		Assert.Equal("map/wld_04", area.m_bg.m_fname);
		Assert.Equal(1, area.m_area_no);
		Assert.Equal(0, Field<int>(area, "m_cursor_idx"));

		Run(2, "KeyButton0");
		Run(90);
		Assert.Equal(BgMap.GetFloorIndex("m04out"), GameCore.m_partyWork._hero_map_id & 0x3FF);
		Assert.Equal((10, 8), Cell);
		// m04out is area 2: its own music.
		Assert.Equal("Sound/BGM/BGM_003.sab", Bgm());
	}

	[Fact]
	public void AnAnswerToTheTownsmansQuestionIsRememberedAndChangesWhatHeSaysNextTime()
	{
		ToTheSecondTown();
		int flag = GameCore.m_scriptDrive.data.IndexOfFlagName("fanswer");
		Run(8, "KeyDown");
		Run(10);
		Run(2, "KeyButton0");
		Run(60);
		Assert.Equal(("Do you like our town?", "Yes, very much.", "Not really."), (Line(0), Line(1), Line(2)));
		Assert.Equal(MessageWindow.InSelect, GameCore.m_scriptDrive.messageWindow[0].status);

		// Down to the second answer; the tap (the cancel key in a choice) takes the line under the cursor.
		Run(2, "KeyDown");
		Run(10);
		Run(2, "KeyButton1");
		Run(30);
		Assert.Equal("What a pity. Look around a little more.", Line(0));
		Assert.Equal(2, GameCore.GetFlag(flag));
		Run(2, "KeyButton0");
		Run(30);
		Assert.False(GameCore.IsEvent());

		Run(2, "KeyButton0");
		Run(60);
		Assert.Equal("Still not fond of our town?", Line(0));
		Assert.Equal(MessageWindow.InPause, GameCore.m_scriptDrive.messageWindow[0].status);
		Run(2, "KeyButton0");
		Run(30);
		Assert.False(GameCore.IsEvent());
		Assert.Equal(2, GameCore.GetFlag(flag));
	}

	[Fact]
	public void TheBoxGivesItsItemOnceAndWithAFullBagClosesAgain()
	{
		ToTheSecondTown();
		PartyWork party = GameCore.m_partyWork;
		int[] kinds = (int[])party._party_item_syurui.Clone();
		int[] counts = (int[])party._party_item_kazu.Clone();
		for (int i = 0; i < counts.Length; i++)
		{
			party._party_item_syurui[i] = 100 + i;
			party._party_item_kazu[i] = 1;
		}

		// Below the box at (4,4): left to column 4, up until the box stops the hero.
		Run(48, "KeyLeft");
		Run(10);
		Run(32, "KeyUp");
		Run(10);
		Assert.Equal((4, 5), Cell);
		Run(2, "KeyButton0");
		Run(60);
		Assert.Equal("You cannot carry any more.", Line(0));
		Assert.Equal(0, GameCore.GetTBoxFlag(1));
		Assert.False(party.has_item_by_back_pack(8));
		Run(2, "KeyButton0");
		Run(30);
		Assert.False(GameCore.IsEvent());

		Array.Copy(kinds, party._party_item_syurui, kinds.Length);
		Array.Copy(counts, party._party_item_kazu, counts.Length);
		Run(2, "KeyButton0");
		Run(60);
		Assert.Equal("You found a treasure!", Line(0));
		Assert.Equal(1, GameCore.GetTBoxFlag(1));
		Assert.True(party.has_item_by_back_pack(8));
		Run(2, "KeyButton0");
		Run(30);

		Run(2, "KeyButton0");
		Run(60);
		Assert.False(GameCore.IsEvent());
		int had = Array.IndexOf(kinds, 8) < 0 ? 0 : counts[Array.IndexOf(kinds, 8)];
		Assert.Equal(had + 1, party._party_item_kazu[Array.IndexOf(party._party_item_syurui, 8)]);
	}

	[Fact]
	public void TheWalkerGoesHisRoundsByHisActionProgram()
	{
		ToTheSecondTown();
		Character walker = GameCore.m_field.m_npc[2];
		Assert.Equal(1, walker.m_move_ptn);
		// move_data001: two cells right, a stay, two cells left, a stay, again.
		Assert.True(Until(() => walker.m_cell_x == 16 && walker.m_x == 16 * 8, 150));
		Assert.Equal(4, walker.m_cell_y);
		Assert.True(Until(() => walker.m_cell_x == 14 && walker.m_x == 14 * 8, 150));
		Assert.True(Until(() => walker.m_cell_x == 16, 150));
	}

	[Fact]
	public void TheQuietLandShowsItsLightAndRainThenWavesOutAndBringsTheHeroBack()
	{
		ToTheSecondTown();
		// The world button (m04out's exit jump) opens the area map on the town; its second place is the quiet land.
		Run(2, "KeyButton3");
		Run(60);
		Assert.Equal("map/wld_04", GameCore.m_areamp.m_bg.m_fname);
		Run(2, "KeyRight");
		Run(10);
		Run(2, "KeyButton0");
		Assert.True(Until(() => (GameCore.m_partyWork._hero_map_id & 0x3FF) == BgMap.GetFloorIndex("e03out"), 90));
		Assert.IsType<Field.e03outEvnet>(GameCore.m_field.m_field_event);
		Assert.True(GameCore.IsEvent());

		BgMap.MapObject light = GameCore.m_field.m_bg.GetBgObj("e03out_light");
		ParticleSystem rain = GameObject.Find("SpecialEvent").GetComponent<ParticleSystem>();
		Assert.False(light.m_visible);
		Assert.True(Until(() => light.m_visible, 120));
		Assert.False(rain.isPlaying);
		Assert.True(Until(() => rain.isPlaying, 60));
		Assert.True(Until(() => GameCore.m_field.m_field_event is Field.WaveEvent, 120));
		Assert.False(GameCore.m_fieldSpecialEnd);

		Assert.True(Until(() => GameCore.m_partyWork._hero_map_id == BgMap.GetFloorIndex("m04out"), 90));
		Assert.True(GameCore.m_fieldSpecialEnd);
		Assert.Null(GameCore.m_field.m_field_event);
		Assert.True(Until(() => !GameCore.IsEvent(), 60));
		Assert.Null(GameObject.Find("SpecialEvent"));
		Run(8, "KeyDown");
		Run(10);
		Assert.Equal((10, 9), Cell);
	}

	[Fact]
	public void TheLastTownsmanRunsTheStaffRollAndTheFieldGoesOn()
	{
		ToTheSecondTown();
		ScriptDrive drive = GameCore.m_scriptDrive;
		Run(48, "KeyRight");
		Run(10);
		Assert.Equal((15, 8), Cell);
		Run(2, "KeyButton0");
		Run(60);
		Assert.Equal("Our tale ends here. Farewell!", Line(0));

		Run(2, "KeyButton0");
		Assert.True(Until(() => Field<bool>(drive, "isEndingStaffTextVisible"), 60));
		Assert.Equal("Staff", Field<string>(drive, "staffManagerial"));
		Assert.Equal(new[] { "The Placeholder Team" }, Field<string[]>(drive, "staffName"));
		Assert.True(Until(() => Camera.main.orthographicSize < 270f, 60));
		Assert.True(Until(() => !Field<bool>(drive, "isEndingStaffTextVisible"), 200));
		Assert.Equal(270f, Camera.main.orthographicSize);
		Assert.Null(Field<string[]>(drive, "staffName"));

		Assert.True(Until(() => !GameCore.IsEvent(), 60));
		Run(8, "KeyLeft");
		Run(10);
		Assert.Equal((14, 8), Cell);
	}
}
