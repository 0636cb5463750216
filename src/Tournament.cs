/*
 * Runs a twelve-team knockout bracket and displays it. TounamentManager is a lazily created
 * singleton: Initialize swaps the party's battle order for the _tsuikajun order and draws the
 * entrants, BattleResult plays out the current round and finds the player's next opponent, and End
 * restores the saved order. MenuTournament calls BattleResult once per construction, then reads
 * the entry table, round and results through the static properties to label teams and set win
 * lines; on confirm it either fades to the preparation menu or, after the final, shows the hero
 * pose and exits.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トーナメント関係の処理全般
/// </summary>
class TounamentManager
{
	// ------------------------------------
	// シングルトン。
	static TounamentManager ms_instance;
	TounamentManager()
	{
	}
	public static TounamentManager instance
	{
		get
		{
			if( ms_instance == null )
			{
				ms_instance = new TounamentManager();
			}
			return ms_instance;
		}
	}

	/// <summary>
	/// Set to -1 by Initialize and 0 by the first BattleResult, then raised once per played round,
	/// reaching 4 after the final.
	/// </summary>
	int m_round;
	public static int round
	{
		get{ return instance.m_round; }
	}
	/// <summary>
	/// Team ID, not slot, that the player meets this round; left unchanged once round reaches 4.
	/// </summary>
	int m_nextPlayerOpponent;

	/// <summary>
	/// Holds the party's _narabi while the tournament replaces it; with six entries, the copy loops
	/// need _tsuikajun and _narabi to have at most six.
	/// </summary>
	int[] m_narabi = new int[6];
	/// <summary>
	/// Team ID per bracket slot: 0 to 9 weak teams, 10 to 14 strong teams, 15 the player.
	/// </summary>
	int[] m_entryTable = new int[12];
	public static int[] entryTable
	{
		get{ return instance.m_entryTable; }
	}
	/// <summary>
	/// Strong teams sit in slots 0, 5, 6 and 11 and skip round 0; the weak slots meet in pairs in
	/// round 0.
	/// </summary>
	public static readonly int[] strongTeamIdx = new int[]{0, 5, 6, 11};
	public static readonly int[] weakTeamIdx = new int[]{1, 2, 3, 4, 7, 8, 9, 10};

	/// <summary>
	/// One cell per match 0 to 10, holding the winner's slot index, or -1 while unplayed.
	/// </summary>
	int[] m_battleResult = new int[11];
	public static int[] battleResult
	{
		get{ return instance.m_battleResult; }
	}
	/// <summary>
	/// Row r lists the matches played in round r; round 3 is the single match 10.
	/// </summary>
	public static readonly int[][] battleBlockIdx = new int[][]{
		new int[]{ 0, 1, 2, 3	},
		new int[]{ 4, 5, 6, 7	},
		new int[]{ 8, 9			},
		new int[]{ 10			},
	};

	
	// ------------------------------------
	public static void Initialize()
	{
		instance._Initialize();
	}

	public static void End()
	{
		instance._End();
	}

	public static void BattleResult()
	{
		instance._BattleResult();
	}

	public static int GetPlayerOpponent()
	{
		return instance._GetPlayerOpponent();
	}

	// ------------------------------------
	void _Initialize()
	{
		this.m_round = -1;
		for( int i=0; i < m_battleResult.Length; i++ )
		{
			m_battleResult[i] = -1;
		}

		// 一時的に戦闘順を買ったチーム順にする。
		for( int i=0; i < GameCore.m_partyWork._tsuikajun.Length; i++ )
		{
			m_narabi[i] = GameCore.m_partyWork._narabi[i];
			GameCore.m_partyWork._narabi[i] = GameCore.m_partyWork._tsuikajun[i];
		}

		this._Selection();

	}

	void _End()
	{
		//戦闘順を元に戻す。
		for( int i=0; i < GameCore.m_partyWork._narabi.Length; i++ )
		{
			GameCore.m_partyWork._narabi[i] = m_narabi[i];
		}
	}

	void _Selection()
	{
		for( int i=0; i < m_entryTable.Length; i++ )
		{
			m_entryTable[i] = -1;
		}

		int[] strongTeam = new int[]{
			10, 11, 12, 13, 14
		};
		List<int> resStrongTeam = new List<int>();
		for( int i=0; i < strongTeam.Length; i++ )
		{
			resStrongTeam.Add(i);
		}
		int[] entryStrong = new int[4];
		for( int i=0; i < entryStrong.Length; i++ )
		{
			// Picks four distinct strong IDs: each pick removes its index from the remaining list,
			// and Random.Range with int bounds excludes the upper bound.
			int idx = UnityEngine.Random.Range(0, resStrongTeam.Count);
			entryStrong[i] = strongTeam[resStrongTeam[idx]];
			resStrongTeam.Remove(resStrongTeam[idx]);
		}

		int[] weakTeam = new int[]{
			0, 1, 2, 3, 4, 5, 6, 7, 8, 9
		};
		List<int> resWeakTeam = new List<int>();
		for( int i=0; i < weakTeam.Length; i++ )
		{
			resWeakTeam.Add(i);
		}
		int[] entryWeak = new int[8];
		for( int i=0; i < entryWeak.Length; i++ )
		{
			int idx = UnityEngine.Random.Range(0, resWeakTeam.Count);
			entryWeak[i] = weakTeam[resWeakTeam[idx]];
			resWeakTeam.Remove(resWeakTeam[idx]);
		}

		// プレイヤーチームをランダムでセットする。
		int idxPlayer = UnityEngine.Random.Range(0, entryWeak.Length);
		// The player replaces one of the eight weak picks, so 15 always sits in a weak slot and
		// the team drawn there drops out.
		entryWeak[idxPlayer] = 15;	// プレイヤーは15

		// 組み合わせの確定( 位置を決める。 )
		for( int i=0; i < strongTeamIdx.Length; i++ )
		{
			m_entryTable[strongTeamIdx[i]] = entryStrong[i];
		}
		for( int i=0; i < weakTeamIdx.Length; i++ )
		{
			m_entryTable[weakTeamIdx[i]] = entryWeak[i];
		}
	}

	void _BattleResult()
	{
		bool isNextRound = true;
		if( this.m_round < 0 )
		{
			this.m_round = 0;
			isNextRound = false;
		}
		// Cells 0 to 11 hold slot team IDs and cell 12 + m holds the team ID that won match m, for
		// m 0 to 9; the final's winner has no cell.
		int[] block = new int[22];
		int[] teamInBlock = new int[16];
		// Each row names the two block cells that meet in that match; e.g. match 4 is slot 0
		// against cell 12, the winner of match 0, and match 10 is cells 20 and 21.
		int[][] pos = new int[][]{
			new int[2] { 1, 	2	},
			new int[2] { 3, 	4	},
			new int[2] { 7, 	8	},
			new int[2] { 9, 	10	},

			new int[2] { 0, 	12	},
			new int[2] { 13,	5	},
			new int[2] { 6, 	14	},
			new int[2] { 15, 	11	},

			new int[2] { 16,	17	},
			new int[2] { 18,	19	},
			new int[2] { 20,	21	},
		};

		// 各チームの位置
		for( int i=0; i < teamInBlock.Length; i++ )
		{
			// Maps team IDs 0 to 15 to their slot, or -1 for teams not drawn.
			teamInBlock[i] = -1;
			for( int j=0; j < this.m_entryTable.Length; j++ )
			{
				if( i == this.m_entryTable[j] )
				{
					teamInBlock[i] = j;
					break;
				}
			}

		}

		// 参加したチームを代入
		for( int i=0; i < m_entryTable.Length; i++ )
		{
			block[i] = m_entryTable[i];
		}
		// 現在の結果を代入
		for( int i=0; i < this.m_battleResult.Length - 1 ; i++ )
		{
			int idx = this.m_entryTable.Length + i;
			if( this.m_battleResult[i] >= 0 )
			{
				block[idx] = m_entryTable[this.m_battleResult[i]];
			}
			else
			{
				block[idx] = -1;
			}
		}
		if( isNextRound )
		{
			// 現在のラウンドで戦闘をおこない、
			for( int i=0; i < TounamentManager.battleBlockIdx[this.m_round].Length; i++ )
			{
				// Judge returning true means the first team wins; the result is stored as a slot
				// via teamInBlock, and the winner's team ID is written into block.
				int blockIdx = TounamentManager.battleBlockIdx[this.m_round][i];
				int teamEntry0 = block[pos[blockIdx][0]];
				int teamEntry1 = block[pos[blockIdx][1]];

				if( Judge(teamEntry0, teamEntry1) )
				{
					this.m_battleResult[blockIdx] = teamInBlock[teamEntry0];
				}
				else
				{
					this.m_battleResult[blockIdx] = teamInBlock[teamEntry1];
				}

				// 12 + 10 = 22 is past the end, so the final's winner is not written back.
				if( this.m_entryTable.Length + blockIdx < block.Length )
				{
					block[this.m_entryTable.Length + blockIdx] 
					= this.m_entryTable[this.m_battleResult[blockIdx]];
				}
			}

			// 次のラウンドに進行する。
			++this.m_round;
		}
		if( this.m_round == 4 ){
			return;
		}

		// プレイヤーの対戦相手を探す。
		for( int i=0; i < TounamentManager.battleBlockIdx[this.m_round].Length; i++ )
		{
			int blockIdx = TounamentManager.battleBlockIdx[this.m_round][i];
			if( block[pos[blockIdx][0]] == 15 )
			{
				m_nextPlayerOpponent = block[pos[blockIdx][1]];
				return;
			}
			if( block[pos[blockIdx][1]] == 15 )
			{
				m_nextPlayerOpponent = block[pos[blockIdx][0]];
				return;
			}
		}
	}

	/// <summary>
	/// 戦闘に勝ったか判定
	/// </summary>
	bool Judge( int id1, int id2 ){
		// The player wins in either position; otherwise rand is 0 to 9: equal strength, the first
		// team wins 5 in 10, strong against weak 8 in 10, weak against strong 2 in 10.
		if( id1 == 15 ){
			return true;
		}
		if( id2 == 15 ){
			return false;
		}
		int[] strongID = new int[]{ 10, 11, 12, 13, 14 };
		bool isStrong1 = false;
		bool isStrong2 = false;
		for( int i=0; i < strongID.Length; i++ ){
			if( strongID[i] == id1 ){
				isStrong1 = true;
			}
			if( strongID[i] == id2 ){
				isStrong2 = true;
			}
		}
		int rand = UnityEngine.Random.Range(0, 10);
		if( isStrong1 == isStrong2 ){
			if( rand < 5 ){
				return true;
			}
		}else if( isStrong1 ){
			if( rand < 8 ){
				return true;
			}
		}else{
			if( rand < 2 ){
				return true;
			}
		}
		return false;
	}

	int _GetPlayerOpponent()
	{
		return m_nextPlayerOpponent;
	}
}

/// <summary>
/// トーナメント説明画面。
/// </summary>
class MenuTournament : MenuBase
{
	// ------------------------------------
	/// <summary>
	/// 表示するエントリー数
	/// </summary>
	const int ENTRY_NUM = 12;
	readonly string[] m_TeamName = new string[]
	{
		"mtxt_tum_n_001",
		"mtxt_tum_n_002",
		"mtxt_tum_n_003",
		"mtxt_tum_n_004",
		"mtxt_tum_n_005",
		"mtxt_tum_n_006",
		"mtxt_tum_n_007",
		"mtxt_tum_n_008",
		"mtxt_tum_n_009",
		"mtxt_tum_n_010",
		"mtxt_tum_n_011",
		"mtxt_tum_n_012",
	};
	MenuObjectFont[] m_teamNameObj = new MenuObjectFont[12];
	MenuObjectTounament[] m_entryLine = new MenuObjectTounament[12];
	MenuObjectTexture m_fadeTexture1;
	MenuObjectTexture m_fadeTexture2;
	MenuObjectTexture m_texture;
	bool m_isChangeScene;
	float m_fadePos;
	CVariableWindow[] m_window = new CVariableWindow[12];
	/// <summary>
	/// 0: confirm moves on to preparation; 1: after the final, waiting for line animations; 2: pose
	/// shown, confirm exits.
	/// </summary>
	int m_proc;
	/// <summary>
	/// Per slot, how many rounds that slot has won, filled by SetWinCount.
	/// </summary>
	int[] m_winCount = new int[12];
	// ------------------------------------
	public MenuTournament(MENU_ID type)
		:base(type)
	{
		m_menuWindowName = "tournament1a";
		// The first construction after TounamentManager.Initialize only sets round 0 and finds the
		// opening opponent; each later one plays a round.
		TounamentManager.BattleResult();
		m_proc = 0;
	}
	~MenuTournament()
	{
	}

	// ------------------------------------
	protected override void Initialize()
	{
		if( TounamentManager.round == 4 )
		{
			m_proc = 1;	// プレイヤーのポーズ演出ルート
		}
		// Two black textures start hidden at x -720 and 720; Decision shows them and Draw slides
		// them.
		m_fadeTexture1 = new MenuObjectTexture("menu/logo/daltalor_logo.png", "anten1");
		m_fadeTexture1.SetColor(0f, 0f, 0f);
		m_fadeTexture1.SetScale(0.5f, 1f);
		m_fadeTexture1.SetPriority(9999);
		m_menuWindow.AddMenuObject(m_fadeTexture1);

		m_fadeTexture2 = new MenuObjectTexture("menu/logo/daltalor_logo.png", "anten2");
		m_fadeTexture2.SetColor(0f, 0f, 0f);
		m_fadeTexture2.SetScale(0.5f, 1f);
		m_fadeTexture2.SetPriority(9999);
		m_menuWindow.AddMenuObject(m_fadeTexture2);

		m_fadeTexture1.SetPosition(-720, 0);
		m_fadeTexture2.SetPosition(720, 0);

		m_fadeTexture1.SetVisible(false);
		m_fadeTexture2.SetVisible(false);

		m_isChangeScene = false;
		// Lines start from the previous round's counts and are then given the current ones through
		// SetWin; in state 1 Update waits while any line IsAnime.
		this.SetWinCount(TounamentManager.round - 1);
		for( int i=0; i < m_TeamName.Length; i ++ )
		{
			m_teamNameObj[i] = GetMenuObjectFont(m_TeamName[i]);
			m_teamNameObj[i].SetColor(1);
			Vector2 pos = m_teamNameObj[i].position;
			// The first six names form the left column and move 5 left; the rest move 10 right.
			if( i < 6 )
			{
				pos.x -= 5.0f;
			}
			else
			{
				pos.x += 10.0f;
			}
			m_teamNameObj[i].position = pos;


			int entry = TounamentManager.entryTable[i];
			// Team text sits at ID + 1 in list table 14, e.g. team 0 reads entry 1.
			this.SetTeam(i, entry + 1);
		}
		for( int i=0; i < m_entryLine.Length; i++ )
		{
			m_entryLine[i] 
			= GetMenuObject<MenuObjectTounament>(
				string.Format( "win_line{0}", (i+1).ToString("00") )
				);
			m_entryLine[i].InitWin( m_winCount[i] );
		}

		for( int i=0; i < m_window.Length; i++ )
		{
			m_window[i] = new CVariableWindow();
			m_window[i].Initialize(0);
			m_window[i].SetSize(220, 64);
			// i / 6 picks the column and i % 6 the row, e.g. i = 7 sits at 150 + DRAW_WIDTH, 54 +
			// DRAW_HEIGHT.
			m_window[i].SetPos(150 + UA_IconLoad.DRAW_WIDTH * (i / 6), 54 + UA_IconLoad.DRAW_HEIGHT * (i % 6) );
		}
		for( int i=0; i < 13; i ++ )
		{

			MenuObject obj = this.GetMenuObject( string.Format( "chpic_{0}", (i + 1).ToString() ) );
			obj.SetVisible( false );
		}
		for( int i=0; i < 13; i++ )
		{

			// i == ENTRY_NUM is tested first so entryTable is never read at index 12; chpic_13
			// stays hidden until the pose, as does the player's slot picture after the final.
			if( i == ENTRY_NUM || TounamentManager.entryTable[i] == 15 )
			{

				MenuObjectCharacter obj = this.GetMenuObjectCharacter( string.Format( "chpic_{0}", (i + 1).ToString() ) );
				if( i != ENTRY_NUM && m_proc != 1)
				{
					obj.SetVisible( true );
				}
				obj.SetPartyNumber(0);
				obj.SetDir(1);
				obj.SetPriority(4000);
			}
		}
		this.SetWinCount(TounamentManager.round);
		for( int i=0; i < m_entryLine.Length; i++ )
		{
			m_entryLine[i].SetWin( m_winCount[i] );
		}
	}

	protected override void Release()
	{
		for( int i=0; i < m_window.Length; i++ )
		{
			m_window[i].Release();
		}
	}
	protected override void Update()
	{
		// Returns every frame until all line animations end, then shows chpic_13 in the pose once.
		if( m_proc == 1 )
		{
			for( int i=0; i < m_entryLine.Length; i++ )
			{
				if( m_entryLine[i].IsAnime() ){
					return;
				}
			}
			{
				MenuObjectCharacter obj = this.GetMenuObjectCharacter( "chpic_13" );
				obj.SetVisible( true );
				obj.ArtsPose();
			}
			m_proc = 2;

		}
		if( InputManager.GetMenuInput(false) == InputManager.BUTTONFLAG.OK )
		{
			Decision();
		}
	}
	protected override void Draw()
	{
		foreach( var data in m_window )
		{
			data.Draw(false);
		}
		if( m_isChangeScene )
		{
			// acc is negative after Decision, so texture 2 moves right each frame and texture 1
			// mirrors it leftward; at 1920×1080, m_fadePos is -720 and acc is -32.
			float acc = (this.m_fadePos - 240f) / 30f;
			Vector2 pos = m_fadeTexture2.position;
			pos.x -= acc;
			m_fadeTexture2.SetPosition(pos.x, 0);
			pos.x = -pos.x;
			m_fadeTexture1.SetPosition(pos.x, 0);
		}
	}


	private void SetTeam(int Index, int TeamID)
	{
		string str = MenuListText.GetText(14, TeamID, -1);
		
		string teamName = string.Format("{0}", str);

		this.m_teamNameObj[Index].SetText(teamName);
	}


	private void SetWinCount( int round )
	{
		for( int i=0; i < m_winCount.Length; i++ )
		{
			m_winCount[i] = 0;
		}
		// A round of 0 or less leaves every count at 0.
		if( round <= 0 )
		{
			return;
		}

		for( int i = 0; i < round; i++ )
		{
			for( int j=0; j < TounamentManager.battleBlockIdx[i].Length; j++ )
			{
				int blockIdx = TounamentManager.battleBlockIdx[i][j];
				int winner = TounamentManager.battleResult[blockIdx];
				if( winner >= 0 )
				{
					// Later rounds overwrite earlier ones, so a slot that won rounds 0 and 1 ends
					// at 2.
					m_winCount[winner] = i + 1;
				}
			}
		}
	}
	void Decision(){

		if( m_proc == 0 )
		{
			NextMenu(MENU_ID.TOURNAMENT_PREPARE, false);
			m_menuManager.SetIsFadeChange(true, false);
			m_isChangeScene = true;
			m_fadeTexture1.SetVisible(true);
			m_fadeTexture2.SetVisible(true);
			// ratioY fits the height to 540 and ratioX is the scaled width over 960, capped at 1;
			// at 1440×1080, ratioX is 0.75 and m_fadePos is 600, stored as -600 where texture 2
			// ends up.
			float sizeX = ScreenCtrl.m_DrawWidth;
			float sizeY = ScreenCtrl.m_DrawHeight;
			float ratioX = 1f;
			float ratioY = 1f;

			if( sizeY > 0 )
			{
				ratioY = 540f / sizeY;
			}
			if( sizeX > 0 )
			{
				ratioX = (sizeX * ratioY) / 960f;
			}
			ratioX = (ratioX > 1f) ? 1f : ratioX;
			this.m_fadePos = 960f * ratioX * 0.5f + 240f;
			m_fadeTexture2.SetPosition(m_fadePos, 0);
			m_fadePos = -m_fadePos;
			m_fadeTexture2.SetPosition(m_fadePos, 0);
		}
		else
		{
			// States 1 and 2 leave the menu.
			m_menuManager.MenuExit(true);
		}
	}
}
