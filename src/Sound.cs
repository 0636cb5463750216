/*
 * Keeps game-side sound state in static fields and turns numbered BGM and effect requests into
 * SoundManager calls by file name. BGM numbers index CSoundData.BGMFileName, and getSeName builds
 * the effect names. init creates two Truck objects, truck 0 for BGM and truck 1 for effects. The
 * request slots in bgmwork and sework, plus each truck's checkcnt countdown, let checkBgm and
 * checkSe report activity right after a request. sync advances a fade started by setFade and
 * counts the checkcnt values down. init must run first, since the other methods index truck.
 */
using UnityEngine;

public class Sound
{
    public enum
        SFX_ASYNC_FLOW
    {
        INIT,
        LOAD_SYNC,
        PLAY,
        UNLOAD_SYNC,
        END
    }

    // 効果音の種別 (getSeName の type: 0 = B_, 1 = E_, 2 = A_)
    public static class SE_TYPE
    {
        public const int SYSTEM = 1;
    }
    public enum sename_system
    {
        sename_system = 2
    }
    public enum EFFECT_ID
    {
        SE_SYSTEM = 1,
        SE_MAP = 1,
        SE_DOORS = 1,
        SE_TRAP = 1
    }
    public enum Se_Id
    {
        VOLCANO = 1
    }

    // 種別ごとの効果音番号
    public enum system_se
    {
        ERROR = 2,
        SEL_CLOSE = 3,
        SEL_CANCEL = 4,
        SEL_OK = 5,
        SHOP = 6,
        SEL_MOVE = 17
    }
    public enum SE_SYSTEM
    {
        SE_CANCEL = 3,
        SE_SELECT = 17
    }
    public enum SE
    {
        MENU_FADE = 10
    }
    public enum SE_MAP
    {
        MAP_FALL = 20,
        MAP_SCENE_TRANSITION_APPEARANCE = 21,
        MAP_BOSS_APPEARANCE = 22
    }
    public enum SE_DOORS
    {
        SE_GATE_METAL = 30
    }
    public enum SE_TRAP
    {
        SE_MAGIC_SILLY_MAMEINU = 40
    }
    public enum Id_volcano
    {
        VOLUME = 50
    }


    public static Sound.Truck[]				truck = null;
    public static int[]						no = null;
    public static int						max = 0;
    public static bool						busy = false;
    public static int						master_vol = 100;
    public static int						fade_vol = 100;
    public static bool						fadeflg = false;
    public static int						fadecnt = 0;
    public static int						fadestep = 0;

    /// <summary>
    /// bgmwork[0] holds the pending BGM number, or -1 for none; bgmwork[1] holds the last number
    /// passed to setBgm; bgmwork[2] holds a number whose play call returned non-zero.
    /// </summary>
    public static int[]						bgmwork = new int[3];
    /// <summary>
    /// sework[0] holds the pending effect number plus 51, or -1 for none, and sework[1] holds its
    /// priority.
    /// </summary>
    public static int[]						sework = new int[3];
    public static int						bgmwait = 0;

    public static int init()
    {
        int i;
        int count = 2;

        if (truck != null)
        {
            for (i = 0; i < truck.Length; ++i)
            {
                truck[i] = (Sound.Truck)null;
            }
        }
        no = (int[])null;

        no = new int[count];

        truck = (Sound.Truck[])null;
        truck = new Sound.Truck[count];

        for (i = 0; i < count; ++i)
        {
            truck[i] = new Sound.Truck( i );
            // Stops creating trucks at the first one without audio, so max counts only the trucks
            // created before it.
            if( truck[i].audio == null)
            {
                break;
            }
            no[i] = -1;
        }
        max = i;

        bgmwork[0] = -1;
        sework[0] = -1;
        bgmwork[1] = -1;
        bgmwork[2] = -1;
        sework[2] = -1;
        bgmwait = 0;

        clearFade();

        return (i);
    }


    public static void sync()
    {
        syncFade();

        for (int i = 0; i < Sound.max; ++i)
        {
            Sound.truck[i].sync();
            // checkcnt counts down to 0. setBgm and setSe set it to 7, so checkBgm and checkSe
            // stay true for seven sync calls after a request.
            Sound.truck[i].checkcnt--;
            if (Sound.truck[i].checkcnt < 0)
                Sound.truck[i].checkcnt = 0;
        }
    }

    public static void setFade(int v)
    {
        int t = Sys.frametime;

        // fadecnt runs on a 0..100000 scale. A positive v fades out from 100000, while a negative
        // v makes fadestep negative and fades in from 0. E.g. with Sys.frametime 16 and v 1000,
        // fadestep is 1600 and the count drops below zero on the 63rd step. v must not be 0, since
        // the integer division would throw.
        Sound.fadestep = 100000 * t / v;
        Sound.fadecnt = v < 0 ? 0 : 100000;
        Sound.fadeflg = true;

        Sound.syncFade();
    }

    public static void clearFade()
    {
        Sound.fade_vol = 100;
        Sound.fadeflg = false;
        Sound.fadecnt = 0;
        Sound.fadestep = 0;
    }

    public static void syncFade()
    {
        int v;

        if (Sound.fadeflg == false)
        {
            return;
        }

        Sound.fadecnt -= Sound.fadestep;
        if( Sound.fadecnt < 0 )
        {
            Sound.fadeflg = false;
            Sound.fadecnt = 0;
            Sound.fade_vol = 100;
            Sound.stopAll();
            return;
        }
        else if (Sound.fadecnt > 100000)
        {
            // A finished fade-in holds at 100000, which gives fade_vol 100.
            Sound.fadeflg = false;
            Sound.fadecnt = 100000;
        }

        // Converts the count to a 0..100 percentage, e.g. 50000 gives 50.
        Sound.fade_vol = Sound.fadecnt / 1000;

        for (int i = 0; i < Sound.max; ++i)
        {
            if (Sound.truck[i].audio == null)
                continue;
            // The integer maths runs left to right: vol 100, fade 50 and master 80 give 100 × 50 /
            // 100 = 50, then 50 × 80 / 100 = 40.
            v = Sound.truck[i].vol * Sound.fade_vol / 100 * Sound.master_vol / 100;
        }
    }

    public static int check(int no)
    {
        for (int i = 0; i < Sound.max; ++i )
        {
            if (Sound.truck[i].playflg > 0 && Sound.no[i] == no)
                return i;
        }
        return -1;
    }


    public static bool checkBgm()
    {
        if (Sound.truck[0].checkcnt > 0)
            return true;
        // Tests > 0, so a pending number of 0 counts as no request here.
        if (Sound.bgmwork[0] > 0)
            return true;
        if (Sound.truck[0].playflg > 0)
            return true;
        return false;
    }

    public static bool checkSe()
    {
        if (Sound.truck[1].checkcnt > 0)
            return true;
        if (Sound.sework[0] > 0)
            return true;
        if (Sound.truck[1].playflg > 0)
            return true;

        return false;
    }

    public static void store()
    {
        Sound.storeBgm();

        Sound.storeSe();
    }

    public static void storeBgm()
    {
        int no;
        bool	flag;

        // bgmwait delays the pending request by one call per unit.
        if (Sound.bgmwait > 0)
        {
            Sound.bgmwait--;
            return;
        }

        no = Sound.bgmwork[0];
        Sound.bgmwork[0] = -1;
        if (no < 0)
            return;

        // flag is false for number 0 and for 51 to 109; for other numbers it is true unless
        // bgmwork[1] is one of the listed values.
        if ((no < 51 && no != 0) || no >= 110)
        {
            flag = (Sound.bgmwork[1] != 2 && 
                Sound.bgmwork[1] != 20 && 
                Sound.bgmwork[1] != 28 && 
                Sound.bgmwork[1] != 37 && 
                Sound.bgmwork[1] != 39 && 
                Sound.bgmwork[1] != 41 && 
                Sound.bgmwork[1] != 42 && 
                Sound.bgmwork[1] != 44 && 
                Sound.bgmwork[1] != 45 && 
                Sound.bgmwork[1] != 46 && 
                Sound.bgmwork[1] != 50 );
        }
        else
        {
            flag = false;
        }

        // A zero result puts the number back as pending, so the next call retries it; any other
        // result records it in bgmwork[2].
        if (Sound.play(no, 2, 0, flag) == 0)
        {
            Sound.bgmwork[0] = no;
        }
        else
        {
            Sound.bgmwork[2] = no;
        }
    }

    public static void storeSe()
    {
        int i = 1;
        int no = Sound.sework[0];
        Sound.sework[0] = -1;

        if (no < 0)
            return;

        // Plays when truck 1 is idle or its priority value is not below the requested one, so a
        // smaller value takes precedence.
        if (Sound.truck[i].playflg <= 0 || Sound.truck[i].pri >= Sound.sework[1])
        {
            if (Sound.play(no, Sound.sework[1], i, false) == 0)
                Sound.sework[0] = no;
        }
    }

    public static void setBgm2(int no)
    {
        int i;

        if ( no == 255 )
        {
            Sound.stopBgm();
            return;
        }

        // Restarts only when nothing is active or the number differs; the same number during a
        // fade just cancels the fade and leaves the track playing.
        if (checkBgm() == false || Sound.bgmwork[1] != no )
        {
            Sound.clearFade();
            Sound.setBgm(no);
        }
        else if( fadeflg == true )
        {
            for( i = 0; i < Sound.max; ++i )
            {
                if( Sound.truck[i].audio == null )
                    continue;
            }
            Sound.clearFade();
        }
    }

    public static void setBgm(int no)
    {
        if (no < 0)
        {
            Sound.stopBgm();
            return;
        }

        // 255 is recorded before stopping, but negative numbers are not.
        Sound.bgmwork[1] = no;

        if( no == 255 )
        {
            Sound.stopBgm();
            return;
        }

        Sound.truck[0].checkcnt = 7;

        Sound.bgmwork[0] = no;
        // no must be a valid index into CSoundData.BGMFileName, or the lookup throws.
        SoundManager.PlayBGM(CSoundData.BGMFileName[no]);
    }

    public static void stopBgm()
    {
        Sound.bgmwait = 0;
        Sound.truck[0].stop();
        Sound.bgmwork[0] = -1;
        SoundManager.StopBGM();
    }

    public static string getSeName(int type, int no)
    {
        string formatstr;
        string filename;

        switch (type)
        {
            case 0:
                formatstr = "B";
                break;
            case 1:
                formatstr = "E";
                break;
            case 2:
                formatstr = "A";
                break;
            default:
                return string.Empty;
        }

        // E.g. type 1 and number 5 give E_005.sab.
        filename = formatstr + "_" + no.ToString("D3") + ".sab";
        return filename;
    }

    public static string getSeName(sename_system type, int no)
    {
        return getSeName((int)type, no);
    }

    public static string getSeName(SE no)
    {
        // Always uses type 1, so SE.MENU_FADE gives E_010.sab.
        return getSeName(SE_TYPE.SYSTEM, (int)no);
    }

    public static void setSe(int type, int no, int pri)
    {
        string name;
        name = getSeName(type, no);
        if(name == string.Empty)
            return;

        // A new request replaces the pending one only when none is pending or the pending priority
        // value is not smaller. E.g. a pending priority of 5 is replaced by 3 but kept against 7.
        // SoundManager.PlaySE is called either way.
        if (Sound.sework[0] < 0 || Sound.sework[1] >= pri )
        {
            Sound.truck[1].checkcnt = 7;
            // Stored with an offset of 51, e.g. number 17 is kept as 68.
            Sound.sework[0] = no + 51;
            Sound.sework[1] = pri;
        }

        SoundManager.PlaySE((name));
    }

    public static void stopSe()
    {
        Debug.Log("stopSe ");

        Sound.truck[1].stop();
        Sound.sework[0] = -1;
        SoundManager.StopSE();
    }

    public static int play(int no, int pri, int truckno, bool flg)
    {
        return 1;
    }

    public static void stopAll()
    {
        for (int i = 0; i < Sound.max; ++i)
        {
            Sound.truck[i].stop();
        }
        // Also clears the pending requests and the wait, so store has nothing left to start.
        Sound.bgmwork[0] = -1;
        Sound.sework[0] = -1;
        Sound.bgmwait = 0;
        SoundManager.StopBGM();
        SoundManager.StopSE();
    }

    public static void resume()
    {
    }

    public class Truck
    {
        public AudioPresenter	audio;
        MediaSound sound;
        public int				truckno;
        public int				playflg;
        public int				vol = 100;
        public int				pri = 5;
        public int				datano = -1;
		public bool 			loopflg;
        public int				count;
        /// <summary>
        /// The number of sync calls left during which checkBgm or checkSe report this truck as
        /// active.
        /// </summary>
        public int				checkcnt;

        public Truck(int no)
        {
            this.truckno = no;
            this.audio = new AudioPresenter();
        }

        public bool set(MediaSound s, bool flg)
        {
            return false;
        }

        public void volume(int v)
        {
        }

        public void priority(int p)
        {
        }

        public bool play(int n, MediaSound s, bool flg, int counter)
        {
            return false;
        }

		public bool play(int n, MediaSound s, bool flg)
		{
			return this.play(n, s, flg, 0);
		}

        public void play0(int counter)
        {
        }

        public void stop()
        {
        }

        public void stop0()
        {
        }

        public void sync()
        {
        }

        public void mediaAction(MediaPresenter source, int type, int param)
        {
        }

        public class AudioPresenter
        {
        }
    }
}
