/*
 * Draws the battle screen's outer information layer each frame: party HP and LP through
 * BattleUIInfo, enemy names at their on-screen positions, and a rotating line of each enemy's bad
 * statuses. Init must run before Update, because it creates the timers, indexes and status helper
 * that TimerUpdate and the drawing loop read; Release drops the helper again. InfoTextureCreate
 * builds the party number sprites and then allows the info layer to draw, and Reset rewinds the
 * status rotation without rebuilding anything.
 */
namespace BattleMenu
{
  using BattleLogic;
  using UnityEngine;
  using Info;

  /// <summary>
  /// バトルメニューの外周
  /// </summary>
  public class BattleMenuInfo
  {
    BattleUIInfo uIInfo = new BattleUIInfo();
    BattleMenuBadStatusInfo badStatusInfo;

    /// <summary>
    /// Per-enemy rotation timers, current status indexes and status text, all sized for five
    /// enemies.
    /// </summary>
    float[] strTimer;
    float strTimeAdd;
    int[] strIndexes;
    string[][] strArray;

    public BattleMenuInfo() { }

    /// <summary>
    /// 初期化する
    /// </summary>
    public void Init()
    {
      uIInfo.Init();
      badStatusInfo = new BattleMenuBadStatusInfo();

      // This amount is added to each active timer once per TimerUpdate call.
      strTimeAdd = 0.1f;
      strTimer = new float[5];
      for (var i = 0; i < strTimer.Length; ++i)
        strTimer[i] = 0f;
      strIndexes = new int[5];
      for (var i = 0; i < strIndexes.Length; ++i)
        strIndexes[i] = 0;
      strArray = new string[5][];
    }

    /// <summary>
    /// 毎フレーム更新をする
    /// </summary>
    public void Update()
    {
      //デモバトルなら何もしない
      if (BattleWork.demo_battle_flag)
        return;

      //敵情報に関する更新をする
      TimerUpdate();

      // Scratch buffers filled from BattleWork.monster_list each frame; slot 8 also holds the
      // position for the single special-monster name.
      var xs = new int[10];
      var ys = new int[10];
      var monsterIds = new int[10];

      // Vertical offset for the status line; together with the extra -5, the line is drawn at
      // ys[i] - 29.
      var drawBasePosY = -24;

      //モンスターidを取得
      var list = BattleWork.monster_list;
      //位置座標を再取得する
      var units = GameCore.m_battle._unit_enemys;
      var langId = GameCore.m_userProfile.language;

      uIInfo.Draw();

      Vector2 enePos;
      for (var i = 0; i < list.Count; ++i)
      {
        enePos = BattleLogic.TinyMethods.get_enemy_pos(i);
        monsterIds[i] = list[i]._id;

        xs[i] = (int)enePos.x;
        ys[i] = (int)enePos.y;
      }

      // A result of 1 draws a single name, for the first monster id, at effect position 18 moved
      // by (-60, 135), and draws no status lines.
      if (BattleWork.IsContainSpecialMonster(monsterIds) == 1)
      {
        //特殊モンスターの場合
        var pos = new Vector2(-60f, 135f);
        var tmpPos = GameCore.m_battle._effect.m_position[18];
        xs[8] = (int)(tmpPos.x + pos.x);
        ys[8] = (int)(tmpPos.y + pos.y);

        //モンスター名
        var name = MenuListText.GetText(MenuSheetType.MONSTER, (monsterIds[0] + 1));
        if(langId == 1)
          GS.DrawStringMenu(name, xs[8], ys[8], 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
        else
          GS.DrawStringMenu(name, xs[8], ys[8], 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
      }
      else if (BattleWork.IsContainSpecialMonster(monsterIds) == 2)
      {
        for (var i = 0; i < list.Count; ++i)
        {
          if (!BattleWork.is_enemy_live[i]) continue;
          //2体目は表示位置を微調整
          var offsetX = 0;
          var offsetY = 0;
          // A result of 2 draws names for living enemies only; outside language 1, the second
          // enemy's name is shifted by -20 in y.
          if (i == 1) offsetY = -20;

          //モンスター名
          var name = MenuListText.GetText(MenuSheetType.MONSTER, (monsterIds[i] + 1));
          if (langId == 1)
            GS.DrawStringMenu(name, xs[i], ys[i], 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
          else
            GS.DrawStringMenu(name, xs[i] + offsetX, ys[i] + offsetY, 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
        }
      }
      else
      {
        for (var i = 0; i < list.Count; ++i)
        {
          if (!BattleWork.is_enemy_live[i]) continue;

          //モンスター名
          var name = MenuListText.GetText(MenuSheetType.MONSTER, (monsterIds[i] + 1));
          if (langId == 1)
            GS.DrawStringMenu(name, xs[i], ys[i], 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
          else
            GS.DrawStringMenu(name, xs[i], ys[i], 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
        }

        // Status lines appear only for living enemies that have a bst_0 or bst_4 condition,
        // blindness or poison. The text shown is the entry that TimerUpdate currently selects.
        for (var i = 0; i < list.Count; ++i)
        {
          if (!BattleWork.is_enemy_live[i]) continue;
          if (units[i].check_condition_bst_0() == kind_id_bad_status_0.NONE &&
            units[i].check_condition_bst_4() == kind_id_bad_status_4.NONE &&
            !units[i]._blindness_flag &&
            !units[i]._poison_flag)
            continue;

          if (langId == 1)
          {
            GS.DrawStringMenu(strArray[i][strIndexes[i]], xs[i], ys[i] + drawBasePosY - 5, 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
          }
          else
          {
            GS.DrawStringMenu(strArray[i][strIndexes[i]], xs[i], ys[i] + drawBasePosY - 5, 0, Color.white, GS.FontEffect.SHADOW, 2, 3, 0.85f);
          }
        }
      }
    }

    /// <summary>
    /// 敵のバッドステータスの更新処理をする
    /// </summary>
    void TimerUpdate()
    {
      // Rebuilds every enemy's status list on each call, and pulls an index back to 0 when its
      // list has shrunk below it.
      strArray = new string[5][];
      for (var i = 0; i < strArray.GetLength(0); ++i)
      {
        string[] list = badStatusInfo.GetBadStatusInfo(i);
        strArray[i] = new string[list.Length];
        strArray[i] = list;
        if (strIndexes[i] >= list.Length) strIndexes[i] = 0;
      }

      for (var i = 0; i < strArray.GetLength(0); ++i)
      {
        if (strArray[i].Length == 0) continue;

        // At 0.1 per call, a timer passes 10 after about a hundred calls. The index then moves to
        // the next entry, wrapping to 0 after the last one, and the timer restarts.
        strTimer[i] += strTimeAdd;
        if (10f < strTimer[i])
        {
          if (strArray[i].Length == 0) continue;
          if(strArray[i].Length - 1 == strIndexes[i])
          {
            strIndexes[i] = 0;
            strTimer[i] = 0f;
          }
          else
          {
            strIndexes[i]++;
            strTimer[i] = 0f;
          }
        }
      }
    }

    /// <summary>
    /// 敵のバッドステータス表示をリセット
    /// </summary>
    public void Reset()
    {
      // Timers and indexes go back to 0; strArray is left as it is because TimerUpdate rebuilds it
      // on the next update.
      uIInfo.Reset();

      for (var i = 0; i < strTimer.Length; ++i)
        strTimer[i] = 0f;
      for (var i = 0; i < strIndexes.Length; ++i)
        strIndexes[i] = 0;
    }

    /// <summary>
    /// バトルメニューを解放
    /// </summary>
    public void Release()
    {
      uIInfo.Release();
      uIInfo.ReleaseTexture();

      // After this, Update cannot run again until Init creates a new helper.
      badStatusInfo = null;
    }

    /// <summary>
    /// パーティーのHP、練力の表示を生成
    /// </summary>
    public void InfoTextureCreate()
    {
      //HPバーと数値を生成
      var partyList = BattleEffect.m_party_ch;
      var units = GameCore.m_battle._unit_players;
      // Builds one set of sprites per entry in BattleEffect.m_party_ch, using the same position to
      // index _unit_players; the last argument picks the current (0) or maximum (1) sprite. The
      // draw flag is raised only after the loop finishes.
      for (var i = 0; i < partyList.Count; ++i)
      {
        uIInfo.CreateHPSprite(i, units[i].hp, 0);
        uIInfo.CreateHPSprite(i, units[i].max_hp, 1);
        uIInfo.CreateLPSprite(i, units[i].lp, 0);
        uIInfo.CreateLPSprite(i, units[i].max_lp, 1);
        uIInfo.CreateSrashSprite(i, 0);
        uIInfo.CreateSrashSprite(i, 1);
      }

      //バトルメニューを描画してもよい
      BattleUIInfo.IsInfoDraw = true;
    }
  }
}
