/*
 * Shows a one-line description in a fixed window, drawn at half font size and scrolled sideways
 * when wider than the box. SetDescText stores a string looked up by index in one of the battle
 * data lists, choosing English fields when the profile language is 1 and Japanese otherwise. Each
 * Draw then renders the current string and the window frame. Init must run before Draw, SetVisible
 * or Release.
 */
using System.Collections.Generic;

public class CommandDescText
{
	public enum TEXT_TYPE
	{
		WAZA,
		ITEM,
		FORMATION,
		TACTICS,
		LEAVE
	}

	private CVariableWindow cVariableWindow;
	private string text = string.Empty;
	private string prevText = string.Empty;
	/// <summary>
	/// Width in font dots beyond which the text scrolls.
	/// </summary>
	private const int HELP_SIZE_MAX = 670;
	private int helpScroll = 0;
	private int helpScrollWait = 0;
	private bool isVisible;
	private string descText;

	private void DescTextUpdate()
	{
		// The global font size and x scale are halved only for this drawing and restored at the
		// end, so other text keeps its size.
		float orgFontSize = GS.FontSize;
		float orgScaleX = GS.m_font_scale_x;
		GS.FontSize = orgFontSize * 0.5f;
		GS.m_font_scale_x = orgScaleX * 0.5f;

		string str = this.descText;
		// A new string resets scrolling to the start.
		if (str != prevText)
		{
			text = str;
			prevText = str;
			helpScroll = 0;
			helpScrollWait = 0;
		}
		GS.FillRectZ(160, 460, 4000, 635, 55, 0.5f);
		GS.DrawString(this.descText, 175 - helpScroll, 485, 0, UnityEngine.Color.white, GS.FontEffect.SHADOW_WINDOW);
		int dot = GS.StrDot(this.descText);
		// Scrolling begins after more than 30 Draw calls and advances 1 or 2 dots per call.
		// helpScrollWait is reset only when the text changes, so later passes do not pause again.
		if (HELP_SIZE_MAX < dot)
		{
			helpScrollWait++;
			if (30 < helpScrollWait)
			{
				if (GameCore.m_partyWork._battle_mess_defa_speed_flag)
				{
					helpScroll += 1;
				}
				else
				{
					helpScroll += 2;
				}
			}
			// Once the offset passes the text width it turns negative, so the text re-enters from
			// the right: with width 800 and offset 802, drawing starts at x 977.
			if (dot < helpScroll)
			{
				helpScroll = helpScroll * (-1);
			}
			
		}

		GS.FontSize = orgFontSize;
		GS.m_font_scale_x = orgScaleX;
	}

    public void Init()
    {
        cVariableWindow = new CVariableWindow();
        cVariableWindow.Initialize(0);
		cVariableWindow.SetPos(155, 460);
        cVariableWindow.SetSize(650, 64);
        cVariableWindow.SetVisible(true);
		descText = string.Empty;
		isVisible = true;
    }

    public void Draw()
    {
		if (!isVisible)
		{
			return;
		}
		DescTextUpdate();
        cVariableWindow.Draw(false);
    }

    public void Release()
    {
        cVariableWindow.Release();
        cVariableWindow = null;
    }

    public void SetVisible(bool _isVisible)
    {
        this.isVisible = _isVisible;
        cVariableWindow.SetVisible(_isVisible);
    }

	public void SetDescText(TEXT_TYPE _type, int _drawIdx)
	{
		string desc = GetDesc(_type, _drawIdx);
		this.descText = desc;
	}

	public void SetDescText(int _drawIdx)
	{
		List<CommandSkillData> list = BattleDataList.commandSkillDataList;
		string desc = string.Empty;
		if (GameCore.m_userProfile.language == 1)
		{
			desc = list[_drawIdx].descEng;
		}
		else
		{
			desc = list[_drawIdx].descJpn;
		}
		this.descText = desc;
	}

	private string GetDesc(TEXT_TYPE _type, int _idx)
	{
		int language = GameCore.m_userProfile.language;
		string desc = string.Empty;
		switch(_type)
		{
			case TEXT_TYPE.WAZA:
			{
				if (language == 1)
				{
					desc = BattleDataList.formSkillDataList[_idx].descEng;
				}
				else
				{
					desc = BattleDataList.formSkillDataList[_idx].descJpn;
				}
				break;
			}
			case TEXT_TYPE.ITEM:
			{
				if (language == 1)
				{
					desc = BattleDataList.backPackMenuDataList[_idx].descEng;
				}
				else
				{
					desc = BattleDataList.backPackMenuDataList[_idx].descJpn;
				}
				break;				
			}
			case TEXT_TYPE.FORMATION:
			{
				if (language == 1)
				{
					desc = BattleDataList.formNameDataList[_idx].descEng;
				}
				else
				{
					desc = BattleDataList.formNameDataList[_idx].descJpn;
				}
				break;				
			}
			case TEXT_TYPE.TACTICS:
			{
				if (language == 1)
				{
					desc = BattleDataList.tacticsNameDataList[_idx].descEng;
				}
				else
				{
					desc = BattleDataList.tacticsNameDataList[_idx].descJpn;
				}
				break;				
			}
			case TEXT_TYPE.LEAVE:
			{
				// LEAVE always reads entry 258 of commandSkillDataList.
				if (language == 1)
				{
					desc = BattleDataList.commandSkillDataList[258].descEng;
				}
				else
				{
					desc = BattleDataList.commandSkillDataList[258].descJpn;
				}
				break;				
			}
			default:
			{
				desc = string.Empty;
				break;
			}
		}
		return desc;
	}
}
