/*
 * Decides which character activates each of six spell colours. set_count files every character ID
 * under the colours given by its _chi and _ten values, delete_count empties the colours missing
 * from a supplied selection, and search_count sorts colours by how many IDs they hold. decide_id
 * settles one colour at a time and strikes the winner from every list, so each later decision sees
 * fewer candidates. MustSpell separately gathers spells with a required count of 1 or 2 and
 * derives flags from the mix of counts it received.
 */
using System;
using System.Collections.Generic;
using BattleLogic;

public class SpellActCount
{
    // 発動ID
    public List<int> _souryu;
    public List<int> _syuchou;
    public List<int> _byakko;
    public List<int> _genbu;
    public List<int> _sun;
    public List<int> _moon;

    // 発動IDの登録数ごとのスペルIDリスト
    public List<spell_id_color> count_0_spell;
    public List<spell_id_color> count_1_spell;
    public List<spell_id_color> count_2_spell;
    public List<spell_id_color> count_3_spell;

    /// <summary>
    /// Keys are character IDs, so Dictionary.Add throws if one key is decided twice before a Clear.
    /// </summary>
    public Dictionary<int, spell_id_color> decide_spell_act;

    public SpellActCount()
    {
        this._souryu = new List<int>();
        this._syuchou = new List<int>();
        this._byakko = new List<int>();
        this._genbu = new List<int>();
        this._sun = new List<int>();
        this._moon = new List<int>();
        this.count_0_spell = new List<spell_id_color>();
        this.count_1_spell = new List<spell_id_color>();
        this.count_2_spell = new List<spell_id_color>();
        this.count_3_spell = new List<spell_id_color>();
        this.decide_spell_act = new Dictionary<int, spell_id_color>();
    }

    // listをclearする
    public void ListClear()
    {
        // The count lists and dictionary are cleared without null checks, so they must not be set
        // to null.
        if (this._souryu != null) { this._souryu.Clear(); }
        if (this._syuchou != null) { this._syuchou.Clear(); }
        if (this._byakko != null) { this._byakko.Clear(); }
        if (this._genbu != null) { this._genbu.Clear(); }
        if (this._sun != null) { this._sun.Clear(); }
        if (this._moon != null) { this._moon.Clear(); }
        this.count_0_spell.Clear();
        this.count_1_spell.Clear();
        this.count_2_spell.Clear();
        this.count_3_spell.Clear();
        this.decide_spell_act.Clear();
    }

    // スペルIDに対応する発動IDリストを返す
    public List<int> get(spell_id_color spell_id)
    {
        // Every lookup and update of a colour's IDs goes through this switch.
        switch (spell_id)
        {
            case spell_id_color.SOURYU:
                return this._souryu;
            case spell_id_color.SYUCHOU:
                return this._syuchou;
            case spell_id_color.BYAKKO:
                return this._byakko;
            case spell_id_color.GENBU:
                return this._genbu;
            case spell_id_color.SUN:
                return this._sun;
            case spell_id_color.MOON:
                return this._moon;
            default:
                // An unknown colour gets a fresh empty list, so IDs added to it are discarded and
                // its count reads zero.
                return new List<int>(0);
        }
    }

    public int get_count(spell_id_color spell_id)
    {
        return this.get(spell_id).Count;
    }

    // skl:chi,tenの内容を発動IDとして登録
    public void set_count(List<SpellKindLevel> skl)
    {
        // A negative _chi or _ten means that slot is not registered; if both slots hold the same
        // colour the ID is added twice.
        foreach (var chara in skl)
        {
            // chiの内容を登録
            if (chara._chi >= 0)
            {
                this.get((spell_id_color)chara._chi).Add(chara._id);
            }
            // tenの内容を登録
            if (chara._ten >= 0)
            {
                this.get((spell_id_color)chara._ten).Add(chara._id);
            }
        }

    }
    // 発動スペルをリストから削除
    public void delete_count(List<spell_id_color> spell_list)
    {
        // SOURYU~MOON
        for (int i = 0; i < 6; i++)
        {
            // Loops 0 to 5 and casts each index to a colour, so any colour outside that range is
            // never cleared.
            spell_id_color spell = (spell_id_color)i;
            // プレイヤー選択のスペルに存在しなければ
            if (!spell_list.Contains(spell))
            {
                // 発動IDを削除
                this.get(spell).Clear();
            }
        }
    }
    // 登録状況を参照して発動キャラを決める
    public void decide_id(spell_id_color spell_id)
    {
        // 決定キャラID
        int decide_chara_id = -1;
        // The result stays -1 when the list is empty or holds more than three IDs, and -1 is then
        // stored as the key.
        List<int> spell_list = this.get(spell_id);
        int pri_num;


        // A single candidate wins outright.
        if (spell_list.Count == 1)
        {
            decide_chara_id = spell_list[0];
        }
        else if (spell_list.Count == 2)
        {
            // chara_id_1
            int chara_1 = spell_list[0];
            // chara_id_2
            int chara_2 = spell_list[1];
            // chara_idの他スペルへの登録数
            int chara_1_spell = this.search_other_spell(spell_id, chara_1);
            // chara_idの他スペルへの登録数
            int chara_2_spell = this.search_other_spell(spell_id, chara_2);

            // id_1のスペル選択回数が少ないとき
            if (chara_1_spell < chara_2_spell)
            {
                // The character listed under fewer other colours wins, keeping the busier one free
                // for other spells. Example: A also sits in MOON (1), B nowhere else (0), so B
                // wins.
                decide_chara_id = chara_1;
            }
            // id_2のスペル選択回数が少ないとき
            else if (chara_1_spell > chara_2_spell)
            {
                decide_chara_id = chara_2;
            }
            // id_1,id_2のスペル選択回数が等しいとき
            else if (chara_1_spell == chara_2_spell)
            {
                // skl_listから各キャラの情報を取得
                SpellKindLevel chara_1_skl = BattleWork.skl_list.Find(x => x._id == chara_1);
                // On a tie the higher spell level wins, and equal levels favour the first ID; Find
                // assumes each ID is present in BattleWork.skl_list.
                SpellKindLevel chara_2_skl = BattleWork.skl_list.Find(x => x._id == chara_2);

                // スペルレベルが高い方（同じならid_1）
                decide_chara_id = (chara_1_skl.get_spell_level(spell_id) >= chara_2_skl.get_spell_level(spell_id)) ? chara_1 : chara_2;


            }
        }
        else if (spell_list.Count == 3)
        {
            // IndexOf returns the first minimum, so ties go to the earlier list entry. Example:
            // other-colour counts {1, 0, 0} give minimum 0 at index 1, choosing spell_list[1].
            int chara_1 = spell_list[0];
            int chara_2 = spell_list[1];
            int chara_3 = spell_list[2];
            int chara_1_spell = this.search_other_spell(spell_id, chara_1);
            int chara_2_spell = this.search_other_spell(spell_id, chara_2);
            int chara_3_spell = this.search_other_spell(spell_id, chara_3);
            // 他スペルへの登録数の最低値
            pri_num = System.Linq.Enumerable.Min(new List<int> { chara_1_spell, chara_2_spell, chara_3_spell });
            // 最低値の添字のつくキャラがdecide_chara_id
            decide_chara_id = spell_list[(new List<int> { chara_1_spell, chara_2_spell, chara_3_spell }).IndexOf(pri_num)];


        }
        // spell_id,decide_chara_id
        this.decide_spell_act.Add(decide_chara_id, spell_id);


        // 決定キャラIDを全spellIDから削除
        for (int i = 0; i < 6; i++)
        {
            spell_id_color other_spell = (spell_id_color)i;
            // Remove drops only the first occurrence, so an ID registered twice in one list keeps
            // one copy there.
            this.get(other_spell).Remove(decide_chara_id);
        }
    }

    // 発動IDの登録数ごとにスペルIDを振り分ける
    public void search_count()
    {
        // listの初期化
        this.count_0_spell.Clear();
        this.count_1_spell.Clear();
        this.count_2_spell.Clear();
        this.count_3_spell.Clear();

        // Recomputes from the current lists, so it reflects any earlier delete_count or decide_id
        // removals.
        for (int i = 0; i < 6; i++)
        {
            spell_id_color spell_id = (spell_id_color)i;
            int num = this.get_count(spell_id);
            if (num == 0)
            {
                this.count_0_spell.Add(spell_id);
            }
            if (num == 1)
            {
                this.count_1_spell.Add(spell_id);
            }
            if (num == 2)
            {
                this.count_2_spell.Add(spell_id);
            }
            if (num == 3)
            {
                this.count_3_spell.Add(spell_id);
            }

        }

    }

    // 他のListにchara_idが存在する数を調べる
    public int search_other_spell(spell_id_color spell_id, int chara_id)
    {
        // Counts lists, not entries: an ID appearing twice in one other list adds only 1.
        int num = 0;
        for (int i = 0; i < 6; i++)
        {
            // 探索中のスペルIDははじく
            if (spell_id == (spell_id_color)i) { continue; }

            spell_id_color other_id = (spell_id_color)i;
            if (this.get(other_id).Contains(chara_id))
            {
                num += 1;
            }
        }
        return num;

    }

}

/// <summary>
/// Accumulates spells with required counts, then SetFlag derives the category flags from what was
/// added.
/// </summary>
public class MustSpell
{
    // 何個以上発動かを格納
    public List<spell_id_color> _spell_all;
    public List<spell_id_color> _spell_1;
    public List<spell_id_color> _spell_2;
    // 何個以上発動に含まれるか
    public bool _contain_1;
    public bool _contain_2;
    // 1スペル、2スペルのどちらか一方のみが含まれるか
    public bool _all_1;
    public bool _all_2;
    // 1スペルと2スペルの両方が含まれるか
    public bool _mix_1_and_2;
    // フュージョン状態かどうか
    public bool _spell_fusion;
    public MustSpell()
    {
        this._spell_all = new List<spell_id_color>();
        this._spell_1 = new List<spell_id_color>();
        this._spell_2 = new List<spell_id_color>();
        this._contain_1 = false;
        this._contain_2 = false;
        this._all_1 = false;
        this._all_2 = false;
        this._mix_1_and_2 = false;
        this._spell_fusion = false;
    }
    public void Clear()
    {
        this._spell_all.Clear();
        this._spell_1.Clear();
        this._spell_2.Clear();
        this._contain_1 = false;
        this._contain_2 = false;
        this._all_1 = false;
        this._all_2 = false;
        this._mix_1_and_2 = false;
        this._spell_fusion = false;
    }
    /// <summary>
    /// Values other than 1 or 2 still reach _spell_all but set no flag and join neither sub-list.
    /// </summary>
    public void Add(spell_id_color spell_id, int must_num)
    {
        // 1スペルあるか
        if (must_num == 1)
        {
            this._contain_1 = true;
            this._spell_1.Add(spell_id);
        }
        // 2スペルあるか
        if (must_num == 2)
        {
            this._contain_2 = true;
            this._spell_2.Add(spell_id);
        }
        this._spell_all.Add(spell_id);
    }
    // 各条件を設定する
    public void SetFlag(bool spell_fusion)
    {
        this._spell_fusion = spell_fusion;
        // Flags are computed from the state at call time, so this must follow the Add calls.
        // Example: only count-1 spells added gives mix false, all_1 true, all_2 false.
        this._mix_1_and_2 = this._contain_1 && this._contain_2;
        this._all_1 = this._contain_1 && !this._mix_1_and_2;
        this._all_2 = this._contain_2 && !this._mix_1_and_2;
    }
}
