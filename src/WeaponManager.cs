/// <summary>
/// コマンドのページ名 (SetEquipNameText に渡す番号).
/// </summary>
public static class WeaponManager
{
	public const int LIST_LEONA_WEAPON_BAG = 11;
	public const int LIST_LEONA_WEAPON_TEST = 12;
	/// <summary>
	/// ZERO is 22, not 13, so these page numbers are not consecutive indexes.
	/// </summary>
	public const int LIST_LEONA_WEAPON_ZERO = 22;
	public const int LIST_MATERIAL_ART_NAME = 257;
	public const int LIST_SPELL_NAME = 258;
}
