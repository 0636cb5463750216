/// <summary>
/// Fixed-position "cannot flee" notice.
/// </summary>
public class BattleEscapeWindow {

	CVariableWindow window;
	bool isVisible;
	string message;

	public BattleEscapeWindow () {
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		// The message language is fixed at Init, so a language change afterwards is not reflected.
		message = (GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH ? "Cannot Flee!" : "退却できない！");
		window = new CVariableWindow();
		window.Initialize(0);
		window.SetPos(145, 5);
		window.SetSize(300, 60);
		window.SetVisible(false);
		this.isVisible = false;

	}
	/// <summary>
	/// 描画
	/// </summary>
	public void Draw() {
		if(!isVisible) {
			return;
		}
		window.Draw(false);

		// The text is drawn after the window frame, so it appears over the frame.
		GS.DrawStringMenu(message,165, 20, 0, new UnityEngine.Color(255f / 255f, 255f / 255f, 255f / 255f), 
		                  GS.FontEffect.CURSOR, 0,3,1.0f);
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Release() {
		window.Release();
		window = null;
	}

	/// <summary>
	/// 表示非表示
	/// </summary>
	/// <param name="b">If set to <c>true</c> is visible.</param>
	public void SetVisible(bool b) {
		this.isVisible = b;
		window.SetVisible(b);


	}

}
