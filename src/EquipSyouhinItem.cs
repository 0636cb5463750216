/// <summary>
/// Item kinds as MenuManager.GetItemTypeItemId returns them.
/// </summary>
public enum EquipSyouhinItem {
	ESI_NONE,
	ESI_WEAPON,
	ESI_SHIELD,
	ESI_ARMOR,
	ESI_ITEM,
	ESIX_PAPER,	// 札（メニューからは使えない）
}
