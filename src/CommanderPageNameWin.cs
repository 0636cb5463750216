/*
 * Draws the title box above a battle command page. It is a 300x64 window whose caption is a fixed
 * localized label, a tactics line or a weapon name. Setters store the caption in setText, and Draw
 * copies setText into text every frame before measuring and drawing it, so setText is what reaches
 * the screen. When the caller allows it, a caption wider than the box scrolls left after a
 * 30-frame pause and wraps back to the right. Init must run before the other calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommanderPageNameWin
{
	public CommanderPageNameWin()
	{
		
	}
	
	public void Init()
	{
		this.posX = 190;
		this.posY = 40;
		this.sizeX = 300;
		this.sizeY = 64;
		this.cVariableWindow = new CVariableWindow();
		this.cVariableWindow.Initialize(0);
		this.cVariableWindow.SetPos(this.posX, this.posY);
		this.cVariableWindow.SetSize(this.sizeX, this.sizeY);
		this.cVariableWindow.SetVisible(true);
		this.cVariableWindow.SetPriority(4000);
		this.text = string.Empty;
		this.setText = string.Empty;
		this.scroll = 0;
		this.scrollWait = 0;
		this.isVisible = true;
	}

	public void Release()
	{
		this.cVariableWindow.Release();
		this.cVariableWindow = null;
	}

	public void Draw(bool canScroll = false)
	{
		if (!this.isVisible)
		{
			return;
		}
		this.text = this.setText;
		int num = this.posX + 8;
		int num2 = this.posY + 6;
		int num3 = this.sizeX - 16;
		int num4 = this.sizeY - 12;
		int num5 = GS.StrDot(this.text);
		// With canScroll false the offset snaps back to 0 but scrollWait keeps its count, so
		// turning scrolling back on resumes without a new pause. Example: a 400-pixel caption is
		// wider than sizeX 300. It waits until scrollWait reaches 31, then moves 2 px per frame (1
		// with the default-speed flag), and restarts at -300 once scroll passes 400.
		if (!canScroll)
		{
			this.scroll = 0;
		}
		if (canScroll && this.sizeX < num5)
		{
			this.scrollWait++;
			if (this.WAIT_TIME < this.scrollWait)
			{
				if (GameCore.m_partyWork._battle_mess_defa_speed_flag)
				{
					this.scroll++;
				}
				else
				{
					scroll += 2;
				}
			}
			if (num5 < scroll)
			{
				this.scroll = -300;
			}
		}
		// Translucent backing inset 8 px horizontally and 6 px vertically inside the frame, giving
		// 284x52.
		GS.FillRectZ(num, num2, 4000, num3, num4, 0.5f);
		int num6 = 0;
		int num7 = 0;
		// English (language 1) and Japanese captions use slightly different offsets from the
		// window origin.
		if (GameCore.m_userProfile.language == 1)
		{
			num6 = this.posX + 15;
			num7 = this.posY + 20;
		}
		else
		{
			num6 = this.posX + 20;
			num7 = this.posY + 18;
		}
		GS.DrawStringMenu(this.text, num6 - this.scroll, num7, 0, Color.white, GS.FontEffect.WINDOW, 0, 3, 1f);
		this.cVariableWindow.Draw(false);
	}

	private void SetDrawText(string s)
	{
		this.text = s;
	}
	
	public void SetVisible(bool _isVisible)
	{
		this.isVisible = _isVisible;
		this.cVariableWindow.SetVisible(_isVisible);
	}

	public void SetWazaText(string _text)
	{
		this.text = _text;
	}

	public void SetEquipNameText(CommanderPageNameWin.TYPE _type)
	{
		string equipNameText = this.GetEquipNameText(_type);
		this.setText = equipNameText;
	}

	public void SetEquipNameText(int weaponId)
	{
		List<WeaponNameMenuData> list = BattleDataList.weaponNameMenuDataList;
		int language = GameCore.m_userProfile.language;
		this.setText = ((language != 1) ? list[weaponId].nameJpn : list[weaponId].nameEng);
	}

	public void SetLineType(int _type)
	{
		this.tacticsType = _type;
	}

	private string GetEquipNameText(CommanderPageNameWin.TYPE _type)
	{
		string text = string.Empty;
		switch (_type)
		{
		case CommanderPageNameWin.TYPE.WAZA:
			this.scroll = 0;
			this.scrollWait = 0;
			text = ((GameCore.m_userProfile.language != 1) ? "陣形技" : "Formation Skill");
			break;
		case CommanderPageNameWin.TYPE.BAGPACK:
			this.scroll = 0;
			this.scrollWait = 0;
			text = ((GameCore.m_userProfile.language != 1) ? "バックパック" : "Backpack");
			break;
		case CommanderPageNameWin.TYPE.LEAVE:
			this.scroll = 0;
			this.scrollWait = 0;
			text = ((GameCore.m_userProfile.language != 1) ? "退却" : "Flee");
			break;
		// Unlike the other cases, this one keeps the current scroll state. It puts entry 0's
		// tactics text in front of the name of the entry chosen by SetLineType, so SetLineType
		// must be called first.
		case CommanderPageNameWin.TYPE.TACTICS:
			if (GameCore.m_userProfile.language == 1)
			{
				text = BattleDataList.tacticsNameDataList[0].tacticsDescEng + BattleDataList.tacticsNameDataList[this.tacticsType].nameEng;
			}
			else
			{
				text = BattleDataList.tacticsNameDataList[0].tacticsDescJpn + BattleDataList.tacticsNameDataList[this.tacticsType].nameJpn;
			}
			break;
		default:
			text = string.Empty;
			break;
		}
		return text;
	}

	private string text;

	private string setText;
	
	private bool isVisible;
	
	private int scroll;
	
	private int scrollWait;

	private CVariableWindow cVariableWindow;

	private int posX;

	private int posY;

	private int sizeX;

	private int sizeY;

	private int tacticsType;

	private readonly int WAIT_TIME = 30;

	public enum TYPE
	{
		WAZA,
		BAGPACK,
		LEAVE,
		TACTICS
	}
}
