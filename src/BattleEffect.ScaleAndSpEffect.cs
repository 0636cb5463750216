/*
 * Two more effect command pairs, each playing a single sprite on the first target. In the first,
 * arg names the sprite and GetEffectRatio gives the scale. In the second, the sprite comes from a
 * fixed set of names, and BattleEffectSeparatedSupport gives the scale and animation number. Each
 * init queues its calc command, and each calc frees its btlEff slot when the sprite ends. Both
 * inits return true at once, without queuing a calc, when the task has no targets.
 */
using System.Linq;
using UnityEngine;
using BattleEff.Support;
public partial class BattleEffect
{
        /// <summary>
        /// arg is the sprite name and a null position name joined by '_'. The sprite loads from
        /// effect/&lt;name&gt;.ssb into slot sclEffIdx at the first target's null position of that
        /// type.
        /// </summary>
        private bool cmd_scale_eff_init(string arg) {
            BattleAction task = m_cmd_task[m_act_cnt];
            string[] s = arg.Split('_');
            string SSEName = "effect/" + s[0]+".ssb";
            string posName = s[1];
            float scaleVal = 1.0f;
            Vector2 vPos = Vector2.zero;

            if( task._you.Count <= 0 )
                return true ;

            int value = task._you[0];
            {
                BattleEffectEvangelion infos = new BattleEffectEvangelion ();
                infos.idx = value;
                infos.offX = 0;
                infos.offY = 0;
                infos.nullPosType = GetNullPosType (posName);

                // The second GetNullPos argument is true only for party targets, that is, indices
                // below 10.
                vPos = (value < 10) 
                    ? GetNullPos (infos, true)
                    : GetNullPos (infos, false);

                scaleVal= GetEffectRatio( value, task._skill_id, task._animationType ) ;
            }

            // The effect is loaded, placed and played.
            btlEff[sclEffIdx] = new SSObject();
            btlEff[sclEffIdx].Load( SSEName , true );
            btlEff[sclEffIdx].SetPriority( 5000 );
            btlEff[sclEffIdx].SetPos( vPos );
            btlEff[sclEffIdx].SetScale( scaleVal );
            btlEff[sclEffIdx].PlayBattleEff( 0 );

            this.m_cmds.Add("scleffcalc");
            this.m_cmds_arg.Add(string.Empty);
            return true;
        }

        /// <summary>
        /// Finishes at once if the slot is empty; otherwise it waits for the sprite to end, then
        /// terminates it and clears the slot.
        /// </summary>
        private bool cmd_scale_eff_calc() {
            if( btlEff[sclEffIdx] == null ){
                return true ;
            }
			
            if (btlEff[sclEffIdx].IsEnd()) {
                btlEff[sclEffIdx].Term();
                btlEff[sclEffIdx] = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first arg field picks the sprite; an unknown name returns true without playing or
        /// queuing anything. gyakuhuu also offsets the null position by (9,8). Most names come from
        /// EffectData.equal_magni_sso_tbl, while kassatujyuuryokuha uses a fixed name.
        /// </summary>
        private bool cmd_sp_eff_init(string arg) {
            BattleAction task = m_cmd_task[m_act_cnt];
            string[] s = arg.Split('_');
            string SSEName = string.Empty ;
            Vector2 vScl = Vector2.one;
            Vector2 offSetVal = Vector2.zero ;
            string posName = s[1] ;

            Vector2 offPos = EffectData.ZERO_VECTOR;

            if( task._you.Count <= 0 )
                return true ;

            int value = task._you[0];
						
            switch (s[0])
            {
                case "harai":
                    SSEName = EffectData.equal_magni_sso_tbl[101];
                    break;
                case "gyakuhuu":
                    SSEName = EffectData.equal_magni_sso_tbl[92];
                    offSetVal.x = 9.0f;
                    offSetVal.y = 8.0f;
                    break;
											case "effxkougeki":
													SSEName = EffectData.equal_magni_sso_tbl[198];
													break;
											case "effjack":
													SSEName = EffectData.equal_magni_sso_tbl[203];
													break;
											
                case"kassatujyuuryokuha":
                    SSEName = "dmg_139_kasatu";
                    break;
                case "syottoweibu":
                    SSEName = EffectData.equal_magni_sso_tbl[150];
                    break;
                case "kageya":
                    SSEName = EffectData.equal_magni_sso_tbl[204];
                    break;
                default:
                    return true;
            }

            string effUriCalc = "effect/" + SSEName + ".ssb" ;
            // spEffIdx records the slot so speffcalc finds the same sprite.
            spEffIdx = GetIndexOfEmpty( btlEff );
            {
                BattleEffectEvangelion infos = new BattleEffectEvangelion ();
                infos.idx = value;
                infos.offX = (int)offSetVal.x;
                infos.offY = (int)offSetVal.y;
                infos.nullPosType = GetNullPosType (posName);

                offPos = ( value < 10 ) 
                    ? GetNullPos (infos, true)
                    : GetNullPos (infos, false);
            }

            BattleEffectSeparatedSupport supp = new BattleEffectSeparatedSupport();                        
            BattleEffectSeparatedSupport.BattleEffectSeparatedSettings temp = 
                supp.GetSeparatedPatternEffect( task , string.Empty ) ;

            // The separated-pattern scale replaces the default 1,1 only when it differs from it.
            if( temp.scale != Vector2.one ){
                vScl = temp.scale ;
            }
                        
            btlEff[spEffIdx] = new SSObject();
            btlEff[spEffIdx].Load( effUriCalc , true);
            btlEff[spEffIdx].SetPriority ( 5000 );
            btlEff[spEffIdx].SetPos( offPos );
            btlEff[spEffIdx].SetScale( vScl.x , vScl.y );
            btlEff[spEffIdx].PlayBattleEff( temp.animNum );

            // For animation type 2 with skill 22 or 36, each odd-indexed non-null material gets
            // its own alpha on all four colour channels and is written back with SetMaterial. For
            // example, alpha 0.5 gives (0.5,0.5,0.5,0.5).
            if (task._animationType == 2) {
                if (task._skill_id == 22 || task._skill_id == 36 )
                {
                    SSObject sso = btlEff[spEffIdx];                    
                    Material[] materials = sso.GetMaterials();
                    for( int i = 0 ; i < materials.Length ; i++ ){
                        if( i % 2 == 1 && materials[i] != null ){
                            Material material = materials[i];
                            material.color = new Color( material.color.a , material.color.a , material.color.a , material.color.a );
                            sso.SetMaterial( i , material );
                        }
                    }
                }
            }

            this.m_cmds.Add( "speffcalc" );
            this.m_cmds_arg.Add( string.Empty );
            return true;
        }

        /// <summary>
        /// Same end check as scleffcalc, applied to the spEffIdx slot.
        /// </summary>
        private bool cmd_sp_eff_calc() {
            if( btlEff[spEffIdx] == null ){
                return true ;
            }

            if( btlEff[spEffIdx].IsEnd() ){
                btlEff[spEffIdx].Term();
                btlEff[spEffIdx] = null ;
                return true ;

            }
            return false;
        }
}
