/// <summary>
/// Field button ids start at 100: menu 100, world 101 and dash 102.
/// </summary>
internal enum FIELD_BUTTON_ID {
	field_menu_button = 100,
	field_world_button,
	field_dash_button,
}
