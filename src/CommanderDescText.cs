/*
 * Shows a one-line description box in battle command menus. A SetDescText overload picks a
 * localized description from BattleDataList. Each Draw call then repaints a translucent strip, the
 * text and the window frame. Text wider than HELP_SIZE_MAX pixels scrolls left after a pause and
 * comes back in from the right once it has fully passed. Init must run before Draw or SetVisible,
 * and Release leaves the window null.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommanderDescText
{
	public CommanderDescText()
	{
		
	}

	/// <summary>
	/// Runs once per Draw. A changed descText restarts scrolling at zero with a fresh pause. The
	/// wait counter is cleared only here, so later laps of the same text scroll without pausing.
	/// Example: a 700-pixel text waits 30 frames, then moves 2 px per frame (1 when the
	/// default-speed flag is set) until helpScroll passes 700. It then jumps to -640 and slides
	/// back in from the right.
	/// </summary>
	private void DescTextUpdate()
	{
		string empty = this.descText;
		if (empty != this.prevText)
		{
			this.text = empty;
			this.prevText = empty;
			this.helpScroll = 0;
			this.helpScrollWait = 0;
		}
		GS.FillRectZ(158, 462, 4000, 635, 55, 0.5f);
		
		GS.DrawString(this.descText, 170 - this.helpScroll, 475, 0, Color.white, GS.FontEffect.WINDOW);

		int dotWidth = GS.StrDot(this.descText);
		if (HELP_SIZE_MAX < dotWidth)
		{
			this.helpScrollWait++;
			if (30 < this.helpScrollWait)
			{
				if (GameCore.m_partyWork._battle_mess_defa_speed_flag)
				{
					this.helpScroll += 1;
				}
				else
				{
					helpScroll += 2;
				}
			}
			if (dotWidth < helpScroll)
			{
				this.helpScroll = -640;
			}
		}
	}

	public void Init()
	{
		this.cVariableWindow = new CVariableWindow();
		this.cVariableWindow.Initialize(0);
		this.cVariableWindow.SetPos(155, 460);
		this.cVariableWindow.SetSize(650, 64);
		this.cVariableWindow.SetVisible(true);
		descText = string.Empty;

		this.isVisible = true;
	}

	public void Draw()
	{
		if (!this.isVisible)
		{
			return;
		}
		this.DescTextUpdate();
		this.cVariableWindow.Draw(false);
	}

	public void Release()
	{
		this.cVariableWindow.Release();
		this.cVariableWindow = null;
	}

	public void SetVisible(bool _isVisible)
	{
		this.isVisible = _isVisible;
		this.cVariableWindow.SetVisible(_isVisible);
	}

	public void SetDescText(CommanderDescText.TEXT_TYPE _type, int _drawIdx)
	{
		string desc = this.GetDesc(_type, _drawIdx);
		this.descText = desc;
	}

	public void SetDescText(int idx)
	{
		List<CommandSkillData> list = BattleDataList.commandSkillDataList;
		int language = GameCore.m_userProfile.language;
		// Language 1 selects the English description, and any other value selects the Japanese
		// one.
		this.descText = ((language != 1) ? list[idx].descJpn : list[idx].descEng);
	}

	private string GetDesc(CommanderDescText.TEXT_TYPE _type, int _idx)
	{
		int language = GameCore.m_userProfile.language;
		string result = string.Empty;
		switch (_type)
		{
		case CommanderDescText.TEXT_TYPE.WAZA:
			if (language == 1)
			{
				result = BattleDataList.formSkillDataList[_idx].descEng;
			}
			else
			{
				result = BattleDataList.formSkillDataList[_idx].descJpn;
			}
			break;
		case CommanderDescText.TEXT_TYPE.ITEM:
			if (language == 1)
			{
				result = BattleDataList.backPackMenuDataList[_idx].descEng;
			}
			else
			{
				result = BattleDataList.backPackMenuDataList[_idx].descJpn;
			}
			break;
		case CommanderDescText.TEXT_TYPE.FORMATION:
			if (language == 1)
			{
				result = BattleDataList.formNameDataList[_idx].descEng;
			}
			else
			{
				result = BattleDataList.formNameDataList[_idx].descJpn;
			}
			break;
		case CommanderDescText.TEXT_TYPE.TACTICS:
			if (language == 1)
			{
				result = BattleDataList.tacticsNameDataList[_idx].descEng;
			}
			else
			{
				result = BattleDataList.tacticsNameDataList[_idx].descJpn;
			}
			break;
		// Always reads the fixed entry 258 of the command skill list, so _idx is ignored here.
		case CommanderDescText.TEXT_TYPE.LEAVE:
			if (language == 1)
			{
				result = BattleDataList.commandSkillDataList[258].descEng;
			}
			else
			{
				result = BattleDataList.commandSkillDataList[258].descJpn;
			}
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}

	private CVariableWindow cVariableWindow;

	/// <summary>
	/// Pixel width, as measured by StrDot, above which the description starts scrolling.
	/// </summary>
	private const int HELP_SIZE_MAX = 670;

	private int helpScroll;

	private int helpScrollWait;

	private bool isVisible;

	private string descText;

	private string text = string.Empty;

	private string prevText = string.Empty;

	public enum TEXT_TYPE
	{
		WAZA,
		ITEM,
		FORMATION,
		TACTICS,
		LEAVE
	}
}
