/// <summary>
/// Which class serves which MENU_ID (from each class's m_type checks and the menus that open it).
/// </summary>
public partial class MenuManager
{
	/// <summary>
	/// Builds a new menu object on every call and passes the id along, so a class that serves
	/// several ids can act on the one it was given; an id with no case returns null.
	/// </summary>
	private static MenuBase CreateMenu(MENU_ID id)
	{
		switch (id)
		{
		case MENU_ID.TITLE:							return new Title(id);
		case MENU_ID.TITLE_NEW_GAME_PLUS:			return new MenuNewGamePlus(id);
		// Handover, item shop, art shop, strong art and warehouse tops all share one top-menu
		// class.
		case MENU_ID.TITLE_HANDOVER_TOP:
		case MENU_ID.SHOP_ITEM_TOP:
		case MENU_ID.SHOP_ART_TOP:
		case MENU_ID.STRONG_ART_TOP:
		case MENU_ID.WAREHOUSE_TOP:					return new MenuShopTop(id);
		// Save, load and handover slot lists share one class, and so do their confirmation steps
		// below.
		case MENU_ID.TITLE_HANDOVER_SELECT:
		case MENU_ID.SAVE_SELECT:
		case MENU_ID.LOAD_SELECT:					return new MenuSaveLoadSelect(id);
		case MENU_ID.TITLE_HANDOVER_CHECK:
		case MENU_ID.SAVE_CHECK:
		case MENU_ID.LOAD_CHECK:					return new MenuSaveLoadCheck(id);
		case MENU_ID.TITLE_MODE:					return new MenuTitleMode(id);
		case MENU_ID.TITLE_CHARA:					return new MenuTitleChara(id);
		case MENU_ID.TITLE_NAME:
		case MENU_ID.TITLE_STAR:					return new MenuTitleStar(id);
		case MENU_ID.TITLE_WEAPON:					return new MenuTitleWeapon(id);
		case MENU_ID.TITLE_CHECKSTATUS:				return new MenuTitleCheckStatus(id);
		case MENU_ID.LICENCE:						return new MenuLicence(id);
		case MENU_ID.MAIN:							return new MenuMain(id);
		// Every character-select step, including those in the art shops, uses MenuSub.
		case MENU_ID.CHARA_SELECT_STE:
		case MENU_ID.CHARA_SELECT_EQU:
		case MENU_ID.CHARA_SELECT_ART:
		case MENU_ID.CHARA_SELECT_TEC:
		case MENU_ID.SHOP_ART_BUY_CHARA:
		case MENU_ID.SHOP_ART_SEAL_CHARA:
		case MENU_ID.STRONG_ART_BUY_CHARA:			return new MenuSub(id);
		case MENU_ID.STATUS:						return new MenuStatus(id);
		case MENU_ID.EQUIP:							return new MenuEquip(id);
		case MENU_ID.EQUIP_SELECT:					return new MenuEquipSelect(id);
		// The art list also serves the seal list of the art shop.
		case MENU_ID.ART:
		case MENU_ID.SHOP_ART_SEAL_LIST:			return new MenuArt(id);
		case MENU_ID.TEC_SELECT_MODE:				return new MenuTecSelectMode(id);
		case MENU_ID.TEC:
		case MENU_ID.TEC_SEAL:						return new MenuTec(id);
		case MENU_ID.TEC_SELECT_TYPE:				return new MenuTecSelectType(id);
		case MENU_ID.TEC_SELECT:					return new MenuTecSelect(id);
		case MENU_ID.TEC_LEARNING:					return new MenuTecLearning(id);
		case MENU_ID.ITEM:							return new MenuItem(id);
		case MENU_ID.FORMATION:						return new MenuFormation(id);
		case MENU_ID.CONFIG:						return new MenuOption(id);
		case MENU_ID.CONFIG_COMMON:					return new MenuOptionCommon(id);
		case MENU_ID.CONFIG_WINDOW:					return new MenuConfigWindow(id);
		case MENU_ID.KEY_CONFIG:					return new MenuKeyConfig(id);
		case MENU_ID.SOUND:							return new MenuSound(id);
		case MENU_ID.GO_TITLE:						return new MenuGeneric(id);
		case MENU_ID.SCENARIO_TOP:					return new MenuScenarioTop(id);
		case MENU_ID.SCENARIO_MEMORY:				return new MenuScenarioMemory(id);
		case MENU_ID.SCENARIO_SELECT:				return new MenuScenarioSelect(id);
		case MENU_ID.SCENARIO_SELECT_AREA:
		case MENU_ID.SCENARIO_SELECT_OTHER:
		case MENU_ID.SCENARIO_SELECT_GOVERNMENT:	return new MenuScenarioSelectOther(id);
		case MENU_ID.SCENARIO:						return new MenuScenario(id);
		case MENU_ID.TOURNAMENT:					return new MenuTournament(id);
		case MENU_ID.TOURNAMENT_PREPARE:			return new MenuTournamentPrepare(id);
		case MENU_ID.COMBAT_BASE:					return new MenuCombatBase(id);
		// The combat preparation screens get one class each: formation and tactic slot menus and
		// their selection lists.
		case MENU_ID.COMBAT_READY:					return new MenuCombatReady(id);
		case MENU_ID.COMBAT_READY_FORM:				return new MenuCombatReadyFormation(id);
		case MENU_ID.COMBAT_READY_FORM_SELECT:		return new MenuCombatReadyFormationSelect(id);
		case MENU_ID.COMBAT_READY_TACT:				return new MenuCombatReadyTactics(id);
		case MENU_ID.COMBAT_READY_TACT_SELECT:		return new MenuCombatReadyTacticsSelect(id);
		case MENU_ID.COMBAT:						return new MenuCombat(id);
		case MENU_ID.COMBAT_INFO:					return new MenuCombatInfo(id);
		case MENU_ID.COMBAT_TACTICS:				return new MenuCombatTactics(id);
		// Buy and sell lists and their checks in the item shop are each served by a shared class.
		case MENU_ID.SHOP_ITEM_BUY_LIST:
		case MENU_ID.SHOP_ITEM_SELL_LIST:			return new MenuShopItemList(id);
		case MENU_ID.SHOP_ITEM_BUY_CHECK:
		case MENU_ID.SHOP_ITEM_SELL_CHECK:			return new MenuShopItemCheck(id);
		case MENU_ID.SHOP_ART_SELECT:
		case MENU_ID.STRONG_ART_SELECT:				return new MenuShopArtSelect(id);
		case MENU_ID.SHOP_ART_BUY_LIST:
		case MENU_ID.STRONG_ART_BUY_LIST:			return new MenuShopArtList(id);
		case MENU_ID.SHOP_ART_BUY_CHECK:
		case MENU_ID.SHOP_ART_SEAL_CHECK:
		case MENU_ID.STRONG_ART_BUY_CHECK:			return new MenuShopArtCheck(id);
		case MENU_ID.SHOP_ART_SEAL:					return new MenuShopArtsSeal(id);
		case MENU_ID.WAREHOUSE_DEPOSIT:
		case MENU_ID.WAREHOUSE_WITHDRAW:			return new MenuWarehousList(id);
		case MENU_ID.WAREHOUSE_WITHDRAW_SELECT:		return new MenuWarehousSelect(id);
		case MENU_ID.ACQUISITION_MAIN:				return new MenuAcquisitionMain(id);
		case MENU_ID.ACQUISITION_FUND:				return new MenuAcquisitionFund(id);
		case MENU_ID.ACQUISITION_FUND_GROUP:		return new MenuAcquisitionFundGroup(id);
		case MENU_ID.ACQUISITION_GROUP:				return new MenuAcquisitionGroup(id);
		case MENU_ID.ACQUISITION_TACTICS:			return new MenuAcquisitionTactics(id);
		case MENU_ID.ACQUISITION_SELF:				return new MenuAcquisitionSelf(id);
		case MENU_ID.TRADE_TOP:
		case MENU_ID.TRADE_TOP_NOT_WEIGHT:			return new MenuTradeTop(id);
		case MENU_ID.TRADE_PROPERTY_SELECT:			return new MenuTradePropertySelect(id);
		case MENU_ID.TRADE_PROPERTY:				return new MenuTradeProperty(id);
		case MENU_ID.TRADE_GROUPTEC_SELECT:			return new MenuTradeGroupTecSelect(id);
		case MENU_ID.TRADE_GROUPTEC:				return new MenuTradeGroupTec(id);
		case MENU_ID.TRADE_BEARDTEC:				return new MenuTradeBeardTec(id);
		// The rank table class serves both the table and the rank shown in the results.
		case MENU_ID.TRADE_RANKTABLE:
		case MENU_ID.TRADE_RESULT_RANK:				return new MenuTradeRankTable(id);
		case MENU_ID.TRADE_TOWNINFO:				return new MenuTradeTownInfo(id);
		case MENU_ID.TRADE_TRANSLINECHART:			return new MenuTradeTransLineChart(id);
		case MENU_ID.TRADE_PROPERTYACQUISITION:		return new MenuTradePropertyAcquisition(id);
		case MENU_ID.TRADE_ACQUISITIONCHECK:		return new MenuTradeAcquisitionCheck(id);
		case MENU_ID.TRADE_ALLIANCELIST:			return new MenuTradeAllianceList(id);
		case MENU_ID.TRADE_CHANGESECRETARY:			return new MenuTradeChangeSecretary(id);
		case MENU_ID.TRADE_RESULT:
		case MENU_ID.TRADE_RESULT_SECOND:			return new MenuTradeReult(id);
		case MENU_ID.TRADE_WORK:					return new MenuTradeWork(id);
		case MENU_ID.CONNECT_SELECT:				return new MenuConnectSelect(id);
		case MENU_ID.CONNECT:						return new MenuConnect(id);
		// Quit, sign-out and the storage or broken-save errors all open the same reset dialog
		// class.
		case MENU_ID.QUIT:
		case MENU_ID.UWP_SIGN_OUT:
		case MENU_ID.SAVE_STORAGE_ERROR:
		case MENU_ID.SAVE_BROKEN_ERROR:
		case MENU_ID.SAVE_BROKEN_ERROR_AUTO:		return new MenuResetDialog(id);
		}
		return null;
	}
}
