/// <summary>
/// Row ids of the command sheet (MenuListText sheet 13) that the storehouse menu shows for its three
/// categories (MenuWarehousList.menu_type: weapons and shields, armour, items) in place of its layout's texts.
/// </summary>
public enum CommandMessageID {
	CMNMSG_STORAGE_1 = 874,
	CMNMSG_STORAGE_2 = 875,
	CMNMSG_STORAGE_3 = 876,
}
