/*
 * Wraps one MenuObjectButton built from "btn_reset": Init creates it hidden at the default (245,
 * 222.5) position with scale 0.5, and the other methods forward to it. While
 * GameCore.m_commonWork._touch_button equals 1, the button stays hidden whatever SetVisible is
 * asked, and its Update is skipped.
 */
using UnityEngine;

public class BattleButtonReset
{
	private float posX = 245f;

	private float posY = 222.5f;

	private MenuObjectButton resetButton;

	public bool isVisible;

	public BattleButtonReset()
	{
	}

	public void Init()
	{
		resetButton = new MenuObjectButton("btn_reset");
		SetVisible(false);
		SetPos();
		SetScale(0.5f);
		isVisible = false;
	}

	public void Update()
	{
		if (!isVisible)
		{
			return;
		}

		// Checked every frame as well, so the button is not updated in mode 1 even if isVisible
		// was set earlier.
		if (GameCore.m_commonWork._touch_button == 1)
		{
			return;
		}

		resetButton.Update();
	}

	public void SetPos(float px, float py)
	{
		resetButton.SetPosition(px, py);
	}

	public void SetPos()
	{
		SetPos(posX, posY);
	}

	public void SetVisible(bool _isVisible)
	{
		// Mode 1 overrides the request: both the flag and the button are forced hidden.
		if (GameCore.m_commonWork._touch_button == 1)
		{
			isVisible = false;
			resetButton.SetVisible(false);
			return;
		}
		isVisible = _isVisible;
		resetButton.SetVisible(_isVisible);
	}

	public void Release()
	{
		resetButton.Release();
	}

	public void SetScale(float _scale = 0.5f)
	{
		resetButton.SetScale(_scale);
	}

	public void ChangeTexture(Texture _texture, bool _isNewMesh = false)
	{
		resetButton.ChangeTexture(_texture, _isNewMesh);
	}
}
