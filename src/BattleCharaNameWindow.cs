/*
 * Draws a name-plate sprite with a character name or a mode label over it. Initialize takes the
 * name from the acting battle unit, while InitCommander uses a fixed mode label. Both load the
 * same texture and layout, and one of them must run before Draw or Release. Character names come
 * from the script drive's npcName table, with the row taken from the unit's player-or-enemy id
 * after remapping, column 1 for English and column 0 otherwise.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// バトル名前ウインドウクラス
/// </summary>
public class BattleCharaNameWindow
{
	private Texture2D texture;	// テクスチャー
	private GS.Sprite sprite;
	private int posX;						// X座標
	private int posY;						// Y座標
	private int sizeX;						// X幅
	private int sizeY;						// Y幅
	private bool isVisible;					// 表示状態
	private string name;					// 名前

	private string path = "Battle/UI/btlwdw_1_b_2_a_1";

	//コンストラクタ
	public BattleCharaNameWindow () {

	}

	/// <summary>
	/// 生成
	/// </summary>
	public void Initialize() {
		this.texture = Resources.Load(path) as Texture2D;
		this.texture.wrapMode = TextureWrapMode.Clamp;
		this.texture.filterMode = FilterMode.Point;

		this.sprite = new GS.Sprite(false);
		this.sprite.SetTexture(this.texture,false);
		this.sprite.SetFlip(1);
		this.sprite.SetScale(0.5f);
		this.sprite.SetUVAdjust(3.0f);

		this.posX = 570;
		this.posY = 10;
		this.sizeX = 256;
		this.sizeY = 108;
		//名前を入れる
		this.name = string.Empty;
		// Runs after sprite setup and reads GameCore.m_battle.actCharNum and _unit_all, so battle
		// units must already exist when Initialize is called.
		this.SetWindowCharaName();
		//表示ステータス
		this.isVisible = true;
	}

	public void InitCommander() {
		this.texture = Resources.Load(path) as Texture2D;
		this.texture.wrapMode = TextureWrapMode.Clamp;
		this.texture.filterMode = FilterMode.Point;

		this.sprite = new GS.Sprite(false);
		this.sprite.SetTexture(this.texture,false);
		this.sprite.SetFlip(1);
		this.sprite.SetScale(0.5f);
		this.sprite.SetUVAdjust(3.0f);

		this.posX = 570;
		this.posY = 10;
		this.sizeX = 256;
		this.sizeY = 108;
		//名前を入れる
		this.name = string.Empty;
		this.SetCommanderName();
		//表示ステータス
		this.isVisible = true;
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Release() {
		Resources.UnloadAsset(this.texture);
		this.texture = null;
		this.sprite.Term();
		this.sprite = null;
	}
		
	/// <summary>
	/// 描画
	/// </summary>
	public void Draw() {
		if(!this.isVisible) {
			return;
		}
		//ポジション
		float ax = posX;
		float ay = posY;

		this.sprite.Draw(ax, ay);

		//名前
		string s = this.name;
		int newX = 0;
		int newY = 0;
		// This checks language against a literal 1, not UserProfile.LANGUAGE_ID.ENGLISH. In that case the
		// fixed origin (586, 28) is used instead of being offset from posX/posY.
		if(GameCore.m_userProfile.language == 1) {
			newX = 570 + 16;
			newY = 0 + 28;
		}else {
			// In other languages the text is offset from the window origin, so the default (570,
			// 10) puts it at (590, 28).
			newX = posX + 20;
			newY = posY + 18;
		}
		GS.DrawStringMenu(s,newX ,newY, 0, new Color(255f / 255f, 255f / 255f, 255f / 255f), 
		                  GS.FontEffect.CURSOR, 0,3,0.9f);

	}

	/// <summary>
	/// 位置を指定
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void SetPos(int x, int y) {
		this.posX = x;
		this.posY = y;
	}

	/// <summary>
	/// 表示非表示
	/// </summary>
	/// <param name="IsVisible">If set to <c>true</c> is visible.</param>
	public void SetVisible(bool IsVisible) {
		this.isVisible =  IsVisible;
	}

	/// <summary>
	/// 名前ウインドウにキャラクター名を入れる
	/// </summary>
	public void SetWindowCharaName(string _name) {
		//全角アンダーバーがあれば全角スペースに変える
		if(_name.Contains("＿")) {
			_name = _name.Replace("＿","　");
		}
		this.name = _name;
	}

	/// <summary>
	/// Replaces any name set before. The label follows the language setting at the time of this
	/// call, not at draw time.
	/// </summary>
	public void SetCommanderName() {
		this.name = GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH ? "Commander Mode" : "コマンダーモード" ;
	}
	public void SetWindowCharaName() {
		string s = string.Empty;
		if(GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH) {
			// npcName is indexed as [row, language column], and DataIntegrity supplies the row
			// from the acting unit.
			s = (GameCore.m_scriptDrive.data.npcName[this.DataIntegrity(), 1]);
		} else {
			s = (GameCore.m_scriptDrive.data.npcName[this.DataIntegrity(), 0]);
		}
		this.SetWindowCharaName(s);
	}

	/// <summary>
	/// Does the same lookup as the parameterless overload, but for an explicit index into _unit_all
	/// rather than the acting unit.
	/// </summary>
	public void SetWindowCharaName(int actCharaNum) {
		string s = string.Empty;
		if(GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH) {
			s = (GameCore.m_scriptDrive.data.npcName[this.DataIntegrity(actCharaNum), 1]);
		} else {
			s = (GameCore.m_scriptDrive.data.npcName[this.DataIntegrity(actCharaNum), 0]);
		}
		this.SetWindowCharaName(s);
	}

	//===============================================================
	//データの値の整合性チェック
	//===============================================================
	public int DataIntegrity() {
		int actChara = 0;
		int actMainNum = GameCore.m_battle.actCharNum;
		BattleLogic.BattleUnit unit = GameCore.m_battle._unit_all[actMainNum];
		actChara = unit._player_or_enemy_id;
		// Id 41 is read from the same row as id 16, and every other id passes through unchanged;
		// for example, 7 returns 7.
		if(actChara == 41) {
			actChara = 16;
		}
		return actChara;
	}
	public int DataIntegrity(int actCharaNum) {
		int actChara = 0;
		BattleLogic.BattleUnit unit = GameCore.m_battle._unit_all[actCharaNum];
		actChara = unit._player_or_enemy_id;
		if(actChara == 41) {
			actChara = 16;
		}
		return actChara;
	}

	/// <summary>
	/// Does the same as DataIntegrity(int): it returns the remapped row for the unit at the given
	/// index.
	/// </summary>
	public int GetNameIdx(int _actCharaNum) {
		int actChara = 0;
		BattleLogic.BattleUnit unit = GameCore.m_battle._unit_all[_actCharaNum];
		actChara = unit._player_or_enemy_id;
		if(actChara == 41) {
			actChara = 16;
		}
		return actChara;
	}
}
