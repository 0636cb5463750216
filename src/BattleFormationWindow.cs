/// <summary>
/// フォーメーション変更時にウィンドウを表示する
/// </summary>
public class BattleFormationWindow{
	/// <summary>ウィンドウ</summary>
	CVariableWindow window;
	/// <summary>X座標</summary>
	private int posX;
	/// <summary>Y座標</summary>
	private int posY;
	/// <summary>X幅</summary>
	private int sizeX;
	/// <summary>Y幅</summary>
	private int sizeY;
	/// <summary>描画表示文字</summary>
	private string drawText;
	/// <summary>表示状態</summary>
	private bool isVisible;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleFormationWindow () {
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		window = new CVariableWindow();

		//座標	
		this.posX = 155;
		this.posY = 40;

		//タイルサイズ
		this.sizeX = 450;
		this.sizeY = 64;


		//サイズセット
		window.Initialize(0);
		window.SetPos(this.posX, this.posY);
		window.SetSize(this.sizeX, this.sizeY);
		window.SetVisible(false);

		this.drawText = string.Empty;
		this.isVisible = false;
	}

	/// <summary>
	/// 通常更新描画
	/// </summary>
	public void Update() {
		if(!isVisible) {
			return;
		}

		string saveStringPoint = this.drawText;
		// Copies the string before drawing.
		string s = new string(saveStringPoint.ToCharArray());

		//ウィンドウの裏側にまずは黒色表示四角を仕込む
		GS.FillRectZ(posX, posY, 4000, sizeX, sizeY - 12, 0.5f);

		//デフォルトの左上位置をセットし、コマンドを表示する
		int newX = 0;
		int newY = 0;
		if(GameCore.m_userProfile.language == (int)UserProfile.LANGUAGE_ID.ENGLISH) {
			newX = posX + 15;
			newY = posY + 20;
		}else {
			newX = posX + 20;
			newY = posY + 18;
		}
		GS.DrawStringMenu(s,newX, newY, 0, new UnityEngine.Color(255f / 255f, 255f / 255f, 255f / 255f), GS.FontEffect.CURSOR, 0,3,1.0f);

		window.Draw(false);
	}
	
	/// <summary>
	/// 解放
	/// </summary>
	public void Release() {
		this.window.Release();
		this.window = null;
	}

	/// <summary>
	/// 表示非表示
	/// </summary>
	/// <param name="_isVisible">If set to <c>true</c> is visible.</param>
	public void SetVisible(bool _isVisible) {
		this.isVisible = _isVisible;
		this.window.SetVisible(_isVisible);
	}

	/// <summary>
	/// 位置セット
	/// </summary>
	/// <param name="px"></param>
	/// <param name="py"></param>
	public void SetPosition(int px,int py) {
		// The window frame, text and backing rectangle all move together.
		this.posX = px;
		this.posY = py;
		this.window.SetPos(px,py);
	}

	/// <summary>
	/// フォーメーションに応じた描画文をセット
	/// </summary>
	/// <param name="_currentFormID">フォーメーションに基づくID</param>
	public void SetFormString(int _currentFormID) {
		string str = GetFormString(_currentFormID);
		this.drawText = str;
	}

	/// <summary>
	/// フォーメーションに応じた文字情報を与える
	/// </summary>
	/// <param name="_currentFormID">フォーメーションに基づくID</param>
	/// <returns>フォーメーションに基づいた文章を渡す</returns>
	private string GetFormString(int _currentFormID) {
		
		string retFormString = string.Empty;
		 
		// This compares against a literal 1 rather than ENGLISH. The string is the description
		// followed directly by the name, with no separator.
		if(GameCore.m_userProfile.language == 1) {
			retFormString =  BattleDataList.formNameDataList[_currentFormID].personDescEng + BattleDataList.formNameDataList[_currentFormID].nameEng;
		} else {
			retFormString = BattleDataList.formNameDataList[_currentFormID].personDescJpn + BattleDataList.formNameDataList[_currentFormID].nameJpn;
		}
		return retFormString;
	}
}
