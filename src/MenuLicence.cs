/*
 * Shows four license images stacked top to bottom and lets directional input scroll them, with
 * speed that grows while a direction is held. m_y is the top edge of the stack. Initialize builds
 * the images and derives the scroll limit from their total height; Update changes m_y within the
 * limits, and SetWindow re-places every image from it. Cancel returns to the previous menu with a
 * fade.
 */
using UnityEngine;

class MenuLicence : MenuBase
{
    public MenuLicence( MENU_ID type ) : base(type)
	{
        // m_min is set by its field initializer before this body runs, so scrolling starts at the
        // lower limit, 162.
        m_y = m_min;
	}

    // オブジェクトテーブル
    const int TEXTURE_NUM = 4;
    MenuObjectTexture[] m_picOssTable;
    float m_max;
    float m_min = 162.0f;
    float m_y;
    private int m_prevKey;
    private int m_keyRepeatCount;
    

	protected override void Initialize()
    {
        // ウィンドウセット
        m_menuWindow = new MenuWindow("MenuLicence");
        m_menuManager.AddMenuObject(m_menuWindow);

        // 背景を変更
        m_menuManager.ChangeWall(1);

        int texNum = 4;
        m_picOssTable = new MenuObjectTexture[texNum];

        // Images stack downward: each is centred half its height below posy, then posy moves to
        // its bottom edge.
        float posy = (float)m_y;

        for (int i = 0; i < m_picOssTable.Length; i++)
        {
            // 画像セット
            string parent = string.Format("menu/oss/OssCheck{0:0}.png", i + 1);
            
            m_picOssTable[i] = new MenuObjectTexture(parent,
                            "pic_oss_" + (i + 1).ToString("000"), null);

            // 位置セット
            m_picOssTable[i].SetPosition(0.0f, posy - m_picOssTable[i].height * 0.5f);

            // ウィンドウに追加
            m_menuWindow.AddMenuObject(m_picOssTable[i]);
            posy -= (float)m_picOssTable[i].height;
        }

        // 下限値
        m_max = -posy;

        SetMenuButton(MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.NONE, MenuButton.BUTTON_TYPE.RETURN, true);
	}
	
	protected override void Update()
    {
        string name = InputManager.get_button_name_touch_up();
		if (name.Length > 0) {
			switch(name){
				case "btn_right":
					Cancel();
					break;
			}
		} else {
            int input = InputManager.GetMenuInput(false);
            if (input == InputManager.MENU_BC)
            {
				
                Cancel();
            }
            
            // Cancel does not return, so scroll input is still read in the same frame.
            input = InputManager.GetMenuInput2(false);
            if (input > 0)
            {
                switch (input)
	            {
                    case 1:
                    case 2:
                    {
                        float add = 0.0f;
                        // While the same direction is held, Sys.frametime accumulates, capped at
                        // 1000; a different direction restarts the count at 0.
                        if (input == m_prevKey)
                        {
                            m_keyRepeatCount += Sys.frametime;
                            if (m_keyRepeatCount > 1000)
                            {
                                m_keyRepeatCount = 1000;
                            }
                        } else {
                            m_keyRepeatCount = 0;
                        }
                        
                        // The step grows with hold time: 5 up to 120, 10 up to 600, then 20. Input
                        // 2 raises m_y and input 1 lowers it.
                        if (input == 2)
                        {
                            if (m_keyRepeatCount <= 120)
                            {
                                add = 5.0f;
                            } else if (m_keyRepeatCount <= 600) {
                                add = 10.0f;
                            } else {
                                add = 20.0f;
                            }
                        } else {
                            if (m_keyRepeatCount <= 120)
                            {
                                add = -5.0f;
                            } else if (m_keyRepeatCount <= 600) {
                                add = -10.0f;
                            } else {
                                add = -20.0f;
                            }
                        }

                        m_y += add;
                        if(m_y < m_min) m_y = m_min;
                        else if(m_y > m_max) m_y = m_max;

                        SetWindow();
                        break;
                    }
                }
			}
			// Storing 0 on idle frames means a release followed by a new press starts slow again.
			m_prevKey = input;
		}
	}

    void SetWindow()
    {
        float posy = m_y;

        for (int i = 0; i < m_picOssTable.Length; i++)
        {
            // 位置セット
            m_picOssTable[i].SetPosition(0.0f, posy - m_picOssTable[i].height * 0.5f);

            posy -= (float)m_picOssTable[i].height;
        }
    }

    /// <summary>
    /// キャンセル処理
    /// </summary>
    void Cancel()
	{
		SEcancel2();

		PrevMenu(MENU_ID.NONE);
		m_menuManager.SetIsFadeChange( true, false );
	}
}
