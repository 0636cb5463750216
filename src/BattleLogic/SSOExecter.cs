/*
 * Holds a list of loaded effect objects. setup places and starts each one. Every update call
 * advances and draws each object, and once an object reports that it has ended it is hidden,
 * terminated and removed.
 */
using System.Collections.Generic;

using UnityEngine;

using BattleLogic;

namespace BattleLogic{
    public class SSOExecter{
        List<SSObject> _obj = new List<SSObject>();

        public SSOExecter() {
        }

        //ssoをロードして描画までの処理をする
        public void setup(string filepass, int pri, Vector2 pos, Vector2 scl, int eff_no = 0, int start_frame = 0, bool is_loop = false)
        {
            SSObject sso = new SSObject();
            
            // When loading fails, the new object is dropped and never added to the list.
            if (!sso.Load(filepass, true)){
                return;
            }

            this._obj.Add(sso);

            sso.SetPriority(pri);
            sso.SetPos(pos);
            sso.SetScale(scl);
            sso.PlayBattleEff(eff_no);//PlayBattleEff:battleeff.cs
            sso.SetCurFrame(start_frame);
            sso.SetLoop(is_loop);

            sso.SetVisible(true);
        }

        public void update() {
            //SSObject.Update()
            foreach (SSObject sso in this._obj.ToArray())
            {
                // The loop walks a ToArray copy, so removing finished objects from _obj inside it
                // is allowed.
                sso.Update();
                sso.Draw();

                if (!sso.IsEnd()){
                    continue;
                }

                sso.SetVisible(false);
                sso.Term();
                this._obj.Remove(sso);
            }
        }
    }
}
