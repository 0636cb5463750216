// Stand-in for NGUI's NGUIText: only the colour id the game's trade menus pass to
// MenuObjectFont.SetColor(int).
public static class NGUIText
{
	public static class ColorType
	{
		/// <summary>
		/// Colour of the menus' page numbers: the sibling menus colour the same labels
		/// ("sttxt_page_R", "sttxt_pagex_R") with SetColor(7), MenuObjectFont.LIGHT_BLUE.
		/// </summary>
		public const int MENU_BASE = 7;
	}
}
