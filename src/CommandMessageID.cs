/// <summary>
/// Row ids of the command sheet (MenuListText sheet 13) that the storehouse menu shows.
/// </summary>
public enum CommandMessageID {
	CMNMSG_STORAGE_1 = 455,
	CMNMSG_STORAGE_2 = 163,
	CMNMSG_STORAGE_3 = 164,
}
