/*
 * Routes one effect-script command, given as a name string and an argument string, to the
 * BattleEffect handler that carries it out, and hands back that handler's bool. Before the lookup,
 * a pair that passes IsCommandAorBFormat has both strings replaced through
 * GetCommandStringCorrespondingToTarget, so the switch only ever sees the rewritten name. Most
 * effects come as two names: a start name that usually takes the argument and often an option enum
 * value, and a name ending in "calc" that calls a second handler. Prefixed guard names such as
 * "missonly_…" pass the full prefixed name on to a shared condition handler instead of calling an
 * effect directly. Names with no handler of their own mostly yield true, and so does any unlisted
 * name.
 */
using UnityEngine.SceneManagement;
using System.IO;//ファイル入出力用
using System.Text;//文字列操作用
using UnityEngine;
//エフェクトデータ管理クラス
public partial class BattleEffect
{
#region CMD
  /// <summary>
  /// Runs the single command named by cmds with cmds_arg and returns the handler's result
  /// unchanged. Matching is an exact, case-sensitive ordinal comparison of the whole string, so
  /// "Mv" or "mv " (trailing space) match no label and fall to default. Because default also
  /// returns true, a caller cannot tell an unknown or misspelled name from a handler that returned
  /// true. Nothing in this method keeps state between calls; any link between a start command and
  /// its calc command lives in the handlers.
  /// </summary>
  private bool exec_cmd(string cmds, string cmds_arg)
  {
    // The check is made on the name and argument as they arrive. If it fails, both strings reach
    // the switch untouched; if it passes, each is rewritten separately by the same function.
    if (IsCommandAorBFormat(cmds, cmds_arg))
    {
      // The name is rewritten first and the argument next, but the test above already ran on the
      // original pair. Reassigning cmds here therefore cannot change whether cmds_arg is
      // rewritten.
      cmds = GetCommandStringCorrespondingToTarget(cmds);
      // The argument goes through the same conversion as the name, so a handler that reads
      // cmds_arg receives the converted form rather than the text written in the script.
      cmds_arg = GetCommandStringCorrespondingToTarget(cmds_arg);
    }

    // Starts false, and almost every label overwrites it. The three labels that only log an
    // assertion and break ("monscl5", "pcinvert", "pcresetinvert") leave it false, so exec_cmd
    // returns false for those names while the other log-only labels return true.
    bool ret = false;
    // A null cmds matches no case label in a C# string switch and goes to default, which returns
    // true. The empty string is different: it has its own label further down.
    switch (cmds)
    {
    // "bgshake" hands the argument to its start handler, but "bgshakecalc" calls its handler with
    // no parameters. Anything the calc step uses therefore cannot come from the text of the calc
    // line. The same holds for every calc label here that passes no argument, such as
    // "ryuusincalc" or "kouryuumvcalc".
    case "bgshake": ret = cmd_bgshake_init(cmds_arg); break;
    case "bgshakecalc": ret = cmd_bgshake_calc(); break;
    case "ryuusin": ret = cmd_ryuusin_init(); break;
    case "ryuusincalc": ret = cmd_ryuusin_calc(); break;
    // Unlike "bgshake", both halves of the "ootunami" pair receive cmds_arg, so the calc line's
    // own argument text reaches its handler.
    case "ootunami": ret = cmd_ootunami_init(cmds_arg); break;
    case "ootunamicalc": ret = cmd_ootunami_calc(cmds_arg); break;
    case "load": ret = cmd_load_effect(cmds_arg); break;
    case "movebefore": ret = cmd_move_before_init(); break;
    case "movebeforecalc": ret = cmd_move_before_calc(); break;
    // "flip" is a single command with no calc label; it is also one of the base names reused by
    // the "miss_", "missonly_" and other guard prefixes near the end.
    case "flip": ret = cmd_flip(cmds_arg); break;
    // The three run variants share cmd_run_init and differ only in the RunOption passed. All three
    // share "runcalc", which passes no option, so the calc handler gets no indication of which of
    // the three started the run.
    case "run": ret = cmd_run_init(cmds_arg, RunOption.NORMAL); break;
    case "kyuuketurun": ret = cmd_run_init(cmds_arg, RunOption.KYUUKETU); break;
    case "defrectrun": ret = cmd_run_init(cmds_arg, RunOption.DIHUREKUTO); break;
    case "runcalc": ret = cmd_run_calc(cmds_arg); break;
    case "jentoru": ret = cmd_jentorutouch_init(); break;
    case "jentorucalc": ret = cmd_jentorutouch_calc(); break;
    case "wpnrensya": ret = cmd_wpnrensya_init(); break;
    case "wpnrensyacalc": ret = cmd_wpnrensya_calc(); break;
    // "chr" and "phchr" call the same shape-change handler and differ only in ChangeShapeOption
    // (NONE versus PAWAA_HIIRU). "chrtgt" goes to a separate target-shape handler.
    case "chr": ret = cmd_changeShape(cmds_arg, ChangeShapeOption.NONE); break;
    case "phchr": ret = cmd_changeShape(cmds_arg, ChangeShapeOption.PAWAA_HIIRU); break;
    case "chrtgt": ret = cmd_changeShapeTarget(cmds_arg); break;
    case "kyuuketuchr": ret = cmd_kyuuketuchr_init(); break;
    case "kyuuketuchrcalc": ret = cmd_kyuuketuchr_calc(); break;
    case "dmgshape": ret = cmd_dmg_shape(cmds_arg); break;
    case "end": ret = cmd_end(); break;
    // "n" and the empty name both return true without calling any handler, so a blank command slot
    // in a script is accepted as a no-op.
    case "n":
    case "":
      ret = true;
      break;
    // The movement variants from "mv" down to "souryumv" all call cmd_chr_move_init and differ
    // only in MoveOption. Their only shared calc label, "mvcalc", always passes MoveOption.NONE.
    // Only "mvgensokucalc" and "mvkasokucalc" further down send a non-NONE option to cmd_chr_move.
    case "mv": ret = cmd_chr_move_init(cmds_arg, MoveOption.NONE); break;
    case "ryuuseisyoumv": ret = cmd_chr_move_init(cmds_arg, MoveOption.PC_ATTACK_RYUUSEISYOU); break;
    case "mvbackstab": ret = cmd_chr_move_init(cmds_arg, MoveOption.BACK_STABU); break;
    case "mvnaiagara0": ret = cmd_chr_move_init(cmds_arg, MoveOption.NAIAGARA_BASUTAA0); break;
    case "countermv": ret = cmd_chr_move_init(cmds_arg, MoveOption.COUNTER); break;
    case "noutenwarimv": ret = cmd_chr_move_init(cmds_arg, MoveOption.NOUTENWARI); break;
    case "kickupmv": ret = cmd_chr_move_init(cmds_arg, MoveOption.KICK_UP); break;
    case "kickdownmv": ret = cmd_chr_move_init(cmds_arg, MoveOption.KICK_DOWN); break;
    case "beastmv": ret = cmd_chr_move_init(cmds_arg, MoveOption.BEAST_CHEISAA); break;
    case "inprimv": ret = cmd_chr_move_init(cmds_arg, MoveOption.INPRIZUN); break;
    case "midaremv": ret = cmd_chr_move_init(cmds_arg, MoveOption.MIDARE_SETU_GETUKA); break;
    case "jizurimv": ret = cmd_chr_move_init(cmds_arg, MoveOption.JIZURI_ZANGETU); break;
    case "inazumagerimv": ret = cmd_chr_move_init(cmds_arg, MoveOption.INAZUMA_GERI); break;
    case "souryumv": ret = cmd_chr_move_init(cmds_arg, MoveOption.SOURYUHA); break;
    // "spmv" and "spmulmv" have no calc label anywhere in this switch.
    case "spmv": ret = cmd_special_mv(cmds_arg); break;
    // The three "mulmvjikansa" names reuse cmd_multi_move_init with their own MultiMoveOption
    // values. Like "mulmv" and the "akusu" variants further down, they share "mulmvcalc", which
    // passes no option.
    case "mulmvjikansa000": ret = cmd_multi_move_init(cmds_arg, MultiMoveOption.JIKANSA_KOUGEKI_DE_UENIIKUHITO); break;
    case "mulmvjikansa001": ret = cmd_multi_move_init(cmds_arg, MultiMoveOption.JIKANSA_KOUGEKI_DE_MODORUMAENI_GAMENGAINI_IKUYO); break;
    case "mulmvjikansa002": ret = cmd_multi_move_init(cmds_arg, MultiMoveOption.JIKANSA_KOUGEKI_DE_TYOKUSENNTEKINI_MODORI_HAJIMERUYO); break;
    // "pcmv" calls no handler: it logs through Debug.LogAssertion and returns true. Its calc
    // counterpart and "pcdmg" behave the same way.
    case "pcmv":
      Debug.LogAssertion("190121 で使用されていないのでCO");
      ret = true;
      break;
    // The "phmv" pair differs from "mv" in passing cmds_arg to both start and calc. "phsso" is a
    // single call.
    case "phmv": ret = cmd_phmv_init(cmds_arg); break;
    case "phmvcalc": ret = cmd_phmv_calc(cmds_arg); break;
    case "phsso": ret = cmd_phssoplay(cmds_arg); break;
    // The "centermv" pair also passes the argument to both halves, while "ryuuseimv" and
    // "beforemvel" are single calls with no calc label.
    case "centermv": ret = cmd_centermv_init(cmds_arg); break;
    case "centermvcalc": ret = cmd_centermv_calc(cmds_arg); break;
    case "ryuuseimv": ret = cmd_ryuusei_mv_init(cmds_arg); break;
    case "beforemvel": ret = cmd_before_ellipse_move(cmds_arg); break;
    case "pcmvcalc":
      Debug.LogAssertion("190122 で使用されていないのでCO");
      ret = true;
      break;
    // This is the calc label shared by every "…mv" start name that has no calc of its own; it
    // always uses MoveOption.NONE.
    case "mvcalc": ret = cmd_chr_move(cmds_arg, MoveOption.NONE); break;
    // The target-move variants share cmd_target_move_init and differ only in TargetMoveOption.
    // "tgtmvcalc" passes NONE, and only the KASOKU, GENSOKU and MONSTER_INVERT options, further
    // down, have matching calc names of their own.
    case "tgtmv": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.NONE); break;
    case "tgtmvasibarai": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.ASIBARAI); break;
    case "tgtmvnaiagara0": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.NAIAGARA_BASUTAA0); break;
    case "tgtmvnaiagara1": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.NAIAGARA_BASUTAA1); break;
    case "tgtmvgyakuipponn0": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.GYAKUIPPONN0); break;
    case "tgtmvgyakuipponn1": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.GYAKUIPPONN1); break;
    case "tgtmvchoujigenn": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.CHOUJIGENN_PERUSONA); break;
    case "tgtmvcalc": ret = cmd_target_move(cmds_arg, TargetMoveOption.NONE); break;
    case "kouryuumv": ret = cmd_kouryuumv_init(); break;
    case "kouryuumvcalc": ret = cmd_kouryuumv_calc(); break;
    case "taiatarimikata": ret = cmd_taiatarimikata_init(cmds_arg); break;
    case "taiatarimikatacalc": ret = cmd_taiatarimikata_calc(cmds_arg); break;
    // For elliptical moves both the start and the calc names carry the option. The calc option is
    // picked by name alone, so a script that starts with "mvelgia" and steps with "mvelcalc" sends
    // GIANTSWING to the start handler and NONE to the calc handler.
    case "mvel": ret = cmd_move_ellipse_init(cmds_arg, MoveEllipseOption.NONE); break;
    case "mvelgia": ret = cmd_move_ellipse_init(cmds_arg, MoveEllipseOption.GIANTSWING); break;
    case "mveldead": ret = cmd_move_ellipse_init(cmds_arg, MoveEllipseOption.DEADLYSPIN); break;
    case "mvelcalc": ret = cmd_move_ellipse(cmds_arg, MoveEllipseOption.NONE); break;
    case "mvelcalcgia": ret = cmd_move_ellipse(cmds_arg, MoveEllipseOption.GIANTSWING); break;
    case "mvelcalcdead": ret = cmd_move_ellipse(cmds_arg, MoveEllipseOption.DEADLYSPIN); break;
    // "tp" and "firetp" share the teleport handler and differ only in TeleportationOption. Neither
    // has a calc label.
    case "tp": ret = cmd_chr_teleportation(cmds_arg, TeleportationOption.NORMAL); break;
    case "firetp": ret = cmd_chr_teleportation(cmds_arg, TeleportationOption.FAIYA_KURAKKA); break;
    case "kouryuujump": ret = cmd_kouryuujump_init(); break;
    case "kouryuujumpcalc": ret = cmd_kouryuujump_calc(); break;
    // The sound commands from "se" to "dinose" are single calls with no calc partner. "se",
    // "evse", "panse", "fadese" and "fixedstopse" are also the base names used by the sound-only
    // guard prefixes below.
    case "se": ret = cmd_play_SE(cmds_arg); break;
    case "evse": ret = cmd_play_event_SE(cmds_arg); break;
    case "otse": ret = cmd_play_other_se(cmds_arg); break;
    case "tgtse": ret = cmd_tgt_se(cmds_arg); break;
    case "jikansase": ret = cmd_jikansa_se(cmds_arg); break;
    case "fadese": ret = cmd_fade_SE(cmds_arg); break;
    case "panse": ret = cmd_panse(cmds_arg); break;
    case "mhse": ret = cmd_mh_se(cmds_arg); break;
    case "fixedstopse": ret = cmd_fixedstopse(cmds_arg); break;
    case "dinose": ret = cmd_play_save_se(cmds_arg); break;
    // The bool is false for the plain "ssoplay"/"ssorev" names and true for the "…seq" names
    // further down. The same pair of handlers serves both, so the flag is the only difference.
    case "ssoplay": ret = cmd_sso_play_init(cmds_arg, false); break;
    case "ssoplaycalc": ret = cmd_sso_play(cmds_arg, false); break;
    case "ssoinv": ret = cmd_sso_invisible(cmds_arg); break;
    case "ssorev": ret = cmd_sso_rev_init(cmds_arg, false); break;
    case "ssorevcalc": ret = cmd_sso_rev(cmds_arg, false); break;
    // Each "em…" start name here (play, rev, rot) has its own calc name, and every one of these
    // handlers receives cmds_arg.
    case "emplay": ret = cmd_equalmagni_sso_play_init(cmds_arg); break;
    case "emplaycalc": ret = cmd_equalmagni_sso_play(cmds_arg); break;
    case "scleff": ret = cmd_scale_eff_init(cmds_arg); break;
    case "scleffcalc": ret = cmd_scale_eff_calc(); break;
    case "speff": ret = cmd_sp_eff_init(cmds_arg); break;
    case "speffcalc": ret = cmd_sp_eff_calc(); break;
    case "effpos": ret = cmd_effpos_init(cmds_arg); break;
    case "effposcalc": ret = cmd_effpos_calc(cmds_arg); break;
    case "emrev": ret = cmd_equalmagni_sso_play_rev_init(cmds_arg); break;
    case "emrevcalc": ret = cmd_equalmagni_sso_play_rev(cmds_arg); break;
    // Monster-effect play: the option chooses NONE or MIKIRI_TADAN, and the third argument is
    // false here. Only "monplayignoreoffset" further down passes true.
    case "monplay": ret = cmd_monster_effect_play_init(cmds_arg, MonsterEffectPlayOption.NONE, false); break;
    case "monplaytadan": ret = cmd_monster_effect_play_init(cmds_arg, MonsterEffectPlayOption.MIKIRI_TADAN, false); break;
    case "monplaycalc": ret = cmd_monster_effect_play(cmds_arg, MonsterEffectPlayOption.NONE); break;
    case "monplaytadancalc": ret = cmd_monster_effect_play(cmds_arg, MonsterEffectPlayOption.MIKIRI_TADAN); break;
    case "moneffinv": ret = cmd_moneff_invisible(cmds_arg); break;
    case "emrot": ret = cmd_equal_rot_sso_play_init(cmds_arg); break;
    case "emrotcalc": ret = cmd_equal_rot_sso_play(cmds_arg); break;
    // The fade names: plain "fadeout"/"fadein" go to their own handlers, while the "color" names
    // share two handlers and differ only in FaderOption (NORMAL or CRIMSON).
    case "fadeout": ret = cmd_fade_out(cmds_arg); break;
    case "fadein": ret = cmd_fade_in(cmds_arg); break;
    case "fadeoutcolor": ret = cmd_fade_out_color(cmds_arg, FaderOption.NORMAL); break;
    case "fadeincolor": ret = cmd_fade_in_color(cmds_arg, FaderOption.NORMAL); break;
    case "fadeoutcolorcrim": ret = cmd_fade_out_color(cmds_arg, FaderOption.CRIMSON); break;
    case "fadeincolorcrim": ret = cmd_fade_in_color(cmds_arg, FaderOption.CRIMSON); break;
    // "flash" has a calc partner, while "sf", "tgtsf" and the "hikari" fades are single calls.
    case "flash": ret = cmd_flash_init(cmds_arg); break;
    case "flashcalc": ret = cmd_flash(cmds_arg); break;
    case "hikarifadeout": ret = cmd_hikari_fade_out(cmds_arg); break;
    case "hikarifadein": ret = cmd_hikari_fade_in(cmds_arg); break;
    case "sf": ret = cmd_screen_flash(cmds_arg); break;
    case "tgtsf": ret = cmd_tgt_sf(cmds_arg); break;
    // The damage-motion family shares cmd_damaged_init and cmd_damaged, with DmgMotionType
    // choosing the variant. Each letter prefix (p, m, b, f) has a calc name that passes the same
    // type as its start name. "dmgcalc" passes NORMAL, the type used by "dmg".
    case "dmg": ret = cmd_damaged_init(cmds_arg, DmgMotionType.NORMAL); break;
    // This label calls a different handler from "dmg", though it also passes DmgMotionType.NORMAL,
    // and it has no calc name of its own.
    case "dmg_gyoushi_sekika": ret = cmd_dmg_gyoushi_sekika(cmds_arg, DmgMotionType.NORMAL); break;
    case "senjyudmg": ret = cmd_senjyudmg(cmds_arg); break;
    case "pdmg": ret = cmd_damaged_init(cmds_arg, DmgMotionType.PLAYER_ONLY); break;
    case "pdmgcalc": ret = cmd_damaged(cmds_arg, DmgMotionType.PLAYER_ONLY); break;
    case "mdmg": ret = cmd_damaged_init(cmds_arg, DmgMotionType.MONSTER_ONLY); break;
    case "mdmgcalc": ret = cmd_damaged(cmds_arg, DmgMotionType.MONSTER_ONLY); break;
    case "bdmg": ret = cmd_damaged_init(cmds_arg, DmgMotionType.BOTH); break;
    case "bdmgcalc": ret = cmd_damaged(cmds_arg, DmgMotionType.BOTH); break;
    case "fdmg": ret = cmd_damaged_init(cmds_arg, DmgMotionType.FORCE); break;
    case "fdmgcalc": ret = cmd_damaged(cmds_arg, DmgMotionType.FORCE); break;
    // "dmg2" pairs with "dmgcalc2" below rather than "dmgcalc"; the two pairs use separate
    // handlers.
    case "dmg2": ret = cmd_damaged_init2(cmds_arg); break;
    case "pcdmg":
      Debug.LogAssertion("190121 で使用されていないのでCO");
      ret = true;
      break;
    // "mondmgcalc" passes no argument, whereas "tgtdmgcalc" does. "tgtdmg" and "tgtdmg_daikaiten"
    // have separate start handlers, but this switch has only one target-damage calc name.
    case "mondmg": ret = cmd_mondmg_init(cmds_arg); break;
    case "mondmgcalc": ret = cmd_mondmg_calc(); break;
    case "tgtdmg": ret = tgt_dmg_init(cmds_arg); break;
    case "tgtdmg_daikaiten": ret = tgt_dmg_init_daikaiten(cmds_arg); break;
    case "dmgcalc": ret = cmd_damaged(cmds_arg, DmgMotionType.NORMAL); break;
    // "yurecalc" has no matching start name in this switch.
    case "yurecalc": ret = cmd_yure_calc(cmds_arg); break;
    case "dmgcalc2": ret = cmd_damaged2(cmds_arg); break;
    case "tgtdmgcalc": ret = tgt_dmg_calc(cmds_arg); break;
    // "moncolor" and "stopmoncolor" are separate commands, and "moncolorcalc" sits much further
    // down. The "dmgmoncolor" trio has its own start, calc and stop handlers.
    case "moncolor": ret = cmd_moncolor(cmds_arg); break;
    case "stopmoncolor": ret = cmd_stopmoncolor(); break;
    case "dpal": ret = cmd_dpal(cmds_arg); break;
    case "fataldpal": ret = cmd_fataldpal(cmds_arg); break;
    case "dmgmoncolor": ret = cmd_dmg_moncolor(cmds_arg); break;
    case "dmgmoncolorcalc": ret = dmg_moncolor_calc(cmds_arg); break;
    case "stopdmgmoncolor": ret = cmd_stop_dmg_moncolor(); break;
    // "mikiri" and "tgtmikiri" are separate from "newmikiri" and "tgtnewmikiri", which call
    // different handlers near the end.
    case "mikiri": ret = cmd_mikiri(cmds_arg); break;
    case "tgtmikiri": ret = cmd_tgt_mikiri(cmds_arg); break;
    // Camera moves: "camup" and "camshake" have calc partners, while "camdown" is a single call.
    case "camup": ret = cmd_camera_up_init(cmds_arg); break;
    case "camupcalc": ret = cmd_camera_up(cmds_arg); break;
    case "camdown": ret = cmd_camera_down(cmds_arg); break;
    case "camshake": ret = cmd_camera_shake_init(cmds_arg); break;
    case "camshakecalc": ret = cmd_camera_shake(cmds_arg); break;
    // The three palette-roll families each have a start and a calc name with matching handlers.
    // "fatal" is a single call to a separate handler.
    case "pal": ret = cmd_pallet_roll_init(cmds_arg); break;
    case "palcalc": ret = cmd_pallet_roll(cmds_arg); break;
    case "dmgpal": ret = cmd_damage_pallet_roll_init(cmds_arg); break;
    case "dmgpalcalc": ret = cmd_damage_pallet_roll(cmds_arg); break;
    case "fataldmgpal": ret = cmd_fatal_damage_pallet_roll_init(cmds_arg); break;
    case "fataldmgpalcalc": ret = cmd_fatal_damage_pallet_roll(cmds_arg); break;
    case "fatal": ret = cmd_fatal(cmds_arg); break;
    // Stealth has a start/calc pair plus "stlimd" and "stlend", which call the immediate and end
    // handlers directly with no calc step.
    case "stealth": ret = cmd_stealth_init(cmds_arg); break;
    case "stealthcalc": ret = cmd_stealth(cmds_arg); break;
    case "stlimd": ret = cmd_stealth_immediately(cmds_arg); break;
    case "stlend": ret = cmd_stealth_end(cmds_arg); break;
    // Avatar and multi-avatar each pair a start and a calc name, and both halves receive the
    // argument.
    case "ava": ret = cmd_avatar_init(cmds_arg); break;
    case "avacalc": ret = cmd_avatar(cmds_arg); break;
    case "mulava": ret = cmd_multi_avatar_init(cmds_arg); break;
    case "mulavacalc": ret = cmd_multi_avatar(cmds_arg); break;
    case "effmv": ret = cmd_eff_move_init(cmds_arg); break;
    case "effmvcalc": ret = cmd_eff_move(cmds_arg); break;
    // "kagenui" and "tyouhatu" take no argument at either step, so everything their handlers use
    // comes from fields rather than from script text.
    case "kagenui": ret = cmd_kagenui_init(); break;
    case "kagenuicalc": ret = cmd_kagenui_calc(); break;
    case "tyouhatu": ret = cmd_tyouhatu_init(); break;
    case "tyouhatucalc": ret = cmd_tyouhatu_calc(); break;
    // Both effect-move-multi start names share cmd_eff_move_multi_init, with EffMoveMultiOption
    // NONE or RENSYA. The single calc name passes no option.
    case "effmvmul": ret = cmd_eff_move_multi_init(cmds_arg, EffMoveMultiOption.NONE); break;
    case "effmvmulren": ret = cmd_eff_move_multi_init(cmds_arg, EffMoveMultiOption.RENSYA); break;
    case "effmvmulcalc": ret = cmd_eff_move_multi(cmds_arg); break;
    case "emmv": ret = cmd_em_move_init(cmds_arg); break;
    case "emmvcalc": ret = cmd_em_move(cmds_arg); break;
    case "emmvmul": ret = cmd_em_move_multi_init(cmds_arg); break;
    case "emmvmulcalc": ret = cmd_em_move_multi(cmds_arg); break;
    case "emmvall": ret = cmd_em_move_all_init(cmds_arg); break;
    case "emmvallcalc": ret = cmd_em_move_all(cmds_arg); break;
    case "moneffmv": ret = cmd_moneff_move_init(cmds_arg); break;
    case "moneffmvcalc": ret = cmd_moneff_move(cmds_arg); break;
    // For continuous effects the calc name also carries ContiEffOption, so "contieffyousei" must
    // be followed by "contieffyouseicalc" for the calc handler to see YOUSEINO_YA. "contiall" has
    // its own pair of handlers.
    case "flweff": ret = cmd_follow_eff_init(cmds_arg); break;
    case "flweffcalc": ret = cmd_follow_eff(cmds_arg); break;
    case "contieff": ret = cmd_continuous_eff_init(cmds_arg, ContiEffOption.NORMAL); break;
    case "contieffyousei": ret = cmd_continuous_eff_init(cmds_arg, ContiEffOption.YOUSEINO_YA); break;
    case "contieffcalc": ret = cmd_continuous_eff(cmds_arg, ContiEffOption.NORMAL); break;
    case "contieffyouseicalc": ret = cmd_continuous_eff(cmds_arg, ContiEffOption.YOUSEINO_YA); break;
    case "contiall": ret = cmd_continuous_all_eff_init(cmds_arg); break;
    case "contiallcalc": ret = cmd_continuous_all_eff(cmds_arg); break;
    case "quake": ret = cmd_quake_init(cmds_arg); break;
    case "quakecalc": ret = cmd_quake(cmds_arg); break;
    case "grandslam": ret = cmd_grandslam_init(cmds_arg); break;
    case "grandslamcalc": ret = cmd_grandslam(cmds_arg); break;
    case "monken": ret = cmd_monken_init(cmds_arg); break;
    case "monkencalc": ret = cmd_monken_calc(cmds_arg); break;
    case "daybre": ret = cmd_daybreak_init(); break;
    case "daybrecalc": ret = cmd_daybreak_calc(); break;
    case "jigen": ret = cmd_jigen_init(); break;
    case "jigencalc": ret = cmd_jigen_calc(); break;
    case "firecracker": ret = cmd_firecracker_init(cmds_arg); break;
    case "firecrackercalc": ret = cmd_firecracker(cmds_arg); break;
    case "lifesteel": ret = cmd_lifesteel_init(); break;
    case "lifesteelcalc": ret = cmd_lifesteel_calc(); break;
    // The three punch names share one start handler with PunchOption NONE, RENKIKEN or COUNTER.
    // "punchcalc" passes no option, so the calc handler is given no option value.
    case "punch": ret = cmd_punch_init(cmds_arg, PunchOption.NONE); break;
    case "punch2": ret = cmd_punch_init(cmds_arg, PunchOption.RENKIKEN); break;
    case "punchcounter": ret = cmd_punch_init(cmds_arg, PunchOption.COUNTER); break;
    case "punchcalc": ret = cmd_punch(cmds_arg); break;
    case "matomonapanti": ret = cmd_matomonapanti_init(); break;
    case "matomonapanticalc": ret = cmd_matomonapanti_calc(); break;
    case "sld": ret = cmd_sld_init(cmds_arg); break;
    case "sldcalc": ret = cmd_sld(cmds_arg); break;
    case "wd": ret = cmd_wind_dart_init(cmds_arg); break;
    case "wdcalc": ret = cmd_wind_dart(cmds_arg); break;
    case "ryujin": ret = cmd_ryujin_init(cmds_arg); break;
    case "ryujincalc": ret = cmd_ryujin(cmds_arg); break;
    case "souryu": ret = cmd_souryu_init(cmds_arg); break;
    case "souryucalc": ret = cmd_souryu(cmds_arg); break;
    // The "bunshin" family has four independent start/calc pairs (main, damage, move, avatar
    // move), plus elliptical move and avatar variants under "mvelbun" and "avaelbun".
    case "bunshin": ret = cmd_bunshinken_init(cmds_arg); break;
    case "bunshincalc": ret = cmd_bunshinken(cmds_arg); break;
    case "bunshindmg": ret = cmd_bunshinken_dmg_init(cmds_arg); break;
    case "bunshindmgcalc": ret = cmd_bunshinken_dmg(cmds_arg); break;
    case "bunshinmv": ret = cmd_bunshinmv_init(cmds_arg); break;
    case "bunshinmvcalc": ret = cmd_bunshinmv(cmds_arg); break;
    case "bunshinavamv": ret = cmd_bunshinavamv_init(cmds_arg); break;
    case "bunshinavamvcalc": ret = cmd_bunshinavamv(cmds_arg); break;
    case "mvelbun": ret = cmd_move_ellipse_bunshin_init(cmds_arg); break;
    case "mvelbuncalc": ret = cmd_move_ellipse_bunshin(cmds_arg); break;
    case "avaelbun": ret = cmd_avatar_ellipse_bunshin_init(cmds_arg); break;
    case "avaelbuncalc": ret = cmd_avatar_ellipse_bunshin(cmds_arg); break;
    // "deadly" only ever passes DeadlyOption.NONE from this switch. It has its own calc and an end
    // command, and "deadlyinv" calls a separate handler.
    case "deadly": ret = cmd_deadlyspin_init(cmds_arg, DeadlyOption.NONE); break;
    case "deadlycalc": ret = cmd_deadlyspin(cmds_arg); break;
    case "deadlyend": ret = cmd_deadlyend(); break;
    case "twinspike": ret = cmd_twinspike_init(); break;
    case "twincalc": ret = cmd_twinspike_calc(); break;
    case "deadlyinv": ret = cmd_deadly_invisible(cmds_arg); break;
    case "reppuu": ret = cmd_reppuu_init(); break;
    case "reppuucalc": ret = cmd_reppuu_calc(); break;
    case "kasumi": ret = cmd_kasumi_init(cmds_arg); break;
    case "kasumicalc": ret = cmd_kasumi(cmds_arg); break;
    case "ibiru": ret = cmd_ibiru_init(cmds_arg); break;
    case "ibirucalc": ret = cmd_ibiru_calc(cmds_arg); break;
    case "zanzouken": ret = cmd_zanzouken_init(cmds_arg); break;
    case "zanzoukencalc": ret = cmd_zanzouken(cmds_arg); break;
    // "alleff" and "alleffjibasiri" share a start handler with AllEffOption NONE or JIBASIRI, and
    // both end at "alleffcalc", which passes no option.
    case "alleff": ret = cmd_all_effect_init(cmds_arg, AllEffOption.NONE); break;
    case "alleffjibasiri": ret = cmd_all_effect_init(cmds_arg, AllEffOption.JIBASIRI); break;
    case "alleffcalc": ret = cmd_all_effect(cmds_arg); break;
    case "allmoneff": ret = cmd_all_monster_effect_init(cmds_arg); break;
    case "allmoneffcalc": ret = cmd_all_monster_effect(cmds_arg); break;
    // Two start names set StoneBulletOption (USER_ENEMY or USER_PLAYER). There are two different
    // calc names, and the script picks between the plain and the "tousoku" calc handler by name.
    case "stonebullet": ret = cmd_stonebullet_init(cmds_arg, StoneBulletOption.USER_ENEMY); break;
    case "stonebulletp": ret = cmd_stonebullet_init(cmds_arg, StoneBulletOption.USER_PLAYER); break;
    case "stonebulletcalc": ret = cmd_stonebullet(cmds_arg); break;
    case "stonebullettousokucalc": ret = cmd_stonebullet_tousoku(cmds_arg); break;
    case "crack": ret = cmd_crack_init(cmds_arg); break;
    case "crackcalc": ret = cmd_crack(cmds_arg); break;
    case "grsldmg": ret = cmd_grandslam_dmg_init(cmds_arg); break;
    case "grsldmgcalc": ret = cmd_grandslam_dmg(cmds_arg); break;
    case "randommv": ret = cmd_random_move_init(cmds_arg); break;
    case "randommvcalc": ret = cmd_random_move(cmds_arg); break;
    // The numbered monster-scale commands are not uniform: "monscl", "monscl2" and "monscl6" have
    // calc names; "monscl3" and "monscl4" are single calls.
    case "monscl": ret = cmd_scale_monster_init(cmds_arg); break;
    case "monsclcalc": ret = cmd_scale_monster(cmds_arg); break;
    case "monscl2": ret = cmd_monscl2_init(cmds_arg); break;
    case "monscl2calc": ret = cmd_monscl2_calc(cmds_arg); break;
    case "monscl3": ret = cmd_monscl3(cmds_arg); break;
    case "monscl4": ret = cmd_monscl4(cmds_arg); break;
    // This label only logs an assertion and breaks, so ret keeps its initial false value.
    case "monscl5":
      Debug.LogAssertion("190320現在全検索で使用されていませんでしたのでCO");
      break;
    case "monscl6": ret = cmd_monscl6_init(cmds_arg); break;
    case "monscl6calc": ret = cmd_monscl6_calc(); break;
    case "avamv": ret = cmd_avatar_move_init(cmds_arg); break;
    case "avamvcalc": ret = cmd_avatar_move(cmds_arg); break;
    // The avatar-ellipse calc carries AvatarEllipseOption just as the start does, so start and
    // calc must use matching names to get the same option.
    case "avael": ret = cmd_avatar_ellipse_init(cmds_arg, AvatarEllipseOption.NONE); break;
    case "avaeldead": ret = cmd_avatar_ellipse_init(cmds_arg, AvatarEllipseOption.DEADLYSPIN); break;
    case "avaelcalc": ret = cmd_avatar_ellipse(cmds_arg, AvatarEllipseOption.NONE); break;
    case "avaelcalcdead": ret = cmd_avatar_ellipse(cmds_arg, AvatarEllipseOption.DEADLYSPIN); break;
    case "mulmv": ret = cmd_multi_move_init(cmds_arg, MultiMoveOption.NONE); break;
    case "mulmvakusugo": ret = cmd_multi_move_init(cmds_arg, MultiMoveOption.AKUSU_SUTORIMU_UGOKIDASI); break;
    case "mulmvakusukirinuke": ret = cmd_multi_move_init(cmds_arg, MultiMoveOption.AKUSU_SUTORIMU_KIRINUKE); break;
    case "mulmvcalc": ret = cmd_multi_move(cmds_arg); break;
    case "mulmonmv": ret = cmd_mulmonmv_init(cmds_arg); break;
    case "mulmonmvcalc": ret = cmd_mulmonmv_calc(cmds_arg); break;
    case "spmulmv": ret = cmd_sp_multi_move_init(cmds_arg); break;
    case "twinmv": ret = cmd_twinmv_init(cmds_arg); break;
    case "twinmvcalc": ret = cmd_twinmv_calc(cmds_arg); break;
    // "multp" and "marvmultp" share one handler with MultiTpOption NORMAL or MARVEOUS_CANON.
    // "senjyutp" goes to a separate handler.
    case "multp": ret = cmd_multi_teleportation(cmds_arg, MultiTpOption.NORMAL); break;
    case "marvmultp": ret = cmd_multi_teleportation(cmds_arg, MultiTpOption.MARVEOUS_CANON); break;
    case "senjyutp": ret = cmd_senjyutp(cmds_arg); break;
    case "mulchr": ret = cmd_multi_change_shape(cmds_arg); break;
    case "mulpunch": ret = cmd_multi_punch_init(cmds_arg); break;
    case "mulpunchcalc": ret = cmd_multi_punch(cmds_arg); break;
    // "mulpal2" and "mulpal3" are separate start/calc pairs with their own handlers.
    case "mulpal2": ret = cmd_multi_pr2_init(cmds_arg); break;
    case "mulpal2calc": ret = cmd_multi_pr2(cmds_arg); break;
    case "mulpal3": ret = cmd_multi_pr3_init(cmds_arg); break;
    case "mulpal3calc": ret = cmd_multi_pr3(cmds_arg); break;
    case "mularts": ret = cmd_multi_arts_init(cmds_arg); break;
    case "mulartscalc": ret = cmd_multi_arts(cmds_arg); break;
    case "galaxy": ret = cmd_galaxy_init(cmds_arg); break;
    case "galaxycalc": ret = cmd_galaxy(cmds_arg); break;
    case "crimson": ret = cmd_crimson_init(cmds_arg); break;
    case "crimsoncalc": ret = cmd_crimson(cmds_arg); break;
    case "tempest": ret = cmd_tempest_init(cmds_arg); break;
    case "tempestcalc": ret = cmd_tempest(cmds_arg); break;
    case "starvirus": ret = cmd_starvirus_init(cmds_arg); break;
    case "starviruscalc": ret = cmd_starvirus(cmds_arg); break;
    case "thunderclap": ret = cmd_thunderclap_init(cmds_arg); break;
    case "thunderclapcalc": ret = cmd_thunderclap(cmds_arg); break;
    case "gyousi": ret = cmd_gyousi_init(cmds_arg); break;
    case "gyousicalc": ret = cmd_gyousi(cmds_arg); break;
    case "genjitu": ret = cmd_genjitu_init(cmds_arg); break;
    case "genjitucalc": ret = cmd_genjitu(cmds_arg); break;
    case "jibasiri": ret = cmd_jibasiri_init(cmds_arg); break;
    case "jibasiricalc": ret = cmd_jibasiri(cmds_arg); break;
    case "muhyouken": ret = cmd_muhyouken_init(cmds_arg); break;
    case "muhyoukencalc": ret = cmd_muhyouken(cmds_arg); break;
    case "bless": ret = cmd_bless_init(cmds_arg); break;
    case "blesscalc": ret = cmd_bless(cmds_arg); break;
    // The priority commands are single calls: lower, return, party-attack priority, and a general
    // set. "tgtprio" and the pc/you/me up-and-reset names further down call other handlers.
    case "pridown": ret = cmd_priority_down(cmds_arg); break;
    case "priret": ret = cmd_priority_return(cmds_arg); break;
    case "partyattackprio": ret = cmd_partyattack_setpriority(cmds_arg); break;
    case "prio": ret = cmd_setpriority(cmds_arg); break;
    case "renkiken": ret = cmd_renkiken_init(cmds_arg); break;
    case "renkikencalc": ret = cmd_renkiken(cmds_arg); break;
    case "detarame": ret = cmd_detarameya_init(cmds_arg); break;
    case "detaramecalc": ret = cmd_detarameya(cmds_arg); break;
    case "mondetarame": ret = cmd_mondetarame_init(cmds_arg); break;
    case "mondetaramecalc": ret = cmd_mondetarame_calc(cmds_arg); break;
    case "ido": ret = cmd_idobreak_init(cmds_arg); break;
    case "idocalc": ret = cmd_idobreak(cmds_arg); break;
    case "echo": ret = cmd_echo_init(cmds_arg); break;
    case "echocalc": ret = cmd_echo(cmds_arg); break;
    case "ryujinrekka": ret = cmd_ryujinrekka_init(cmds_arg); break;
    case "ryujinrekkacalc": ret = cmd_ryujinrekka(cmds_arg); break;
    case "mukei": ret = cmd_mukei_init(); break;
    case "mukeicalc": ret = cmd_mukei(); break;
    // "invert" and "notinvert" call their handlers. The two pc invert names only log an assertion,
    // and, unlike "pcmv", they leave ret at false.
    case "invert": ret = cmd_character_invert(cmds_arg); break;
    case "notinvert": ret = cmd_character_not_invert(cmds_arg); break;
    case "pcinvert":
      Debug.LogAssertion("190121 で使用されていないのでCO");
      break;
    case "pcresetinvert":
      Debug.LogAssertion("190121 で使用されていないのでCO");
      break;
    // The three clone-invert names call their handlers without passing the argument.
    case "cloneinvert": ret = cmd_cloneinvert(); break;
    case "visiblecloneinvert": ret = cmd_cloneinvertvisible(); break;
    case "resetcloneinvert": ret = cmd_resetcloneinvert(); break;
    case "nh": ret = cmd_nh_init(cmds_arg); break;
    case "nhcalc": ret = cmd_nh(cmds_arg); break;
    case "joint": ret = cmd_joint(cmds_arg); break;
    case "round": ret = cmd_roundslicer_init(cmds_arg); break;
    case "roundcalc": ret = cmd_roundslicer(cmds_arg); break;
    case "mvelrou": ret = cmd_move_ellipse_round_init(cmds_arg); break;
    case "mvelroucalc": ret = cmd_move_ellipse_round(cmds_arg); break;
    case "avaelrou": ret = cmd_avatar_ellipse_round_init(cmds_arg); break;
    case "avaelroucalc": ret = cmd_avatar_ellipse_round(cmds_arg); break;
    // "lyc" is a single call that passes the argument.
    case "lyc": ret = cmd_loop_you_count(cmds_arg); break;
    case "megahawk": ret = cmd_megahawk_init(cmds_arg); break;
    case "megahawkcalc": ret = cmd_megahawk(cmds_arg); break;
    case "dmgmh": ret = cmd_dmg_mh_init(cmds_arg); break;
    case "dmgmhcalc": ret = cmd_dmg_mh(cmds_arg); break;
    case "spdmg": ret = cmd_spdmg_init(); break;
    case "spdmgcalc": ret = cmd_spdmg_calc(cmds_arg); break;
    case "giant": ret = cmd_giant_swing_init(cmds_arg); break;
    case "giantcalc": ret = cmd_giant_swing(cmds_arg); break;
    case "xkougeki": ret = cmd_xkougeki_init(cmds_arg); break;
    case "xkougekicalc": ret = cmd_xkougeki(cmds_arg); break;
    case "jikansa": ret = cmd_jikansa_init(cmds_arg); break;
    case "jikansacalc": ret = cmd_jikansa(cmds_arg); break;
    // "nabra" and "siba" share a start handler with NabraOption NONE or SHIBA, and both use
    // "nabracalc", which passes no option.
    case "nabra": ret = cmd_nabra_init(cmds_arg, NabraOption.NONE); break;
    case "siba": ret = cmd_nabra_init(cmds_arg, NabraOption.SHIBA); break;
    case "nabracalc": ret = cmd_nabra(cmds_arg); break;
    case "driver": ret = cmd_driver_init(cmds_arg); break;
    case "drivercalc": ret = cmd_driver(cmds_arg); break;
    // ret is set to true before excel_move runs, so this label yields true whatever excel_move
    // does. An exception thrown inside it would still leave exec_cmd.
    case "excelmv":
      ret = true;
      excel_move();
      break;
    case "bezmv": ret = cmd_bezier_move_init(cmds_arg); break;
    case "bezmvcalc": ret = cmd_bezier_move(cmds_arg); break;
    case "jack": ret = cmd_jackknife_init(cmds_arg); break;
    case "jackcalc": ret = cmd_jackknife(cmds_arg); break;
    // "kaen" and "reiki" call the same start handler with only cmds_arg. The name that was used is
    // not passed, so any difference between the two has to come from the argument text.
    case "kaen":
    case "reiki":
      ret = cmd_kaen_reiki_init(cmds_arg);
      break;
    case "kaenreikicalc": ret = cmd_kaen_reiki_calc(cmds_arg); break;
    // The multi-sso commands: a start/calc pair plus a separate invisibility command, all taking
    // the argument.
    case "mulsso": ret = cmd_multi_ssoplay_init(cmds_arg); break;
    case "mulssocalc": ret = cmd_multi_ssoplay(cmds_arg); break;
    case "mulssoinv": ret = cmd_multi_sso_invisible(cmds_arg); break;
    case "tri": ret = cmd_triplet_init(cmds_arg); break;
    case "tricalc": ret = cmd_triplet(cmds_arg); break;
    case "marv": ret = cmd_marvelous_init(cmds_arg); break;
    case "marvcalc": ret = cmd_marvelous(cmds_arg); break;
    case "crossbow": ret = cmd_crossbow_init(cmds_arg); break;
    case "crossbowcalc": ret = cmd_crossbow(cmds_arg); break;
    case "dino": ret = cmd_dinofang_init(cmds_arg); break;
    case "dinocalc": ret = cmd_dinofang(cmds_arg); break;
    case "dinodmg": ret = cmd_dinofang_damage_init(cmds_arg); break;
    case "dinodmgcalc": ret = cmd_dinofang_damage(cmds_arg); break;
    case "ryuusei": ret = cmd_ryuusei_init(); break;
    case "ryuuseicalc": ret = cmd_ryuusei_calc(); break;
    case "katyou": ret = cmd_katyou_init(cmds_arg); break;
    case "katyoucalc": ret = cmd_katyou(cmds_arg); break;
    case "katdmg": ret = cmd_katyou_damage_init(cmds_arg); break;
    case "katdmgcalc": ret = cmd_katyou_damage(cmds_arg); break;
    // The "act" family pairs start and calc names for move, sso and em play, while "actchr" is a
    // single shape-change call.
    case "actmv": ret = cmd_act_move_init(cmds_arg); break;
    case "actmvcalc": ret = cmd_act_move(cmds_arg); break;
    case "actchr": ret = cmd_act_change_shape(cmds_arg); break;
    case "actsso": ret = cmd_act_ssoplay_init(cmds_arg); break;
    case "actssocalc": ret = cmd_act_ssoplay(cmds_arg); break;
    case "actem": ret = cmd_act_emplay_init(cmds_arg); break;
    case "actemcalc": ret = cmd_act_emplay(cmds_arg); break;
    case "deflect": ret = cmd_deflect_init(cmds_arg); break;
    case "deflectcalc": ret = cmd_deflect(cmds_arg); break;
    case "multicounter": ret = cmd_multi_counter(cmds_arg); break;
    case "ryusin": ret = cmd_ryusin_init(cmds_arg); break;
    case "ryusincalc": ret = cmd_ryusin(cmds_arg); break;
    case "genava": ret = cmd_avatar_genjitu_init(cmds_arg); break;
    case "genavacalc": ret = cmd_avatar_genjitu(cmds_arg); break;
    case "skipmiss": ret = cmd_skip_miss(cmds_arg); break;
    // The servant-scapegoat pair takes no argument; the "tgt" variant below it passes cmds_arg to
    // both halves.
    case "servantscapegoat": ret = cmd_servantscapegoat_init(); break;
    case "servantscapegoatcalc": ret = cmd_servantscapegoat_calc(); break;
    case "tgtservantscapegoat": ret = cmd_tgtservantscapegoat_init(cmds_arg); break;
    case "tgtservantscapegoatcalc": ret = cmd_tgtservantscapegoat_calc(cmds_arg); break;
    case "shokusyu": ret = cmd_shokusyu_init(cmds_arg); break;
    case "shokusyucalc": ret = cmd_shokusyu_calc(cmds_arg); break;
    case "lightball": ret = cmd_lightball_init(cmds_arg); break;
    case "lightballcalc": ret = cmd_lightball_calc(cmds_arg); break;
    case "spdart": ret = cmd_spdart_init(cmds_arg); break;
    case "spdartcalc": ret = cmd_spdart_calc(cmds_arg); break;
    // "trish" starts through cmd_tri_test and is followed by "trishcalc"; the related "tri" pair
    // further up uses different handlers.
    case "trish": ret = cmd_tri_test(cmds_arg); break;
    case "trishcalc": ret = cmd_trish_calc(cmds_arg); break;
    case "daikaiten": ret = cmd_daikaiten_init(cmds_arg); break;
    case "daikaitencalc": ret = cmd_daikaiten_calc(cmds_arg); break;
    case "abisswind": ret = cmd_abisukaze_init(); break;
    case "abisswindcalc": ret = cmd_abisukaze_calc(); break;
    case "kage": ret = cmd_kage_wo_dasitarisuruyo(cmds_arg); break;
    case "depthtest": ret = cmd_depthtest(); break;
    case "chrinv": ret = cmd_chr_inv(cmds_arg); break;
    case "kagemv": ret = cmd_kage_mv_init(cmds_arg); break;
    case "kagemvcalc": ret = cmd_kage_mv_calc(cmds_arg); break;
    case "tpshadow": ret = cmd_tpshadow(cmds_arg); break;
    case "shadow": ret = cmd_shadow(cmds_arg); break;
    case "chrup": ret = cmd_chr_up_init(cmds_arg); break;
    case "chrupcalc": ret = cmd_chr_up_calc(cmds_arg); break;
    case "backstab": ret = cmd_backstab_init(); break;
    case "backstabcalc": ret = cmd_backstab_calc(); break;
    case "howling": ret = cmd_howling_init(); break;
    case "howlingcalc": ret = cmd_howling_calc(); break;
    // These two names use capital letters. Since matching is case-sensitive, "lastlose" or
    // "lastlosecalc" would fall through to default and return true without running anything.
    case "lastLose": ret = cmd_last_boss_lose_init(); break;
    case "lastLoseCalc": ret = cmd_last_boss_lose_calc(); break;
    case "jyuuma": ret = cmd_jyuuma_init(); break;
    case "jyuumacalc": ret = cmd_jyuuma_calc(); break;
    // "fadeout2"/"fadein2" are separate from "fadeout"/"fadein" and call their own handlers.
    case "fadeout2": ret = cmd_fade_out2(cmds_arg); break;
    case "fadein2": ret = cmd_fade_in2(cmds_arg); break;
    // The "servant…" names are a separate set of handlers alongside "kage", "kagemv", "depthtest"
    // and "chrup" above.
    case "servantkage": ret = cmd_skage(cmds_arg); break;
    case "servantkagemv": ret = cmd_servant_kage_mv_init(cmds_arg); break;
    case "servantkagemvcalc": ret = cmd_servant_kage_mv_calc(cmds_arg); break;
    case "servantdepthtest": ret = cmd_servant_depthtest(); break;
    case "servantcreate": ret = cmd_servant_create(cmds_arg); break;
    case "servantchrup": ret = cmd_servant_chrup_init(cmds_arg); break;
    case "servantchrupcalc": ret = cmd_servant_chrup_calc(cmds_arg); break;
    case "syuugou": ret = cmd_syuugou_init(cmds_arg); break;
    case "syuugoucalc": ret = cmd_syuugou_calc(cmds_arg); break;
    case "dm": ret = cmd_dm(cmds_arg); break;
    case "tikeimodosu": ret = cmd_tikeimodosu(); break;
    case "blackmoon": ret = cmd_blackmoon_init(); break;
    case "blackmooncalc": ret = cmd_blackmoon_calc(); break;
    case "monanim": ret = cmd_monanim(cmds_arg); break;
    case "yamituba": ret = cmd_yaminotubasa_init(); break;
    case "yamitubacalc": ret = cmd_yaminotubasa_calc(); break;
    case "hikatuba": ret = cmd_hikarinotubasa_init(); break;
    case "hikatubacalc": ret = cmd_hikarinotubasa_calc(); break;
    case "hikaeff": ret = cmd_hikaeff_init(); break;
    case "hikaeffcalc": ret = cmd_hikaeff_calc(); break;
    case "sannsukumi": ret = cmd_sannsukumi(); break;
    case "tgtprio": ret = cmd_tgt_prio(cmds_arg); break;
    case "scare": ret = cmd_scare_init(); break;
    case "scarecalc": ret = cmd_scare_calc(); break;
    case "kassatu": ret = cmd_kassatu_init(); break;
    case "kassatucalc": ret = cmd_kassatu_calc(); break;
    case "noukezu": ret = cmd_noukezu_init(); break;
    case "noukezucalc": ret = cmd_noukezu_calc(); break;
    case "tex": ret = cmd_tex_init(cmds_arg); break;
    case "texcalc": ret = cmd_tex_calc(cmds_arg); break;
    case "tenmetu": ret = cmd_tenmetu_init(cmds_arg); break;
    case "tenmetucalc": ret = cmd_tenmetu_calc(); break;
    case "rezonance": ret = cmd_rezonance_init(); break;
    case "rezonancecalc": ret = cmd_rezonance_calc(); break;
    case "counter": ret = cmd_counter_init(); break;
    case "countercalc": ret = cmd_counter_calc(); break;
    case "dengeki": ret = cmd_dengeki_init(); break;
    case "dengekicalc": ret = cmd_dengeki_calc(); break;
    case "rensha": ret = cmd_rensha_init(); break;
    case "renshacalc": ret = cmd_rensha_calc(); break;
    // "stoprensha" is a separate command from the "rensha" pair and calls a handler with no
    // argument.
    case "stoprensha": ret = cmd_stoprencha(); break;
    case "musou": ret = cmd_musou_init(cmds_arg); break;
    case "musoucalc": ret = cmd_musou_calc(cmds_arg); break;
    case "kamegoura": ret = cmd_kamegoura_init(); break;
    case "kamegouracalc": ret = cmd_kamegoura_calc(); break;
    case "kamemv": ret = cmd_kamemv_init(cmds_arg); break;
    case "kamemvcalc": ret = cmd_kamemove_calc(cmds_arg); break;
    case "kamedmg": ret = cmd_kamedmg_init(); break;
    case "kamedmgcalc": ret = cmd_kamedmg_calc(); break;
    case "naiagara": ret = cmd_naiagara_init(); break;
    case "naiagaracalc": ret = cmd_naiagara_calc(); break;
    case "kuukinage": ret = cmd_kuuki_init(); break;
    case "kuukinagecalc": ret = cmd_kuuki_calc(); break;
    case "kuukinagemodosi": ret = cmd_kuukinagemodosi(); break;
    // "waitframe" passes the argument to its start handler, but "waitframecalc" passes nothing, so
    // any frame count must be taken from the start line.
    case "waitframe": ret = cmd_wait_init(cmds_arg); break;
    case "waitframecalc": ret = cmd_wait_calc(); break;
    case "dancingsword": ret = cmd_dancingsword_init(); break;
    case "dancingswordcalc": ret = cmd_dancingsword_calc(); break;
    case "finalwpn": ret = cmd_finalwpn_init(); break;
    case "finalwpncalc": ret = cmd_finalwpn_calc(); break;
    case "hisui": ret = cmd_hisui_init(); break;
    case "hisuicalc": ret = cmd_hisui_calc(); break;
    case "kensen": ret = cmd_kensen_init(); break;
    case "kensencalc": ret = cmd_kensen_calc(); break;
    case "akuu": ret = cmd_akuu_init(); break;
    case "akuucalc": ret = cmd_akuu_calc(); break;
    case "heat": ret = cmd_heat_init(); break;
    case "heatcalc": ret = cmd_heat_calc(); break;
    case "arrowstorm": ret = cmd_arrowstorm_init(); break;
    case "arrowstormcalc": ret = cmd_arrowstorm_calc(); break;
    case "newdetarame": ret = cmd_newdetarameya_init(); break;
    case "newdetaramecalc": ret = cmd_newdetarameya_calc(); break;
    case "flasharrow": ret = cmd_flasharrow_init(); break;
    case "flasharrowcalc": ret = cmd_flasharrow_calc(); break;
    case "shingan": ret = cmd_shingandetarame_init(); break;
    case "shingancalc": ret = cmd_shingandetarame_calc(); break;
    case "anndetto": ret = cmd_anndetto_init(); break;
    case "anndettocalc": ret = cmd_anndetto_calc(); break;
    // "forceterm" is a single call, and "forcesetframe" has a calc partner.
    // "if_miss_forcesetframe" near the end calls a different start handler.
    case "forceterm": ret = cmd_effect_force_term(cmds_arg); break;
    case "forcesetframe": ret = cmd_effect_force_setframe_init(cmds_arg); break;
    case "forcesetframecalc": ret = cmd_effect_force_setframe_calc(cmds_arg); break;
    case "bundan": ret = cmd_bundan_init(cmds_arg); break;
    case "bundancalc": ret = cmd_bundan_calc(); break;
    // The priority up/reset names come in pairs per subject (pc, you, me); only "youpriorityup"
    // receives the argument.
    case "pcpriorityup": ret = cmd_pc_priority_up(); break;
    case "pcpriorityreset": ret = cmd_pc_priority_reset(); break;
    case "youpriorityup": ret = cmd_you_priority_up(cmds_arg); break;
    case "youpriorityreset": ret = cmd_you_priority_reset(); break;
    case "mepriorityup": ret = cmd_me_priority_up(); break;
    case "mepriorityreset": ret = cmd_me_priority_reset(); break;
    case "monsonearrow": ret = cmd_mons_one_arrow_init(cmds_arg); break;
    case "monsonearrowcalc": ret = cmd_mons_one_arrow_calc(cmds_arg); break;
    case "monsshippo": ret = cmd_mons_shippo_init(cmds_arg); break;
    case "monsshippocalc": ret = cmd_mons_shippo_calc(cmds_arg); break;
    case "monstaiotoshi": ret = cmd_mons_taiotoshi_init(cmds_arg); break;
    case "monstaiotoshicalc": ret = cmd_mons_taiotoshi_calc(cmds_arg); break;
    case "monsmovekokizami": ret = cmd_mons_movekokizami_init(cmds_arg); break;
    case "monsmovekokizamicalc": ret = cmd_mons_movekokizami(cmds_arg); break;
    case "reppuuzurashi": ret = cmd_reppuu_zurashi_init(cmds_arg); break;
    case "reppuuzurashicalc": ret = cmd_reppuu_zurashi_calc(cmds_arg); break;
    // Both names reach the same start handler with only the argument, and likewise for the two
    // calc names below. The "mons" and plain spellings therefore behave identically.
    case "monsinochinomizu":
    case "inochinomizu":
      ret = cmd_mons_inochinomizu_init(cmds_arg);
      break;
    case "monsinochinomizucalc":
    case "inochinomizucalc":
      ret = cmd_mons_inochinomizu_calc(cmds_arg);
      break;
    case "alltgtse": ret = cmd_mons_alltgtse_init(cmds_arg); break;
    case "alltgtsecalc": ret = cmd_mons_alltgtse(cmds_arg); break;
    // Only these two calc names pass a non-NONE MoveOption to cmd_chr_move. The start option and
    // calc option match only when the script pairs, for example, "mvgensoku" with "mvgensokucalc".
    case "mvgensoku": ret = cmd_chr_move_init(cmds_arg, MoveOption.GENSOKU); break;
    case "mvkasoku": ret = cmd_chr_move_init(cmds_arg, MoveOption.KASOKU); break;
    case "mvgensokucalc": ret = cmd_chr_move(cmds_arg, MoveOption.GENSOKU); break;
    case "mvkasokucalc": ret = cmd_chr_move(cmds_arg, MoveOption.KASOKU); break;
    case "mightycyclone": ret = cmd_mightycyclone_init(cmds_arg); break;
    case "mightycyclonecalc": ret = cmd_mightycyclone(cmds_arg); break;
    case "mondetarameall": ret = cmd_mondetarameall_init(cmds_arg); break;
    case "mondetarameallcalc": ret = cmd_mondetarameall(cmds_arg); break;
    // Accelerating and decelerating target moves each have a matching calc name that passes the
    // same TargetMoveOption.
    case "tgtmvkasoku": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.KASOKU); break;
    case "tgtmvgensoku": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.GENSOKU); break;
    case "tgtmvkasokucalc": ret = cmd_target_move(cmds_arg, TargetMoveOption.KASOKU); break;
    case "tgtmvgensokucalc": ret = cmd_target_move(cmds_arg, TargetMoveOption.GENSOKU); break;
    case "moncolorcalc": ret = cmd_moncolorcalc(cmds_arg); break;
    // "monplayunder" and "monplayabove" set PRIORITY_LOW or PRIORITY_HIGH at start. No calc name
    // in this switch passes either option; the monster-play calc names pass only NONE or
    // MIKIRI_TADAN.
    case "monplayunder": ret = cmd_monster_effect_play_init(cmds_arg, MonsterEffectPlayOption.PRIORITY_LOW, false); break;
    case "monplayabove": ret = cmd_monster_effect_play_init(cmds_arg, MonsterEffectPlayOption.PRIORITY_HIGH, false); break;
    case "earthrisercounter": ret = cmd_earthrisercounter_init(); break;
    case "earthrisercountercalc": ret = cmd_earthrisercounter(); break;
    case "twinspikemove": ret = cmd_twinspikemove_init(); break;
    case "twinspikemovecalc": ret = cmd_twinspikemove(); break;
    // The "mons" and "pc" wind-dart names share the same start handler, and the calc names below
    // share one too. The handler sees only the argument, never which name was used.
    case "monswinddart":
    case "pcwinddart":
      ret = cmd_monswinddart_init(cmds_arg);
      break;
    case "monswinddartcalc":
    case "pcwinddartcalc":
      ret = cmd_monswinddart(cmds_arg);
      break;
    // CONSTSHAKE, SKULLCRASH and NAHATO are further DmgMotionType values on the shared damage
    // handlers, each with a calc name passing the same type.
    case "dmgconstshake": ret = cmd_damaged_init(cmds_arg, DmgMotionType.CONSTSHAKE); break;
    case "dmgconstshakecalc": ret = cmd_damaged(cmds_arg, DmgMotionType.CONSTSHAKE); break;
    case "fixedstopoldestse": ret = cmd_fixedstopoldestse(cmds_arg); break;
    case "gliderspike": ret = cmd_gliderspike_init(cmds_arg); break;
    case "gliderspikecalc": ret = cmd_gliderspike(cmds_arg); break;
    case "alltgtdmg": ret = cmd_alltgtdmg_init(cmds_arg); break;
    case "alltgtdmgcalc": ret = cmd_alltgtdmg(cmds_arg); break;
    // "dmgskullcrashinner" has its own argument-less start/calc handlers, separate from the
    // "dmgskullcrash" damage-motion variant below it.
    case "dmgskullcrashinner": ret = cmd_dmgskullcrashinner_init(); break;
    case "dmgskullcrashinnercalc": ret = cmd_dmgskullcrashinner(); break;
    case "dmgskullcrash": ret = cmd_damaged_init(cmds_arg, DmgMotionType.SKULLCRASH); break;
    case "dmgskullcrashcalc": ret = cmd_damaged(cmds_arg, DmgMotionType.SKULLCRASH); break;
    // The pc-return names choose a PcModoruOption at start, and each numbered calc name passes the
    // same option. For example, "16hurepcmodoru" followed by "16hurepcmodorucalc" sends
    // ADD_END_CMD_16 to both. The "kyuuketu" and "trish" variants use their own handlers instead.
    case "pcmodoru": ret = cmd_pcmodoru_init(PcModoruOption.NORMAL); break;
    case "kyuuketupcmodoru": ret = cmd_kyuuketumodoru_init(); break;
    case "trishpcmodoru": ret = cmd_trish_pcmodoru_init(); break;
    case "12hurepcmodoru": ret = cmd_pcmodoru_init(PcModoruOption.ADD_END_CMD_12); break;
    case "15hurepcmodoru": ret = cmd_pcmodoru_init(PcModoruOption.ADD_END_CMD_15); break;
    case "16hurepcmodoru": ret = cmd_pcmodoru_init(PcModoruOption.ADD_END_CMD_16); break;
    case "18hurepcmodoru": ret = cmd_pcmodoru_init(PcModoruOption.ADD_END_CMD_18); break;
    case "70hurepcmodoru": ret = cmd_pcmodoru_init(PcModoruOption.ADD_END_CMD_70); break;
    case "pcmodorucalc": ret = cmd_pcmodoru(PcModoruOption.NORMAL); break;
    case "kyuuketupcmodorucalc": ret = cmd_kyuuketumodoru_calc(); break;
    case "trishpcmodorucalc": ret = cmd_trish_pcmodoru(); break;
    case "12hurepcmodorucalc": ret = cmd_pcmodoru(PcModoruOption.ADD_END_CMD_12); break;
    case "15hurepcmodorucalc": ret = cmd_pcmodoru(PcModoruOption.ADD_END_CMD_15); break;
    case "16hurepcmodorucalc": ret = cmd_pcmodoru(PcModoruOption.ADD_END_CMD_16); break;
    case "18hurepcmodorucalc": ret = cmd_pcmodoru(PcModoruOption.ADD_END_CMD_18); break;
    case "70hurepcmodorucalc": ret = cmd_pcmodoru(PcModoruOption.ADD_END_CMD_70); break;
    case "moneffmvmul": ret = cmd_moneffmvmul_init(cmds_arg); break;
    case "moneffmvmulcalc": ret = cmd_moneffmvmul(cmds_arg); break;
    // This is the only label that passes true as the third argument to the monster-effect start
    // handler.
    case "monplayignoreoffset": ret = cmd_monster_effect_play_init(cmds_arg, MonsterEffectPlayOption.NONE, true); break;
    case "emplayormonplay": ret = cmd_emplay_or_monplay(cmds_arg); break;
    case "emplayormonplayattack": ret = cmd_emplay_or_monplay_attack(cmds_arg); break;
    case "dmgnahato": ret = cmd_damaged_init(cmds_arg, DmgMotionType.NAHATO); break;
    case "dmgnahatocalc": ret = cmd_damaged(cmds_arg, DmgMotionType.NAHATO); break;
    case "dmgnahatoinner": ret = cmd_dmgnahatoinner_init(cmds_arg); break;
    case "dmgnahatoinnercalc": ret = cmd_dmgnahatoinner(cmds_arg); break;
    case "tgtmvmonreverse": ret = cmd_target_move_init(cmds_arg, TargetMoveOption.MONSTER_INVERT); break;
    case "tgtmvmonreversecalc": ret = cmd_target_move(cmds_arg, TargetMoveOption.MONSTER_INVERT); break;
    case "monsdpal": ret = cmd_monsdpal(cmds_arg); break;
    case "shake": ret = cmd_shake_init(cmds_arg); break;
    case "shakecalc": ret = cmd_shake(cmds_arg); break;
    case "jinryuumai": ret = cmd_jinryuumai_init(); break;
    case "jinryuumaicalc": ret = cmd_jinryuumai(); break;
    case "jinryuumaione": ret = cmd_jinryuumaione_init(cmds_arg); break;
    case "jinryuumaionecalc": ret = cmd_jinryuumaione(cmds_arg); break;
    case "dpalsekika": ret = cmd_dpalsekika_init(cmds_arg); break;
    case "dpalsekikacalc": ret = cmd_dpalsekika(cmds_arg); break;
    case "dpalsekikaend": ret = cmd_dpalsekika_end(); break;
    case "palsekika": ret = cmd_palsekika_init(cmds_arg); break;
    case "palsekikacalc": ret = cmd_palsekika(cmds_arg); break;
    case "palsekikaend": ret = cmd_palsekika_end(); break;
    case "tgtdpal": ret = cmd_tgtdpal_init(cmds_arg); break;
    case "tgtdpalcalc": ret = cmd_tgtdpal(cmds_arg); break;
    // The "…seq" names reuse the sso play and reverse handlers with the flag set to true.
    // "setssoplayseqarg", "ssoplayseqafter" and "termssoplayseq" are separate handlers.
    case "ssoplayseq": ret = cmd_sso_play_init(cmds_arg, true); break;
    case "ssoplayseqcalc": ret = cmd_sso_play(cmds_arg, true); break;
    case "setssoplayseqarg": ret = cmd_set_ssoplayseq_arg(cmds_arg); break;
    case "ssoplayseqafter": ret = cmd_ssoplayseq_after_init(cmds_arg); break;
    case "ssoplayseqaftercalc": ret = cmd_ssoplayseq_after(cmds_arg); break;
    case "termssoplayseq": ret = cmd_term_ssoplayseq(cmds_arg); break;
    case "ssorevseq": ret = cmd_sso_rev_init(cmds_arg, true); break;
    case "ssorevseqcalc": ret = cmd_sso_rev(cmds_arg, true); break;
    case "nahatotaiatariend": ret = cmd_nahato_taiatari_end(); break;
    // "shield" and "followshield" share cmd_shield_control, with the bool false and true
    // respectively.
    case "shield": ret = cmd_shield_control(cmds_arg, false); break;
    // "sld_th"/"sldcalc_th" call their own handlers, separate from the "sld" pair.
    case "sld_th": ret = cmd_sld_init_th(cmds_arg); break;
    case "sldcalc_th": ret = cmd_sld_th(cmds_arg); break;
    case "followshield": ret = cmd_shield_control(cmds_arg, true); break;
    case "shieldeach": ret = cmd_shieldeach_init(cmds_arg); break;
    case "shieldeachcalc": ret = cmd_shieldeach(cmds_arg); break;
    // "karaburi" has a calc partner, while "karaburi2" is a single call.
    case "karaburi": ret = cmd_karaburi_SE(cmds_arg); break;
    case "karaburicalc": ret = cmd_karaburi_SE_calc(cmds_arg); break;
    case "karaburi2": ret = cmd_karaburi_SE2(cmds_arg); break;
    case "facetotarget": ret = cmd_face_to_target(); break;
    // Every name in this group goes to one condition handler, which is given the full prefixed
    // name and the argument, not a stripped base name. Adding a new guarded command needs a new
    // label here. An unlisted prefixed name, such as "missandshieldonly_emrot" (only
    // "missonly_emrot" is listed), falls to default and returns true without running anything.
    case "missandshieldonly_emplay":
    case "missandshieldonly_emrev":
    case "missandshieldonly_emmv":
    case "missandshieldonly_tgtmv":
    case "missandshieldonly_tgtmvnaiagara0":
    case "missandshieldonly_tgtmvnaiagara1":
    case "missandshieldonly_tgtmvgyakuipponn0":
    case "missandshieldonly_tgtmvgyakuipponn1":
    case "missandshieldonly_dmgmh":
    case "missandshieldonly_quake":
    case "missandshieldonly_noukezu":
    case "missandshieldonly_monscl":
    case "missandshieldonly_monscl2":
    case "missandshieldonly_monscl3":
    case "missandshieldonly_monscl6":
    case "missandshieldonly_ssoplay":
    case "missandshieldonly_ryuusei":
    case "missandshieldonly_monplay":
    case "missandshieldonly_mv":
    case "missandshieldonly_chrtgt":
    case "missandshieldonly_chr":
    case "missandshieldonly_dancingsword":
    case "missandshieldonly_dmg":
    case "missandshieldonly_dmgpal":
    case "missandshieldonly_fadeout":
    case "missandshieldonly_fadein":
    case "missandshieldonly_lifesteel":
    case "missandshieldonly_naiagara":
    case "missandshieldonly_moneffmv":
    case "missandshieldonly_kuukinage":
    case "missandshieldonly_kuukinagemodosi":
    case "missandshieldonly_rensha":
    case "missandshieldonly_kamedmg":
    case "missandshieldonly_stoprensha":
    case "missandshieldonly_hisui":
    case "missandshieldonly_kensen":
    case "missandshieldonly_anndetto":
    case "missandshieldonly_effpos":
    case "missandshieldonly_bundan":
    case "missandshieldonly_speff":
    case "missandshieldonly_kassatu":
    case "missandshieldonly_flip":
    case "missandshieldonly_monplaytadan":
    case "missandshieldonly_tgtmvkasoku":
    case "missandshieldonly_tgtmvgensoku":
    case "missandshieldonly_bunshindmg":
    case "missandshieldonly_souryu":
    case "missandshieldonly_dpal":
    case "missandshieldonly_se":
    case "missandshieldonly_evse":
    case "missandshieldonly_panse":
    case "missandshieldonly_fadese":
    case "missandshieldonly_fixedstopse":
    case "missandshieldonly_tgtmvchoujigenn":
      ret = cmd_if_miss_and_shield_only_ignore(cmds, cmds_arg);
      break;
    // "panse" is the only base name listed with this three-condition prefix.
    case "missandshieldandmikirionly_panse":
      ret = cmd_if_miss_and_shield_and_mikiri_only_ignore(cmds, cmds_arg);
      break;
    // The "missonly_" list overlaps the "missandshieldonly_" list but is not the same: it adds
    // names such as "emrot", "fdmg", "musou", "bgshake", "tex" and "camshake", and has no
    // "naiagara" entry.
    case "missonly_emplay":
    case "missonly_emrev":
    case "missonly_emmv":
    case "missonly_emrot":
    case "missonly_tgtmv":
    case "missonly_tgtmvnaiagara0":
    case "missonly_tgtmvnaiagara1":
    case "missonly_tgtmvgyakuipponn0":
    case "missonly_tgtmvgyakuipponn1":
    case "missonly_tgtmvchoujigenn":
    case "missonly_dmgmh":
    case "missonly_quake":
    case "missonly_noukezu":
    case "missonly_monscl":
    case "missonly_monscl2":
    case "missonly_monscl3":
    case "missonly_monscl6":
    case "missonly_ssoplay":
    case "missonly_ryuusei":
    case "missonly_monplay":
    case "missonly_mv":
    case "missonly_chrtgt":
    case "missonly_chr":
    case "missonly_dancingsword":
    case "missonly_dmg":
    case "missonly_fdmg":
    case "missonly_dmgpal":
    case "missonly_fadeout":
    case "missonly_fadein":
    case "missonly_lifesteel":
    case "missonly_moneffmv":
    case "missonly_kuukinage":
    case "missonly_kuukinagemodosi":
    case "missonly_rensha":
    case "missonly_kamedmg":
    case "missonly_stoprensha":
    case "missonly_hisui":
    case "missonly_kensen":
    case "missonly_anndetto":
    case "missonly_effpos":
    case "missonly_bundan":
    case "missonly_speff":
    case "missonly_kassatu":
    case "missonly_flip":
    case "missonly_monplaytadan":
    case "missonly_tgtmvkasoku":
    case "missonly_tgtmvgensoku":
    case "missonly_bunshindmg":
    case "missonly_souryu":
    case "missonly_dpal":
    case "missonly_se":
    case "missonly_evse":
    case "missonly_panse":
    case "missonly_fadese":
    case "missonly_fixedstopse":
    case "missonly_musou":
    case "missonly_monplayignoreoffset":
    case "missonly_bgshake":
    case "missonly_tgtmvmonreverse":
    case "missonly_fataldpal":
    case "missonly_tex":
    case "missonly_camshake":
    case "missonly_dpalsekika":
      ret = cmd_if_miss_only_ignore(cmds, cmds_arg);
      break;
    // The "shieldonly_" prefix is accepted only for the five sound commands.
    case "shieldonly_se":
    case "shieldonly_evse":
    case "shieldonly_panse":
    case "shieldonly_fadese":
    case "shieldonly_fixedstopse":
      ret = cmd_if_shield_only_ignore(cmds, cmds_arg);
      break;
    // "mukouonly_" and "meguweinonly_" each have a single listed base name.
    case "mukouonly_panse":
      ret = cmd_if_mukou_only_ignore(cmds, cmds_arg);
      break;
    case "meguweinonly_mv":
      ret = cmd_if_me_guwein_only_ignore(cmds, cmds_arg);
      break;
    // Indices 0 to 4 are listed, each for "panse" only, so "so_5_panse" reaches default. The index
    // is not parsed here; the whole name goes to the handler.
    case "so_0_panse":
    case "so_1_panse":
    case "so_2_panse":
    case "so_3_panse":
    case "so_4_panse":
      ret = cmd_if_shield_only_idx_ignore(cmds, cmds_arg);
      break;
    // The "miss_" prefix on sound names goes to a different handler from the "miss_" prefix on
    // effect names below, so the base name decides which handler runs. "miss2_panse" has its own
    // handler.
    case "miss_se":
    case "miss_evse":
    case "miss_panse":
    case "miss_fadese":
    case "miss_fixedstopse":
      ret = cmd_if_all_unit_miss_ignore(cmds, cmds_arg);
      break;
    case "miss2_panse":
      ret = cmd_if_all_unit_miss_ignore2(cmds, cmds_arg);
      break;
    // Effect commands with the "miss_" prefix go to the "_at_effect" variant of the all-units-miss
    // handler, again with the full prefixed name.
    case "miss_emplay":
    case "miss_emrev":
    case "miss_emmv":
    case "miss_tgtmv":
    case "miss_tgtmvnaiagara0":
    case "miss_tgtmvnaiagara1":
    case "miss_tgtmvgyakuipponn0":
    case "miss_tgtmvgyakuipponn1":
    case "miss_dmgmh":
    case "miss_quake":
    case "miss_noukezu":
    case "miss_monscl":
    case "miss_monscl2":
    case "miss_monscl3":
    case "miss_monscl6":
    case "miss_ssoplay":
    case "miss_ryuusei":
    case "miss_monplay":
    case "miss_mv":
    case "miss_chrtgt":
    case "miss_chr":
    case "miss_dancingsword":
    case "miss_dmg":
    case "miss_dmgpal":
    case "miss_fadeout":
    case "miss_fadein":
    case "miss_lifesteel":
    case "miss_naiagara":
    case "miss_moneffmv":
    case "miss_kuukinage":
    case "miss_kuukinagemodosi":
    case "miss_rensha":
    case "miss_kamedmg":
    case "miss_stoprensha":
    case "miss_hisui":
    case "miss_kensen":
    case "miss_anndetto":
    case "miss_effpos":
    case "miss_bundan":
    case "miss_speff":
    case "miss_kassatu":
    case "miss_flip":
    case "miss_monplaytadan":
    case "miss_tgtmvkasoku":
    case "miss_tgtmvgensoku":
    case "miss_bunshindmg":
    case "miss_souryu":
    case "miss_dpal":
    case "miss_tgtmvchoujigenn":
      ret = cmd_if_all_unit_miss_ignore_at_effect(cmds, cmds_arg);
      break;
    // "missandmukouonly_" and "missandkaihitateonly_" each accept only a short list of base names;
    // anything else with these prefixes reaches default.
    case "missandmukouonly_flip":
    case "missandmukouonly_tgtmv":
    case "missandmukouonly_fdmg":
    case "missandmukouonly_ryuusei":
    case "missandmukouonly_naiagara":
    case "missandmukouonly_camshake":
    case "missandmukouonly_tgtmvmonreverse":
      ret = cmd_if_miss_and_mukou_only_ignore(cmds, cmds_arg);
      break;
    case "missandkaihitateonly_tgtmvmonreverse":
    case "missandkaihitateonly_tgtmv":
    case "missandkaihitateonly_tex":
      ret = cmd_if_miss_and_kaihitate_only_ignore(cmds, cmds_arg);
      break;
    // The jump names each call a handler with the argument. The enemy-confusion and "yuki"
    // variants are separate handlers from the miss/shield/mukou ones.
    case "if_miss_jump": ret = cmd_jump_when_all_unit_miss(cmds_arg); break;
    case "if_shield_jump": ret = cmd_jump_when_all_unit_shield(cmds_arg); break;
    case "if_mukou_jump": ret = cmd_jump_when_all_unit_mukou(cmds_arg); break;
    case "if_enemy_konran_jump": ret = cmd_jump_when_enemy_konran(cmds_arg); break;
    case "jump_yuki": ret = cmd_jump_yukidaruma(cmds_arg); break;
    // "jp" calls nothing and returns true.
    case "jp": ret = true; break;
    // "if_miss_term" calls its own handler rather than a prefixed form of "forceterm".
    case "if_miss_term": ret = cmd_miss_term(cmds_arg); break;
    case "if_miss_forcesetframe": ret = cmd_if_miss_effect_force_setframe_init(cmds_arg); break;
    // "genjitsu_th" is spelled differently from "genjitu" above and goes to different handlers;
    // because matching is exact, the spellings cannot be swapped.
    case "genjitsu_th": ret = cmd_genjitsu_init_th(cmds_arg); break;
    case "genjitsucalc_th": ret = cmd_genjitsu_th(cmds_arg); break;
    // These are separate from "mikiri"/"tgtmikiri": "newmikiri" passes no argument, while
    // "tgtnewmikiri" does.
    case "newmikiri": ret = cmd_new_mikiri(); break;
    case "tgtnewmikiri": ret = cmd_tgt_new_mikiri(cmds_arg); break;
    // Any name not listed, including a null name, returns true without calling a handler.
    default:
      ret = true;
      break;
    }
    // Returns whatever the chosen handler produced, true for the no-op and default labels, or
    // false for the log-only labels that never assign ret.
    return ret;
  }

  #endregion
}
