/*
 * Wraps an optional "btn_return" MenuObjectButton that exists only when
 * GameCore.m_commonWork._touch_button is 0 at Init. Every other method checks it for null, so in
 * other modes all calls do nothing except set the isVisible flag. Two preset positions are shared:
 * index 0 (245, -156.75) serves COMMAND and UP, and index 1 (245, -222.5) serves CHOOSE and DOWN.
 */
using UnityEngine;

public class BattleButtonReturn
{
    private float[] posX = new float[]
	{
		245f,
		245f
	};

	private float[] posY = new float[]
	{
		-156.75f,
		-222.5f
	};

	private MenuObjectButton returnButton;

	public bool isVisible;

	public BattleButtonReturn()
	{
	}

	public void Init()
	{
		if (GameCore.m_commonWork._touch_button == 0)
		{
			returnButton = new MenuObjectButton("btn_return");
		}
		SetVisible(false);
		SetScale(0.5f);
		isVisible = false;
	}

	public void Update()
	{
		if (!isVisible)
		{
			return;
		}
		if (returnButton != null)
		{
			returnButton.Update();
		}
	}

	public void SetPos(float px, float py)
	{
		if (returnButton != null)
		{
			returnButton.SetPosition(px, py);
		}
	}

	public void SetPos(PHASE_TYPE _phaseType)
	{
		float px;
		float py;
		// Both coordinates stay 0 when the value matches neither case, so the button moves to (0,
		// 0).
		px = (py = 0f);
		if (_phaseType == PHASE_TYPE.COMMAND)
		{
			px = posX[0];
			py = posY[0];
		}
		if (_phaseType == PHASE_TYPE.CHOOSE)
		{
			px = posX[1];
			py = posY[1];
		}
		SetPos(px, py);
	}

	public void SetPos(POS_TYPE _posType)
	{
		float px;
		float py;
		// Same fallback as the phase overload: a value other than UP or DOWN places the button at
		// (0, 0).
		px = (py = 0f);
		if (_posType == POS_TYPE.UP)
		{
			px = posX[0];
			py = posY[0];
		}
		if (_posType == POS_TYPE.DOWN)
		{
			px = posX[1];
			py = posY[1];
		}
		SetPos(px, py);
	}

	public void SetVisible(bool _isVisible)
	{
		isVisible = _isVisible;
		if (returnButton != null)
		{
			returnButton.SetVisible(_isVisible);
		}
	}

	public void Release()
	{
		if (returnButton != null)
		{
			returnButton.Release();
		}
	}

	public void SetScale(float _scale = 0.5f)
	{
		if (returnButton != null)
		{
			returnButton.SetScale(_scale);
		}
	}

	public void ChangeTexture(Texture _texture, bool _isNewMesh = false)
	{
		if (returnButton != null)
		{
			returnButton.ChangeTexture(_texture, _isNewMesh);
		}
	}

	public enum PHASE_TYPE
	{
		COMMAND,
		CHOOSE
	}

	public enum POS_TYPE
	{
		UP,
		DOWN
	}
}
