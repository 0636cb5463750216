/*
 * Draws a title box at (190, 40), 300 by 64, holding a label that SetEquipNameText sets either
 * from a fixed string per menu TYPE or from weapon name data in the profile language. Draw fills a
 * half-opaque rectangle, writes the label and then draws the window frame over it.
 */
using System.Collections.Generic;

public class CommandPageNameWindow
{
	public enum TYPE
	{
		WAZA,
		BAGPACK,
		LEAVE,
		TACTICS
	}

	private string text;
	private string setText;
	private bool isVisible;

	private CVariableWindow cVariableWindow;
	private int posX;
	private int posY;
	private int sizeX;
	private int sizeY;
	private int tacticsType;

	public void Init()
	{
		posX = 190;
		posY = 40;
		sizeX = 300;
		sizeY = 64;
		cVariableWindow = new CVariableWindow();
		cVariableWindow.Initialize(0);
		cVariableWindow.SetPos(this.posX, this.posY);
		cVariableWindow.SetSize(this.sizeX, this.sizeY);
		cVariableWindow.SetVisible(true);
		text = string.Empty;
		setText = string.Empty;
		isVisible = true;
	}

	public void Release()
	{
		cVariableWindow.Release();
		cVariableWindow = null;
	}
	
	public void Draw()
	{
		if (!isVisible)
		{
			return;
		}
		// Each Draw copies setText into text, so the label shown is always the one last stored by
		// SetEquipNameText.
		text = setText;
		string surface = new string(this.text.ToCharArray());
		int num = this.posX;
		int num2 = this.posY;
		int w = this.sizeX;
		int h = this.sizeY - 6;
		GS.FillRectZ(num, num2, 4000, w, h, 0.5f);
		int x = 0;
		int y = 0;
		// Language 1 uses a slightly different text offset from the box corner than other
		// languages.
		if (GameCore.m_userProfile.language == 1)
		{
			x = num + 15;
			y = num2 + 20;
		}
		else
		{
			x = num + 20;
			y = num2 + 18;
		}
		GS.DrawStringMenu(surface, x, y, 0, UnityEngine.Color.white, GS.FontEffect.CURSOR, 0, 3, 1.0f);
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

	public void SetEquipNameText(TYPE _type)
	{
		string equipNameText = GetEquipNameText(_type);
		this.setText = equipNameText;
	}

	public void SetEquipNameText(int _weaponId)
	{
		List<WeaponNameMenuData> list = BattleDataList.weaponNameMenuDataList;
		if (GameCore.m_userProfile.language == 1)
		{
			this.setText = list[_weaponId].nameEng;
		}
		else
		{
			this.setText = list[_weaponId].nameJpn;
		}
	}

	/// <summary>
	/// Stores the tacticsNameDataList index used for the TACTICS label.
	/// </summary>
	public void SetLineType(int _type)
	{
		this.tacticsType = _type;
	}

	private string GetEquipNameText(TYPE _type)
	{
		string result = string.Empty;
		switch (_type)
		{
		case TYPE.WAZA:
			result = "陣形技";
			break;
		case TYPE.BAGPACK:
			result = "バックパック";
			break;
		case TYPE.LEAVE:
			result = "退却";
			break;
		case TYPE.TACTICS:
			// The label joins entry 0's tacticsDescJpn with the nameJpn of the entry chosen by
			// SetLineType.
			result = BattleDataList.tacticsNameDataList[0].tacticsDescJpn + BattleDataList.tacticsNameDataList[this.tacticsType].nameJpn;
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}
}
