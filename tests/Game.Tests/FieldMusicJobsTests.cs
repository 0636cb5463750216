using System;
using System.Linq;
using Xunit;
using static GameBoot;

/// <summary>
/// The field's music, reached by play from the title: the start map plays its area's BGM (area 1, BGM_002), the
/// monster beside the start brings the battle's, the won battle gives the field its music back, and the second
/// area's town (m04out, area 2) plays its own. The test leaves the game on the title by the game's soft reset.
/// </summary>
public class FieldMusicJobsTests : IDisposable
{
	public void Dispose()
	{
		GameBoot.BackToTitle();
	}

	// The BGM playing, read as the start prints the sounds (player/Program.cs, Playing).
	static string Bgm()
	{
		return string.Join(" ", SoundManager.m_SoundList_BGM.m_SoundList.Where(s => s.GetState() == (int)SEAD.SEAD_SOUND_STATE.PLAYING).Select(s => s.GetFileName()));
	}

	[Fact]
	public void TheFieldPlaysItsAreasMusicAndPlaysItAgainAfterABattle()
	{
		GameBoot.NewGame();
		Run(60);
		Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());

		for (int i = 0; i < 30 && GameCore.m_state == GameCore.State.FIELD; i++) Run(4, "KeyRight");
		Run(60);
		Assert.Equal(GameCore.State.BATTLE, GameCore.m_state);
		Assert.Equal("Sound/BGM/BGM_078.sab", Bgm());
		for (int i = 0; i < 400 && GameCore.m_state == GameCore.State.BATTLE; i++) Run(8, "KeyButton0");
		Assert.Equal(GameCore.State.FIELD, GameCore.m_state);
		Run(30);
		Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());

		// m03out (area 1 too) plays the same music; out by its exit and the world map's second region, the
		// second area's first place enters m04out.
		ToTheSecondMap();
		Assert.Equal("Sound/BGM/BGM_002.sab", Bgm());
		Run(64, "KeyRight");
		Run(10);
		Run(48, "KeyDown");
		Run(60);
		Run(2, "KeyButton3");
		Run(60);
		Run(2, "KeyDown");
		Run(10);
		Run(2, "KeyButton0");
		Run(60);
		Run(2, "KeyButton0");
		Run(90);
		Assert.Equal(BgMap.GetFloorIndex("m04out"), GameCore.m_partyWork._hero_map_id & 0x3FF);
		Assert.Equal("Sound/BGM/BGM_003.sab", Bgm());
	}
}
