/// <summary>
/// Menu button ids count up from 1000, so they never collide with the field button ids 100 to 102.
/// </summary>
internal enum MENU_BUTTON_ID {
	menu_status_kirikae_right = 1000,
	menu_status_kirikae_left,
	menu_chara_kirikae_right,
	menu_chara_kirikae_left,
	menu_itemlist_kirikae_right,
	menu_itemlist_kirikae_left,
	menu_return,
	menu_close,
	menu_irekae,
}
