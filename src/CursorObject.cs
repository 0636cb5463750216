/*
 * Draws a single cursor sprite at a stored position. Init builds the GS.Sprite hidden at (0, 0),
 * and Draw paints it only while isVisible is set. Release terms and nulls the sprite, so Draw must
 * not run while visible afterwards unless Init runs again.
 */
using UnityEngine;

public class CursorObject
{
	public CursorObject()
	{
	}

	public void Init(Texture2D _cursorTexture)
	{
		sprite = new GS.Sprite(false);
		sprite.SetPriority(8000);
		sprite.SetTexture(_cursorTexture, false);
		sprite.SetScale(0.5f);
		sprite.SetFlip(1);
		isVisible = false;
		posX = (posY = 0f);
	}

	public void Draw()
	{
		if (isVisible)
		{
			sprite.Draw(posX, posY);
		}
	}

	public void Release()
	{
		sprite.Term();
		sprite = null;
	}

	public void SetPos(float px, float py)
	{
		posX = px;
		posY = py;
	}

	public void SetPos(int px, int py)
	{
		posX = (float)px;
		posY = (float)py;
	}

	public void SetCursor(bool _isVisible, float px, float py)
	{
		isVisible = _isVisible;
		posX = px;
		posY = py;
	}

	public void SetVisible(bool _isVisible)
	{
		isVisible = _isVisible;
	}

	public GS.Sprite sprite;

	public bool isVisible;

	public float posX;

	public float posY;
}
