/*
 * Runs scenario-script commands for the partial ScriptDrive class: party checks that branch by
 * advancing programCounter by one, NPC lookup, visibility, priority and movement helpers, party
 * parameter reads and writes, bank money, alpha and palette effects, and a reserve roster. Each
 * command reads its arguments from currentParameter, usually as a comma-separated string, and logs
 * through memoryMonitor. Most commands finish in one call and set proceed to true. s_npcFade and
 * s_characterShine keep proceed false across calls and hold their progress in waitCounter,
 * shineState and variableNums[1]. data.workMem[0] carries values between script lines:
 * s_searchNPC, s_getPCParam and s_setTatTsuikajun write it, and s_removeNPC, s_storeReserve and
 * s_disappearGradually read it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;

public partial class ScriptDrive
{
    #region "シナリオコマンド"
    // パーティーカウンタ  PartyNumber
    private void s_checkPCNum(){
        // The first comma field is the expected party size. int.Parse throws if it is not numeric.
        string[]    pst = currentParameter[0].Split(new char[]{','}); // PartyNumber
        int pCount =   GameCore.m_partyWork._party_number ;

        int paramPCNum =  int.Parse(pst[0]);
        // A mismatch advances programCounter one extra line. For example, a party of 3 checked
        // against 4 advances it; a party of 4 does not.
        if (pCount != paramPCNum)
        {
            programCounter++;
        }

        // Both outcomes set nextLabelisGoto and proceed, so the branch shows only in whether
        // programCounter was advanced.
        this.nextLabelisGoto    = true;
        proceed = true;
    }
    // 初登場判定      OncePartyDead
    private void s_checkOnceParty(){
        string[]    pst = currentParameter[0].Split(new char[]{','}); // NPC名,label

        // pst[0] is read as hex and used as a row of data.npcName. Column 1 of that row holds the
        // name whose first three letters, lower-cased, build the flag name.
        int npcNamerIdx = HexStringToInt(pst[0]);

        string  npcName  =   data.npcName[npcNamerIdx,1];
        // Substring(0,3) throws when the name is shorter than three characters.
        string  prefix = npcName.Substring(0,3);
        string pre = prefix.ToLower();
        // Excluded prefixes skip the flag lookup and advance programCounter, the same result as an
        // unset flag.
        if(IsHeroExclusionName(pre)){
            programCounter++;
            this.nextLabelisGoto    = true;
            proceed = true;
            return ;
        }
        // Several prefixes are remapped so that different names share one flag. "rob" splits on
        // the row index: row 13 becomes "lim" and every other row becomes "tru".
        if(pre=="tyr"){pre="lad";}
        if(IsTatianaFakeName(pre)){pre="tat";}
        if(pre=="rob"){
            if (npcNamerIdx == 13) {
                pre = "lim";
            } else {
                pre = "tru";
            }
        }
        // The flag name is "fonce" plus the prefix. An unknown name returns -1, which is logged
        // and treated like an unset flag.
        int flagIndex = data.IndexOfFlagName("fonce"+pre);
        if(flagIndex==-1){
            sourceMonitor.Write("Idx エラー");
            programCounter++;
            this.nextLabelisGoto    = true;
            proceed = true;
            return ;
        }
        int flagVal = GameCore.m_partyWork._flag_tbl[flagIndex];
        // A flag value of 0 advances programCounter; any nonzero value leaves it unchanged.
        if(flagVal==0){
            programCounter++;
        }
        this.nextLabelisGoto    = true;
        proceed = true;
    }

    // 選択肢        SelectBar
    private void s_checkSelectBar(){
        string[]    pst = currentParameter[0].Split(new char[]{','}); // NpcName

        int pernum  =   NpcNameToNpcNumber(pst[0]);  // 確保用の整数値
        // The value of flag fcalc0 is used as a position in the join order _tsuikajun. For
        // example, fcalc0 = 2 compares the named NPC's number with _tsuikajun[2].
        int joinedFlagValIndex  =   data.IndexOfFlagName("fcalc0");
        int calc0Val    =   GameCore.m_partyWork._flag_tbl[joinedFlagValIndex];
        int joinnum =   GameCore.m_partyWork._tsuikajun[calc0Val];

        // When the NPC at that join position is not the named one, programCounter is advanced.
        if(pernum!=joinnum){
            programCounter++;
        }

        this.nextLabelisGoto    = true;
        proceed = true;
    }

    // パーティー参入者数チェック      JoinLimit
    private void s_checkJoinLimit(){
        string[]    pst = currentParameter[0].Split(new char[]{','}); // NPC名,label

        // The hex NPC index selects the threshold through GetJoinLimit.
        int r3npcnameIdx    =   HexStringToInt(pst[0]) ;
        int jCount  =   GetJoinLimit(r3npcnameIdx);
        int lkupflidx   =   data.IndexOfFlagName("fonceleo");
        int fkupflidx   =   data.IndexOfFlagName("foncefro");

        // The count covers flagCount consecutive entries starting at the fonceleo index. For
        // example, with fonceleo at 100 and foncefro at 110, entries 100 to 109 are read and the
        // foncefro entry itself is not.
        int flagCount   =   System.Math.Abs(fkupflidx-lkupflidx);

        int[]   party_flag_bitmap=  GameCore.m_partyWork._flag_tbl ;
        int IsPlayer    =0;
        for(int i =0; i< flagCount ;i++){
            int itemcond    =   party_flag_bitmap[lkupflidx+i];
            // Only entries equal to exactly 1 are counted.
            if(itemcond==1){ IsPlayer++; }
        }

        // For example, NPC index 10 has a limit of 25. With 25 flags counted, limitover is true
        // and programCounter advances.
        bool limitover    =   (IsPlayer>=jCount);
        if(limitover){
            programCounter++;
        }

        this.nextLabelisGoto    = true;
        proceed = true;
    }
    /// <summary>
    /// Maps an NPC index to the count at which s_checkJoinLimit branches. Indexes not listed get
    /// 99, which the count reaches only if that many flags are set.
    /// </summary>
    private int GetJoinLimit(int r3npcnameIdx){
        int     result;
        switch (r3npcnameIdx) {
            case 10: result = 25; break;
            case 19: result = 24; break;
            case 24:
            case 30: result = 23; break;
            case 8:
            case 11:
            case 12:
            case 13:
            case 17:
            case 18:
            case 20:
            case 23:
            case 25:
            case 28:
            case 29:
            case 31: result = 22; break;
            default: result = 99; break;
        }
        return result;
    }

    // NPCを隠す フラグ率直に書き込み
    private void HideCharacter(int personid,bool hideflag){
        // A negative result from ScriptIDToNPCIndex (-1, not found) hides or shows the player and
        // m_npc[0] together instead of a single NPC.
        int npcNum  =   this.ScriptIDToNPCIndex(personid);
        if(npcNum < 0){ GameCore.m_field.m_player.m_hide = hideflag;
                        GameCore.m_field.m_npc[0].m_hide = hideflag;}
        else{
            GameCore.m_field.m_npc[npcNum].m_hide = hideflag;
        }
    }

    /// <summary>
    /// NPCインデックスを取得する。
    /// </summary>
    /// <param name="str">スクリプトID or NPCインデックス</param>
    /// <returns>NPCインデックス</returns>
    public int GetNPCIndex(string str){
        // Values below 0x80 are taken as list indexes and returned unchanged. Values of 0x80 and
        // above are resolved through ScriptIDToNPCIndex and can come back as -1.
        int  personId   =   Util.IntParse(str);
        if(personId >=0x80){
            personId    =   this.ScriptIDToNPCIndex(personId);
        }
        return personId;
    }

    /// <summary>
    /// NpcArry配列インデックスへ変換
    /// </summary>
    /// <param name="scriptid">スクリプトid</param>
    /// <returns>配列インデックス</returns>
    public int ScriptIDToNPCIndex(int scriptid){
        // ID 0x80 maps straight to list index 0 with no search.
        if(scriptid == 0x80){return 0;}
        // 0xff stands for the trigger NPC. triggerNpc - 1 is then resolved like any other ID: with
        // triggerNpc = 5, the ID becomes 4 and the else branch returns index 5.
        if(scriptid == 0xff){
            scriptid    =   this.triggerNpc-1;
        }

        int matchnum;
         // IDs of 0x80 and above start at (id - 0x80) + m_npc_count - 1 and step forward past
         // hidden NPCs to the first visible one. For example, 0x82 with m_npc_count 4 starts the
         // search at index 5.
         if(scriptid >= 0x80){
            matchnum    =   scriptid - 0x80 + GameCore.m_field.m_npc_count -1 ;
            while(matchnum < GameCore.m_field.m_npc.Count )
            {
                if(!GameCore.m_field.m_npc[matchnum].m_hide){
                    break;
                }
                matchnum    ++;
            }
        }
        else{
            // IDs below 0x80 are offset by one, so script ID 0 means list index 1. s_searchNPC
            // stores i - 1 to match this mapping.
            matchnum    =   scriptid + 1;
        }
        // Running past the end of the list, either from a start beyond it or because every later
        // NPC is hidden, logs the index and returns -1.
        if(matchnum >= GameCore.m_field.m_npc.Count){
            Debug.Log("NPC Number error."+ matchnum);
            matchnum    =   -1;
        }
        return matchnum;
    }

    public void DumpNPCInfo(bool mapInit = false)
    {
    }

    private void AddNPCInfo()
    {
    }

    /// <summary>
    /// There is no bounds check, so npcIndex must be valid; IsNPCExist can test it first. After the
    /// move is set, m_frame and m_time are reset so the move's counters start from zero.
    /// </summary>
    private void MoveCharacter(int npcIndex,int direction,int frameCount,bool forceFlag){
        GameCore.m_field.m_npc[npcIndex].SetMoveCommand(direction,frameCount,forceFlag);
        GameCore.m_field.m_npc[npcIndex].m_frame    = 0;
        GameCore.m_field.m_npc[npcIndex].m_time  = 0;
    }

    private bool IsMoveEnd(int npcIndex){
        // True once the NPC's m_moving flag has cleared.
        return !GameCore.m_field.m_npc[npcIndex].m_moving;
    }

    private bool IsMovable(int npcIndex){
        // The range check runs before IsNPCHide, so IsNPCHide never indexes outside the list.
        if(IsNPCExist(npcIndex)){
            if(IsNPCHide(npcIndex)== false){
                return true;
            }
        }
        return false;
    }

    private bool IsNPCExist(int npcIndex){
        if(npcIndex<0){ return false; }
        if(npcIndex >= GameCore.m_field.m_npc.Count)
        { return false; }
        return true;
    }

    private bool IsNPCHide(int npcIndex)
    {
        return GameCore.m_field.m_npc[npcIndex].m_hide;
    }

    public bool IsMonster(int npcIndex)
    {
        // The result is IsTackleType's answer. There is no range check on npcIndex.
        if (GameCore.m_field.m_npc[npcIndex].IsTackleType() == true)
        {
            return true;
        }
        return false;
    }

    // NPCの表示順を変える    SetPriority
    private void s_setPriority()
    {
        // Two forms are accepted. If the first parameter is literally "npc", the second holds
        // "index,order". Otherwise the first holds "name,order" and the name is resolved with
        // NameToNPCIndex.
        string[] pst; // npc,20/fld,20 Npc名,表示順/(数値)/0/1/2/default fld名
        int npcnum = 0;
        switch (currentParameter[0])
        {
            case "npc":
                pst = currentParameter[1].Split(new char[] { ',' });
                npcnum = int.Parse(pst[0]);
                break;
            default:
                pst = currentParameter[0].Split(new char[] { ',' });
                npcnum = NameToNPCIndex(pst[0]);
                break;
        }
        int prio = 0;
        // Codes "0" to "3" map to fixed priorities 2590, 2790, 2890 and 9999, and "normal" maps to
        // 0. Any other text is parsed as a literal priority, so "2700" gives 2700; text that is
        // not numeric throws.
        switch (pst[1])
        {
            case "0":
                prio = 2590;
                break;
            case "1":
                prio = 2790;
                break;
            case "2":
                prio = 2890;
                break;
            case "3":
                prio = 9999;
                break;
            case "normal":
                prio = 0;
                break;
            default:
                prio = System.Int32.Parse(pst[1]);
                break;
        }
        GameCore.m_field.m_npc[npcnum].SetPriority(prio);
        proceed = true;
    }

    // MAPのBG表示LAYERを変更する    SetBgPriority
    private void s_setBgPriority()
    {
        // The parameter order is "priority,target". The target is compared case-insensitively only
        // against "fld"; object names are compared exactly.
        string[] pst = currentParameter[0].Split(new char[] { ',' });
        int prio = int.Parse(pst[0]);
        string mapobj = pst[1];

        if (pst[1].ToLower() == "fld")
        {
            // The loop body returns on its first pass, so only the first FldObject in m_fld_list
            // gets the priority. If the list is empty, execution continues to the name lookups
            // below with "fld" as the name.
            foreach (FldObject fld in GameCore.m_field.m_bg.m_fld_list)
            {
                fld.SetPriority(prio);
                proceed = true;
                return;
            }
        }
        // Every map object with a matching name is changed, not just the first.
        // m_scriptdrive_control marks it as script-held until s_resetBgPriorty clears the flag.
        if (this.IsMapObject(mapobj))
        {
            foreach (BgMap.MapObject obj in GameCore.m_field.m_bg.m_objects)
            {
                if (obj.m_name == mapobj)
                {
                    obj.m_scriptdrive_control = true;
                    obj.m_sprite.SetPriority(prio);
                }
            }
        }
        // A name can match both a map object and an FldObject, and both are updated.
        if (IsFldObject(mapobj))
        {

            foreach (FldObject fld in GameCore.m_field.m_bg.m_fld_list)
            {
                if (fld.m_name == mapobj)
                {
                    fld.SetPriority(prio);
                }
            }
        }
        proceed = true;
    }

    private bool IsFldObject(string name)
    {
        // Exact, case-sensitive name match; the first hit returns true.
        foreach (FldObject fld in GameCore.m_field.m_bg.m_fld_list)
        {
            if (fld.m_name == name)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsMapObject(string name)
    {
        // Exact, case-sensitive match on m_name.
        foreach (BgMap.MapObject obj in GameCore.m_field.m_bg.m_objects)
        {
            if (obj.m_name == name)
            {
                return true;
            }
        }
        return false;
    }

    // MAPのBG表示LAYERを変更する    ResetBgPriorty
    private void s_resetBgPriorty()
    {
        string[] pst = currentParameter[0].Split(new char[] { ',' });

        if (pst[0].ToLower() == "fld")
        {
            foreach (FldObject fld in GameCore.m_field.m_bg.m_fld_list)
            {
                // The reset priority is 2600 plus the player's m_cell_y, so cell row 12 gives
                // 2612. As in s_setBgPriority, only the first list entry is set for "fld".
                fld.SetPriority(2600 + GameCore.m_field.m_player.m_cell_y);
                proceed = true;
                return;
            }
        }
        if (this.IsMapObject(pst[0]))
        {
            foreach (BgMap.MapObject obj in GameCore.m_field.m_bg.m_objects)
            {
                if (obj.m_name == pst[0])
                {
                    // Map objects only lose the script-control flag here; their sprite priority is
                    // not rewritten by this command.
                    obj.m_scriptdrive_control = false;
                }
            }
        }
        if (this.IsFldObject(pst[0]))
        {
            foreach (FldObject fld in GameCore.m_field.m_bg.m_fld_list)
            {
                if (fld.m_name == pst[0])
                {
                    fld.SetPriority(2600 + GameCore.m_field.m_player.m_cell_y);
                }
            }
        }
        proceed = true;
    }

    private void s_setCharaPrio()
    {
        // The parameters are "index,code". Both fields go through TryParse, so text that is not
        // numeric is ignored rather than thrown.
        string[] pst = currentParameter[0].Split(new char[] { ',' });

        int npcNo = -1;
        int npcIndex = 0;
        int prio = 0;
        int prioNo = 0;

        // An index at or past m_npc.Count leaves npcNo at -1. A negative index passes this check
        // but is stopped by the npcNo > -1 test, so nothing changes in either case.
        if (int.TryParse(pst[0], out npcIndex) == true)
        {
            if (npcIndex < GameCore.m_field.m_npc.Count)
            {
                npcNo = npcIndex;
            }
        }

        // An unparsable code leaves prio at 0.
        if (int.TryParse(pst[1], out prioNo) == true)
        {
            prio = this.SettingPrio(prioNo);
        }

        if (npcNo > -1)
        {
            // The flag is raised before SetPriority; s_resetCharaPrio clears it.
            GameCore.m_field.m_npc[npcNo].m_is_prio_script_ctrl = true;
            GameCore.m_field.m_npc[npcNo].SetPriority(prio);
        }
        proceed = true;
    }

    /// <summary>
    /// Codes 0 to 4 map to fixed values (2599, 2901, 2651, 8001, 2585). Any other number passes
    /// through unchanged, so 2700 gives 2700. This table differs from the one in s_setPriority.
    /// </summary>
    private int SettingPrio(int no)
    {
        int result = 0;

        switch (no)
        {
            case 0:
                result = 2599;
                break;
            case 1:
                result = 2901;
                break;
            case 2:
                result = 2651;
                break;
            case 3:
                result = 8001;
                break;
            case 4:
                result = 2585;
                break;
            default:
                result = no;
                break;
        }
        return result;
    }

    private void s_resetCharaPrio()
    {
        int npcNo;

        // A numeric parameter clears the flag on that one NPC, with no range check. Anything that
        // is not numeric, including an empty string, clears it on every NPC.
        if (int.TryParse(currentParameter[0], out npcNo) == true)
        {
            int npcIndex = npcNo;

            GameCore.m_field.m_npc[npcIndex].m_is_prio_script_ctrl = false;
        }
        else
        {
            foreach (Character pTmp in GameCore.m_field.m_npc)
            {
                pTmp.m_is_prio_script_ctrl = false;
            }
        }
        proceed = true;
    }

    // パーティーのパラメータチェック  CheckPCParam
    private void s_checkPCParam()
    {
        bool res = false;

        string[] pst = currentParameter[0].Split(new char[]{','}); // NPC名,label
        // The parameters are "partySlot,param,op,value". The party slot is looked up in _tsuikajun
        // to get the m_playerWork index.
        int descriptornum = int.Parse(pst[0]);
        int descriptorhex = GameCore.m_partyWork._tsuikajun[descriptornum];
        string paramName = pst[1];
        string cmpflag = pst[2];
        int cmpNum = int.Parse(pst[3]);
        int paramVal    =   GameCore.m_playerWork[descriptorhex].GetParamValue(paramName);

        // An unknown operator leaves res false, which counts as a failed check.
        switch(cmpflag){
        case "<":
            if (paramVal <  cmpNum){ res = true;  }else{ res = false; }
            break;
        case ">":
            if (paramVal > cmpNum){ res = true;    }else{ res = false; }
            break;
        case "=":
            if (paramVal == cmpNum){ res = true;   }else{ res = false; }
            break;
        case "<=":
            if (paramVal <= cmpNum){ res = true;   }else{ res = false; }
            break;
        case ">=":
            if (paramVal >= cmpNum){ res = true;   }else{ res = false; }
            break;
        }
        string playerName   =   GameCore.m_playerWork[descriptorhex]._name;
        memoryMonitor.Write(playerName+ " の "+paramName + " : (" + paramVal + ") "
                            + cmpflag + " ("+ cmpNum +") ? "+ res);
        // A passed check leaves programCounter alone; a failed one advances it by one. For
        // example, a value of 30 with "<" and 50 passes.
        if(res){
            this.nextLabelisGoto    = true;
            proceed = true;
            return ;
        }

        programCounter++;
        this.nextLabelisGoto    = true;
        proceed = true;
    }

    // パーティーのパラメータを変更  ChangePCParam
    private void s_changePCParam(){
        int changedVal  =0;

        string[] pst = currentParameter[0].Split(new char[]{','}); // NPC名,label
        int descriptornum =   int.Parse(pst[0]);
        // As in s_checkPCParam, the first field is a party slot mapped through _tsuikajun.
        int descriptorhex =   GameCore.m_partyWork._tsuikajun[descriptornum];
        string paramName    =   pst[1];
        string setflag  =   pst[2];
        int setNum =   int.Parse(pst[3]);
        int paramVal    =   GameCore.m_playerWork[descriptorhex].GetParamValue(paramName);

        // Division by zero and unknown operators leave changedVal at 0, and that 0 is then
        // written.
        switch (setflag) {
            case "+": changedVal = paramVal + setNum; break;
            case "-": changedVal = paramVal - setNum; break;
            case "*": changedVal = paramVal * setNum; break;
            case "/": if(setNum != 0)
                {
                    changedVal = paramVal / setNum;
                }
                      break;
            case "=": changedVal = setNum; break;
        }

        // Results below zero are stored as 0. For example, 10 with "-" and 15 gives -5, which is
        // written as 0.
        if (changedVal < 0) {
            changedVal = 0;
        }

        GameCore.m_playerWork[descriptorhex].SetParamValue(paramName, changedVal);
        string playerName   =   GameCore.m_playerWork[descriptorhex]._name;
        memoryMonitor.Write(playerName+ " の "+paramName + " : (" + paramVal + ") "
                            +setflag+" (" + setNum +") : "+changedVal);

        this.nextLabelisGoto    = true;
        proceed = true;
    }

    // 術の最大値チェック      CheckMagicLv
    private void s_checkMagicLV(){
        // Always compares the "jyutu" parameter.
        string paramName    =   "jyutu";
        int pCount =   GameCore.m_partyWork._party_number ;
        int maxno= 0;
        int maxval= 0;
        int maxöbj = -1;
        int compVal =0;

        // With a single member it only logs and returns, without writing workMem[0].
        if (pCount == 1) {
            memoryMonitor.Write("パーティが1人なので最大術ポイント者は格納してません。");
            return;
        }
        // The scan starts at party slot 1, so slot 0 is not compared. The strict > keeps the
        // earlier slot on ties: values 5 and 5 in slots 1 and 2 give maxno 1.
        for(int i = 1; i< pCount; i++){
            int descriptornum =   GameCore.m_partyWork._tsuikajun[i];
            compVal    =   GameCore.m_playerWork[descriptornum].GetParamValue(paramName);
            if(compVal > maxöbj){
                maxöbj = compVal;
                maxno = i;
            }
        }

		string savedVal    =   data.workMem[0].ToString();
		// workMem[0] receives the party slot number, not the m_playerWork index.
		this.data.workMem[0]    =   maxno;

        int descriptorhex =   GameCore.m_partyWork._tsuikajun[maxno];
        string playerName   =   GameCore.m_playerWork[descriptorhex]._name;
        memoryMonitor.Write("最大 "+paramName + " : "+ "["+maxno.ToString() +"]"+ playerName+ "("+maxöbj.ToString()
                            +")");
        memoryMonitor.Write("workMem[0] : "+ savedVal +"→"+ this.data.workMem[0].ToString());

        this.nextLabelisGoto    = true;
        proceed = true;
    }

    // パーティーのパラメータ取得     GetPCParam
    private void s_getPCParam(){

        // The parameters are "partySlot,param"; the slot goes through _tsuikajun like the other
        // party commands.
        string[] pst = currentParameter[0].Split(new char[]{','}); // PC番号,パラメータ名
        int descriptornum =   int.Parse(pst[0]);
        int descriptorhex =   GameCore.m_partyWork._tsuikajun[descriptornum];
        string paramName    =   pst[1];
        int paramVal    =   GameCore.m_playerWork[descriptorhex].GetParamValue(paramName);
        string savedVal =  this.data.workMem[0].ToString();

        // The read value is left in workMem[0] for later script lines.
        this.data.workMem[0]    =   paramVal;
        this.nextLabelisGoto    = true;

        string playerName   =   GameCore.m_playerWork[descriptorhex]._name;
        memoryMonitor.Write(playerName+ " の "+paramName + " 取得  : "+ "["+paramVal.ToString() +"]");
        memoryMonitor.Write("workMem[0] : "+ savedVal +"→"+ this.data.workMem[0].ToString());

        // When messageCondition is set, the value is also shown as a message and proceed takes
        // PutMessage's result.
        if(this.messageCondition==true){
            this.proceed    =   this.PutMessage(paramVal.ToString());
            this.nextLabelisGoto    = true;
        }
    }

    // パーティーのLVから最大の者をチェック
    private void s_checPCLV_All(){

        bool res=false;
        // The parameters are "param,op,value". Unlike s_checkMagicLV, every slot from 0 is
        // scanned.
        string[] pst = currentParameter[0].Split(new char[]{','}); // パラメータ名,＜,値
        string paramName    =   pst[0];
        string cmpflag  =   pst[1];
        int cmpNum =   int.Parse(pst[2]);
        int pCount =   GameCore.m_partyWork._party_number ;
        int maxPcNo= 0, maxLV=0, cmpLV=0;
        int descriptorhex;
        // maxLV starts at 0 with a strict >, so ties keep the first slot. If no value is above 0,
        // slot 0 and 0 are used.
        for(int i = 0; i< pCount; i++){
            descriptorhex =   GameCore.m_partyWork._tsuikajun[i];
            cmpLV    =   GameCore.m_playerWork[descriptorhex].GetParamValue(paramName);
            if(cmpLV > maxLV){
                maxLV = cmpLV;
                maxPcNo = i;
            }
        }

        // For example, levels 12, 18 and 9 with ">=" and 15 give a maximum of 18 in slot 1, so the
        // check is true. An unknown operator gives false.
        switch(cmpflag){
        case "<":
            if (maxLV <  cmpNum){ res = true;  }else{ res = false; }
            break;
        case ">":
            if (maxLV > cmpNum){ res = true;    }else{ res = false; }
            break;
        case "=":
            if (maxLV == cmpNum){ res = true;   }else{ res = false; }
            break;
        case "<=":
            if (maxLV <= cmpNum){ res = true;   }else{ res = false; }
            break;
        case ">=":
            if (maxLV >= cmpNum){ res = true;   }else{ res = false; }
            break;
        }
		string savedVal    =   data.workMem[0].ToString();

		// workMem[0] gets the winning slot whether or not the comparison passed.
		this.data.workMem[0]    =   maxPcNo;

        descriptorhex =   GameCore.m_partyWork._tsuikajun[maxPcNo];
        string playerName   =   GameCore.m_playerWork[descriptorhex]._name;
        memoryMonitor.Write("最大 "+paramName + " : "+ "["+maxPcNo.ToString() +"]"+ playerName+ "("+maxLV.ToString()
                            +")"+cmpflag+" ("+ cmpNum +") ? "+ res);
        memoryMonitor.Write("workMem[0] : "+ savedVal +"→"+ this.data.workMem[0].ToString());

        // As with s_checkPCParam, true leaves programCounter alone and false advances it.
        if(res){
            this.nextLabelisGoto    = true;
            proceed = true;
            return ;
        }

        programCounter++;
        this.nextLabelisGoto    = true;
        proceed = true;
    }

    // タチアナ偽名設定   SetTatiana
    private void s_setTatiana(){
        int baseval =   0;
        GameCore.m_partyWork._tatiana_gimei_id  =   0;

        int sonchoName  =   33;
        int baiCharaName=   40;
        // The ID drawn by Sys.Rand over 33 to 40 is written to both _tatiana_gimei_id and
        // workMem[0]. Those values are also in the list that s_setTatTsuikajun searches for.
        int randVal     =   Sys.Rand(sonchoName,baiCharaName);
        baseval         =   randVal;
        GameCore.m_partyWork._tatiana_gimei_id  =   randVal;
        this.data.workMem[0]    =   baseval;
        proceed = true;
    }

    // ATM入金        FinancialRevenue
    private void s_financialRevenue()
    {
        int m2 = this.data.workMem[4]; // 最上位
        int m1 = this.data.workMem[3];
        int m0 = this.data.workMem[2];
        int mm = this.data.workMem[1]; // 最下位
        // The four workMem slots 4 to 1 are joined high byte first. For example, 0, 1, 0x86 and
        // 0xA0 give 0x0186A0, which is 100000. The slots are not masked, so each must hold 0 to
        // 255 or the bits overlap.
        int trMoney = (m2 << 24) | (m1 << 16) | (m0 << 8) | (mm);
        GameCore.AddBankMoney(trMoney);
        proceed = true;
    }

    // ATM支出        FinancialSpending
    private void s_financialSpending()
    {
        int m2  =   this.data.workMem[4]; // 最上位
        int m1  =   this.data.workMem[3];
        int m0  =   this.data.workMem[2];
        int mm  =   this.data.workMem[1]; // 最下位
        // Same byte layout as s_financialRevenue; the amount is passed negated so the balance goes
        // down.
        int trMoney     =   (m2<<24)| (m1<<16) | (m0<<8) | (mm);
        GameCore.AddBankMoney(-trMoney);
        proceed = true;
    }

    // パーティー資金を増減 ChangeFinancial
    private void s_changeFinancial()
    {
        // The parameters are "op,amount".
        string[] pst = currentParameter[0].Split(new char[] { ',' }); // cmpflag, amount
        string cmpflag = pst[0];
        int amount = int.Parse(pst[1]);
        // The sign of the amount is dropped, so direction comes only from the operator: "+,-500"
        // adds 500.
        if (amount < 0) { amount *= -1; }

        switch (cmpflag) {
            case "+": GameCore.m_partyWork.add_savings(amount); break;
            case "-": GameCore.m_partyWork.sub_savings(amount); break;
            // "=" overwrites savings directly. An unknown operator changes nothing, and
            // AddBankMoney(0) still runs afterwards.
            case "=": GameCore.m_partyWork.savings = amount; break;
        }
        GameCore.AddBankMoney(0);
        proceed = true;
    }

    private void s_randomDirection()
    {
        string[] tmps = this.currentParameter[0].Split(new char[] { ',', });
        int listmax = GameCore.m_field.m_npc.Count;
        // Only the upper bound is checked; the index must not be negative.
        int setID = System.Int32.Parse(tmps[0]);
        if (listmax <= setID)
        {
            memoryMonitor.Write("NPC Index :" + setID + "は不正です！");
            proceed = true;
            return;
        }
        // The direction comes from Sys.Rand over 0 to 3 and is written to m_dir without further
        // mapping.
        int dir = Sys.Rand(0, 3);
        GameCore.m_field.m_npc[setID].m_dir = dir;
        proceed = true;
    }

    // キャラクターのフェードイン、アウト      NpcFade
    private void s_npcFade()
    {
        // The parameters are "npcIndex,mode[,frames]". The NPC's current material alpha is the
        // starting point on every call.
        string[] tmps   =   currentParameter[0].Split(new char[]{',',});
        int npcNumber           =   System.Int32.Parse(tmps[0]);
        string mode = tmps[1].ToLower();
        float endAlpha;
        float currentAlpha = GameCore.m_field.m_npc[npcNumber].m_ch.m_mtl.color.a;

        // waitCounter below zero means the fade is idle. The first call only sets the frame count
        // and returns with proceed false, without changing alpha.
        if (this.waitCounter < 0) {
            if (tmps.Length >= 3) {
                // A failed TryParse sets waitCounter to 0, which is then replaced by the default
                // of 30.
                if (System.Int32.TryParse(tmps[2], out this.waitCounter)== false) {
                    this.waitCounter = 30;
                }
            }
            else {
                this.waitCounter = 30;
            }
            this.proceed = false;
        } else {

            switch (mode) {
                case "fadein": endAlpha = 1.0f; break;
                case "fadeout": endAlpha = 0.0f; break;
                // Any mode other than "fadeout" fades in.
                default: endAlpha = 1.0f; break;
            }
            if (this.waitCounter != 0) {
                // Each step moves alpha by the remaining distance divided by the remaining frames,
                // so the fade is linear. From alpha 1 with 30 frames of fadeout, the steps are
                // 1/30, then (29/30)/29 = 1/30, and so on.
                float diff = (endAlpha - currentAlpha) / this.waitCounter;
                currentAlpha += diff;
            }
            if (currentAlpha < 0.0f) {
                currentAlpha = 0.0f;
            } else if (currentAlpha > 1.0f) {
                currentAlpha = 1.0f;
            }
            // The colour is rebuilt as white with the new alpha, so any RGB tint on the material
            // is replaced.
            GameCore.m_field.m_npc[npcNumber].m_ch.m_mtl.color = new Color(1f, 1f, 1f, currentAlpha);

            this.waitCounter--;
            // When the count runs out it is reset to -1, so the next NpcFade call starts a new
            // fade.
            if (this.waitCounter <= 0) {
                this.waitCounter = -1;
                proceed = true;
                return;
            }
            proceed = false;
        }
    }

    // normal フラグを0を掃除する NpcFlagReset
    private void s_npcFlagReset()
    {
        // The range runs from fjulian to fsnwman inclusive, hence flagCount + 1 iterations.
        int lkupflidx   =   data.IndexOfFlagName("fjulian");
        int fkupflidx   =   data.IndexOfFlagName("fsnwman");

        int flagCount   =   fkupflidx - lkupflidx;

        for (int i = 0; i < flagCount+1; i++) {
            int itemcond    =   GameCore.m_partyWork._flag_tbl[lkupflidx + i];
            // Only entries equal to 0x0f change. 0x0f & ~0xFF is 0, so those entries become 0 and
            // all others are left as they are.
            if(itemcond == 0x0f) {
                int tmp =   itemcond    =   itemcond & ~0xFF;
                GameCore.m_partyWork._flag_tbl[lkupflidx + i]   =   tmp;
            }
        }
        proceed = true;
    }

    private void s_characterShine()
    {
        string[] tmps = this.currentParameter[0].Split(new char[] { ',' });
        int charcaterNumber = int.Parse(tmps[0]);
        Character character = GameCore.GetNpc(charcaterNumber);
        // The object palette is fetched on every call but used only in ShineEnd to restore the
        // character.
        Color32[] orgPalette = Data.GetObjPalette(character.m_obj_no);

        // A state machine spread over calls: Init, then 16 brightening steps, then 16 darkening
        // steps, then End. Each phase switch takes a call with no drawing, so a full run takes 1 +
        // 17 + 17 + 1 = 36 calls, with proceed true only on the last.
        switch (this.shineState) {
            case ShineState.ShineInit:
                this.variableNums[1] = 0;
                this.defaultPalette = character.m_img.m_palette;
                this.targetPalette = character.m_img.m_palette;
                this.variableNums[1] = 16;
                this.shineState = ShineState.ShineOut;
                this.proceed = false;
                break;

            case ShineState.ShineOut:
                if (this.variableNums[1] <= 0) {
                    this.variableNums[1] = 16;
                    this.shineState = ShineState.ShineIn;
                    this.proceed = false;
                    return;
                }
                // Entry 0 is skipped. Entries 1 to 15 gain shinePalette on each step, clamped to 0
                // to 255, with alpha forced to 255.
                for (int i = 0; i < 16; i++) {
                    if (i == 0) { continue; }
                    this.targetPalette[i] = new Color32((byte)Mathf.Clamp(this.targetPalette[i].r + this.shinePalette.r, 0, 255),
                                                        (byte)Mathf.Clamp(this.targetPalette[i].g + this.shinePalette.g, 0, 255),
                                                        (byte)Mathf.Clamp(this.targetPalette[i].b + this.shinePalette.b, 0, 255),
                                                        255);
                }
                character.m_img.SetPalette(this.targetPalette);
                this.variableNums[1]--;
                this.proceed = false;
                break;

            case ShineState.ShineIn:
                if (this.variableNums[1] <= 0) {
                    this.variableNums[1] = 16;
                    this.shineState = ShineState.ShineEnd;
                    this.proceed = false;
                    return;
                }
                for (int i = 0; i < 16; i++) {
                    if (i == 0) { continue; }
                    // Subtracting the same amount may not undo steps that were clamped at 255,
                    // which is why ShineEnd restores the palette from Data.GetObjPalette.
                    this.targetPalette[i] = new Color32((byte)Mathf.Clamp(this.targetPalette[i].r - this.shinePalette.r, 0, 255),
                                                        (byte)Mathf.Clamp(this.targetPalette[i].g - this.shinePalette.g, 0, 255),
                                                        (byte)Mathf.Clamp(this.targetPalette[i].b - this.shinePalette.b, 0, 255),
                                                        255);
                }
                character.m_img.SetPalette(this.targetPalette);
                this.variableNums[1]--;
                this.proceed = false;
                break;

            case ShineState.ShineEnd:
                // 状態を戻す
                character.m_img.SetPalette(orgPalette);
                // State is cleared so the next CharacterShine command starts again from ShineInit.
                this.variableNums[1] = 0;
                this.shineState = ShineState.ShineInit;
                this.proceed = true;
                break;
        }
    }

    /*
     * workMem[0]に番号を格納
     * opt	オプション加減算値
     */
    private void s_searchNPC(int opt = 0){
        int workResult =-1;
        // Only the text before the first ';' is used. The two characters after the first '$' are
        // read as a hex NPC number, so "x$1Aab" gives 0x1A, which is 26.
        string[] tmps   =   currentParameter[0].Split(new char[]{';',});
        tmps    =   tmps[0].Split(new char[]{'$',});

        string kyselyStr    =   tmps[1].Substring(0,2);
        int kyselyNum   =   HexStringToInt(kyselyStr);
        // The NPC number is converted to a picture number and matched against each character's
        // m_pic_no.
        int charnum =   NpcNumberToPicNumber(kyselyNum);

        List<Character> npcList =   GameCore.m_field.m_npc;

        // If nothing matches, the picture number itself stays as the result.
        workResult = charnum;

        for (int i = 0; i < GameCore.m_field.m_npc.Count; i++)
        {
            Character pTmp = GameCore.GetNpc(i);
            int npchitNo    =   pTmp.m_pic_no;
            // Only NPCs with m_flag_ok are considered, and the first match wins.
            if (pTmp.m_flag_ok == true)
            {
                if (npchitNo == charnum)
                {
                    // i - 1 undoes the +1 that ScriptIDToNPCIndex adds for IDs below 0x80, so the
                    // stored value maps back to list index i.
                    workResult = i -1;
                    break;
                }
            }
        }
        // opt is added afterwards. For example, a match at list index 5 with opt 0 stores 4.
        this.data.workMem[0]    =  workResult + opt;
        proceed = true;
    }

    //  パーティーメンバーの残り人数チェック    CheckPartyMult
    private void s_checkPartyMult()
    {
        int partyCount  =   GameCore.m_partyWork._party_number;
        // A party of one advances programCounter; larger parties do not.
        if (partyCount == 1) {
            this.programCounter++;
        }
        this.nextLabelisGoto = true;
        proceed = true;
    }

    // バトル移行単独トリガーを消して他を出現させる  DelBattleTriggerObj
    private void s_delBattleTriggerObj(){
        // triggerNpc is used directly as a list index here, not through ScriptIDToNPCIndex. Index
        // 0 is excluded by the > 0 test.
        if(this.triggerNpc > 0 &&
            this.triggerNpc < GameCore.m_field.m_npc.Count){
            Character pTmp   =   GameCore.m_field.m_npc[this.triggerNpc];
            pTmp.m_hide = true; // バトルトリガー消滅
            memoryMonitor.Write("delBattleTriggerObj NPC[ "+this.triggerNpc + " ] ", Color.black,Color.yellow);
        }
        else{
            memoryMonitor.Write("delBattleTriggerObj NPC[ "+this.triggerNpc + " ] : ERROR", Color.black,Color.red);
        }
        proceed = true;
    }
    // バトルトリガー変更
    private void s_setTriggerObj(){
        string[] tmps   =   currentParameter[0].Split(new char[]{';',});
        string npcnoStr =    tmps[0];
        // The text before ';' is read as hex. A value of 0 or one outside the NPC list leaves
        // triggerNpc unchanged without a log.
        int npcno   =   HexStringToInt(npcnoStr);
        if( npcno > 0 &&
            npcno < GameCore.m_field.m_npc.Count){
            this.triggerNpc    =   npcno;
            memoryMonitor.Write("changeTriggerObj NPC[ "+ this.triggerNpc + " ] ", Color.black,Color.yellow);
        }
        proceed =   true;
    }

    // NPCを再配置             NpcPos
    private void s_npcPos(){
        string[] tmps   =   currentParameter[0].Split(new char[]{',',});
        // The parameters are "scriptId,x,y,dir". The ID is resolved through ScriptIDToNPCIndex, so
        // 0xff targets the trigger NPC.
        int npcNo   =   ScriptIDToNPCIndex(Util.IntParse(tmps[0]));
        if(npcNo==-1){
            memoryMonitor.Write("NPCインデックスが不正です", Color.red, Color.yellow);
            proceed = true;
            return ;
        }
        int posx    =   Util.IntParse(tmps[1]);
        int posy    =   Util.IntParse(tmps[2]);
        int dir     =   Util.IntParse(tmps[3]);

        Character   chr =   GameCore.GetNpc(npcNo);
        // The cell position is set before the direction.
        chr.SetCellPos(posx, posy);
        chr.SetDir(dir);

        proceed = true;
    }

    // 仲間NPCを退出させる       RemoveNPC
    private void s_removeNPC(){
        // workMem[0], set by an earlier command, is the member ID. Its join flag is cleared to 0
        // before the member is removed from the party.
        int pc_name_id  =   this.data.workMem[0] ;
        SetJoinFlag(pc_name_id, 0);
        GameCore.m_partyWork.player_byebye_at_player_id(pc_name_id);
        memoryMonitor.Write("removeNPC[ "+pc_name_id + " ] ", Color.black,Color.yellow);
        proceed = true;
    }

    // タチアナ順番を探してワークに格納   SetTatTsuikajun
    private void s_setTatTsuikajun(){
        int workMem =   -1;
        // The member IDs searched for; 33 to 40 are the values s_setTatiana can assign.
        List<int>   TatianaIns      =   new List<int>(new int[]{18, 33, 34, 35, 36, 37, 38, 39, 40, });
        int[] tmpIns    =   GameCore.m_partyWork._tsuikajun;
        // The first join-order slot holding one of these IDs wins. Its position, not the ID, is
        // stored.
        for(int i= 0; i< tmpIns.Length; i++){
            int tatId   =   tmpIns[i];
            if(TatianaIns.Contains(tatId)){
                workMem =   i;
                break;
            }
        }

        // タチアナがパーティにいない場合は何もしない
        if(workMem==-1){
            memoryMonitor.Write("タチアナはパーティにいません。", Color.red,Color.black);
            proceed =true;
            return;
        }

        this.data.workMem[0]    =   workMem;
        memoryMonitor.Write("workMem[0]:("+this.data.workMem[0] +")", Color.yellow,Color.black);
        proceed = true;
    }

    // キャラクターに装備をつける
    private void s_setEquipment()
    {
        string[] pst = currentParameter[0].Split(new char[] { ',' }); // PCName, itemid, kind

        // Fewer than three fields logs and skips. int.Parse still throws on an item or kind that
        // is not numeric.
        if (pst.Length < 3)
        {
            memoryMonitor.Write("パラメータが足りません",Color.red,Color.black);
            proceed = true;
            return;
        }

        string  name    =   pst[0];
        int item        =   int.Parse(pst[1]);
        int kind    =   int.Parse(pst[2]);

        // Every PlayerWork whose _name matches exactly is equipped, not just the first. With no
        // match nothing is equipped, but the log line is still written.
        foreach(PlayerWork pw in GameCore.m_playerWork){
            if(pw._name == name){
                pw.setEquipment(item,kind);
            }
        }

        memoryMonitor.Write(name+"にアイテムID["+item +"]を["+kind+"]番に装備",Color.yellow,Color.black);
        proceed = true;
    }

    // 対象キャラクターを徐々に透明化して、非表示にする
    private void s_disappearGradually()
    {
        int personId = data.workMem[0];
        // workMem[0] is treated as a script ID and resolved like any other, so IDs of 0x80 and
        // above skip hidden NPCs.
        int npcNum = this.ScriptIDToNPCIndex(personId);

        if (npcNum == -1)
        {
            memoryMonitor.Write("NPCインデックスが不正です", Color.red, Color.yellow);
            proceed = true;
            return;
        }

        Character chr = GameCore.GetNpc(npcNum);
        // The gradual fade itself runs in Character after this call starts it.
        chr.start_disappear_effect();
    }

    // 対象キャラクターをフェードアウトして、非表示にする(固仕様のフェードアウト)
    private void s_fadeOutLeonid()
    {
        int personId = data.workMem[0];
        int npcNum = this.ScriptIDToNPCIndex(personId);

        if (npcNum == -1)
        {
            memoryMonitor.Write("NPCインデックスが不正です", Color.red, Color.yellow);
            proceed = true;
            return;
        }

        Character chr = GameCore.GetNpc(npcNum);
        // m_can_move_event is raised before the effect starts.
        chr.m_can_move_event = true;
        chr.start_disappear_leonid();
    }

    // ワーク[0]のパーティを控えへ格納する
    private void s_storeReserve()
    {
        PartyWork   pw  =   GameCore.m_partyWork;
        // workMem[0] is a join-order position. Positions at or past the array length leave the
        // reserve untouched.
        int position    =   data.workMem[0];
        if(position >= pw._tsuikajun.Length){
            return;
        }

        int     r2pc    =   pw._tsuikajun[position];
        int ctrlid  =   0;
        // The first slot holding 0xFF counts as empty and receives the member. If no slot is free,
        // nothing is stored and the log reports ctrlid equal to the array length.
        for (; ctrlid < pw._party_reserve.Length; ctrlid++) {
            if(pw._party_reserve[ctrlid]== 0xFF){
                pw._party_reserve[ctrlid]   =   r2pc;
                break;
            }
        }
        memoryMonitor.Write("_party_reserve ["+ctrlid+"]に["+r2pc+"]格納",Color.yellow,Color.black);
        proceed = true;
    }
    // _party_reserve の最上位のパーティをワーク[0]へ格納する
    private void s_restoreReserve()
    {
        PartyWork   pw  =   GameCore.m_partyWork;
        int r2pc=   -1;

        // Slot 0 is the head of the reserve and 0xFF marks it empty. After a read, reserve_shorten
        // is called on the reserve.
        if (pw._party_reserve[0] != 0xFF) {
            r2pc    =   pw._party_reserve[0];
            this.data.workMem[0]    =   r2pc;
            pw.reserve_shorten();
        }
        // An empty reserve advances programCounter, so the script can branch on it.
        if(r2pc == -1){
            programCounter++;
            memoryMonitor.Write("_party_reserve に誰もいません",Color.red,Color.black);

            proceed = true;
            return;
        }
        memoryMonitor.Write("workMem [0] に["+r2pc+"]格納",Color.yellow,Color.black);

        proceed = true;
    }
    private void s_resetReserve(){
        GameCore.m_partyWork.reserve_reset();
        memoryMonitor.Write("_party_reserve init : set [0xff] all",Color.yellow,Color.black);
        proceed = true;
    }

    // 戦列を入れ替える
    private void s_changeParty()
    {
        // workMem[0] holds the member ID to replace and workMem[1] its replacement.
        int replace_old =   this.data.workMem[0] ;
        int replace_new =   this.data.workMem[1] ;

        // Only the first occurrence in _narabi and the first in _tsuikajun are replaced, each on
        // its own. If the old ID is absent from an array, that array is unchanged.
        for (int i= 0; i< GameCore.m_partyWork._narabi.Length; i++) {
            if (GameCore.m_partyWork._narabi[i] == replace_old) {
                GameCore.m_partyWork._narabi[i] =   replace_new;
                break;
            }
        }

        for (int i= 0; i< GameCore.m_partyWork._tsuikajun.Length; i++) {
            if (GameCore.m_partyWork._tsuikajun[i] == replace_old) {
                GameCore.m_partyWork._tsuikajun[i] =   replace_new;
                break;
            }
        }

        // Whatever IDs were swapped, m_playerWork entries 26 and 22 are then passed to
        // playerPalamSync, in that order.
        PlayerWork  pwKivit =   GameCore.m_playerWork[22];
        PlayerWork  pwRosha =   GameCore.m_playerWork[26];
        PlayerWorkDefault   pwDef   =   PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[22];
        PlayerWorkDefault   pwDef2  =   PlayerWorkDefaultDataTable.PlayerWorkDefaultTable[26];
        //パラメータ操作を入れ替える
        this.playerPalamSync(pwRosha,pwKivit);
    }
}
#endregion
