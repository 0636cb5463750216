/// <summary>
/// Wraps one menu button that sits at one of two preset left-side spots, each with its own texture.
/// Init creates it hidden at half scale. SetPos(POS) sets the coordinates and the texture together,
/// and Draw updates the button only while it is visible.
/// </summary>
public class BattleButtonLeft {
	public enum POS {
		UP,
		DOWN,
	};


	MenuObjectButton buttonLeft;

	bool isVisible;

	float[] posX = { -245, -245 };
	float[] posY = { -156.75f, -222.5f };

	public BattleButtonLeft () {
		
	}
	public void Init() {
		this.buttonLeft = new MenuObjectButton("btn_joho");

		SetVisible(false);
		SetScale(0.5f);
		this.isVisible = false;
	}

	public void Draw() {
		if(isVisible) {
			this.buttonLeft.Update();
		}
	}

	public void Release() {
		this.buttonLeft.Release();	
	}


	/// <summary>
	/// 位置セットプロシージャ
	/// </summary>
	/// <param name="_posType"></param>
	public void SetPos(POS _posType) {
		float px = 0,py = 0;
		px = py = 0;
		// UP uses the index 0 coordinates with the btn_joho texture, and DOWN uses index 1 with
		// btn_strategy. Any other value moves the button to (0, 0) and keeps the current texture.
		if(_posType == POS.UP) {
			px = posX[0];
			py = posY[0];
			ChangeTexture("btn_joho");
		}
		if(_posType == POS.DOWN) {
			px = posX[1];
			py = posY[1];
			ChangeTexture("btn_strategy");
		}
		this.SetPos(px,py);
	}
	/// <summary>
	///  位置セットプロシージャ
	/// </summary>
	/// <param name="px"></param>
	/// <param name="py"></param>
	private void SetPos(float px,float py) {
		this.buttonLeft.SetPosition(px, py);
	}

	public void SetVisible(bool _isVisible) {
		this.isVisible = _isVisible;
		this.buttonLeft.SetVisible(_isVisible);
	}

	public void SetScale(float _scale = 0.5f ) {
		this.buttonLeft.SetScale(_scale);
	}

	/// <summary>
	/// テクスチャ変更
	/// </summary>
	private void ChangeTexture(string _buttonName) {
		this.buttonLeft.ChangeTexture(_buttonName,false);
	}
}
