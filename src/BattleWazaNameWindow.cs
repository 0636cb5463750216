/// <summary>
/// Draws a framed window with a technique name inside. Init places it at (190, 40), shows it, and
/// clears both its own text and the shared BattleWork.weaponNamePtr. Each Draw copies weaponNamePtr
/// into text, so text set through SetWazaText is replaced on the next Draw.
/// </summary>
public class BattleWazaNameWindow {
	string text;
	private bool isVisible;
	private CVariableWindow cVariableWindow;
	private int posX;
	private int posY;
	private int sizeX;
	private int sizeY;

	public BattleWazaNameWindow () {
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		this.posX = 190;
		this.posY = 40;
		//サイズセット
		this.sizeX = 300;
		this.sizeY = 64;
		
		cVariableWindow = new CVariableWindow();
		cVariableWindow.Initialize(0);
		cVariableWindow.SetPos(this.posX, this.posY);
		cVariableWindow.SetSize(this.sizeX, this.sizeY);
		cVariableWindow.SetVisible(true);
		this.text = string.Empty;
		BattleWork.weaponNamePtr = string.Empty;
		this.isVisible = true;
	}
	/// <summary>
	/// 解放
	/// </summary>
	public void Release() {
		this.cVariableWindow.Release();
		this.cVariableWindow = null;
	}
	/// <summary>
	/// 描画
	/// </summary>
	public void Draw() {
		if(! this.isVisible) {
			return;
		}
		this.cVariableWindow.Draw(false);
		this.text = BattleWork.weaponNamePtr;
		string saveStringPoint = new string(text.ToCharArray());

		//ウィンドウの裏側にまずは黒色表示四角を仕込む
		GS.FillRectZ(this.posX, this.posY, 4000, this.sizeX, this.sizeY - 12, 0.5f);

		//デフォルトの左上位置をセットし、コマンドを表示する
		int newX = this.posX + (GS.StrDot("あ") / 2);
		int newY = this.posY + (GS.StrDot("あ") / 2);

		GS.DrawString(saveStringPoint,newX, newY, 0, new UnityEngine.Color(255f / 255f, 255f / 255f, 255f / 255f), GS.FontEffect.SHADOW_WINDOW);
	}

	/// <summary>
	/// 表示内容を持ってくる
	/// </summary>
	private void SetDrawText(string s) {
		text = s;
	}


	/// <summary>
	/// 表示非表示
	/// </summary>
	/// <param name="_isVisible">If set to <c>true</c> is visible.</param>
	public void SetVisible(bool _isVisible) {
		this.isVisible = _isVisible;
		this.cVariableWindow.SetVisible(_isVisible);
	}

	/// <summary>
	/// 文字情報更新
	/// </summary>
	/// <param name="_text"></param>
	public void SetWazaText(string _text) {
		this.text = _text;
	}
}
