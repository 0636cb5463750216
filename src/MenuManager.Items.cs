using System;

/// <summary>
/// 所持品・お金・倉庫
/// The bag is PartyWork._party_item_syurui (item ids) with _party_item_kazu (counts); a count of 0
/// is an empty slot and the filled slots stay packed at the front. _stock_item is the storehouse,
/// indexed by item id.
/// </summary>
public partial class MenuManager
{
	private const int ITEM_MAX = 99;

	/// <summary>
	/// Item kind by id range (see EquipSyouhinItem): 0-95 weapons (80-95 shields), 96-223 and
	/// 246-249 armour, the rest items.
	/// </summary>
	public static int GetItemTypeItemId(int itemId)
	{
		if (itemId < 0)
		{
			return (int)EquipSyouhinItem.ESI_NONE;
		}
		if (itemId < 80)
		{
			return (int)EquipSyouhinItem.ESI_WEAPON;
		}
		if (itemId < 96)
		{
			return (int)EquipSyouhinItem.ESI_SHIELD;
		}
		if (itemId < 224 || (itemId >= 246 && itemId <= 249))
		{
			return (int)EquipSyouhinItem.ESI_ARMOR;
		}
		return (int)EquipSyouhinItem.ESI_ITEM;
	}

	public static string GetItemIconPath(int itemId)
	{
		return "menu/menu/item_" + DataTable.item_basic_data_table[itemId]._kind_id.ToString("00") + ".png";
	}

	public static int GetItemListNum()
	{
		int num = 0;
		foreach (int kazu in GameCore.m_partyWork._party_item_kazu)
		{
			if (kazu > 0)
			{
				num++;
			}
		}
		return num;
	}

	public static int GetItemId(int idx)
	{
		return GameCore.m_partyWork._party_item_syurui[idx];
	}

	public static int GetItemType(int idx)
	{
		return GetItemTypeItemId(GetItemId(idx));
	}

	// 所持品の中の位置（なければ -1）
	public static int GetItemIdx(int itemId)
	{
		PartyWork pw = GameCore.m_partyWork;
		for (int i = 0; i < pw._party_item_syurui.Length; i++)
		{
			if (pw._party_item_syurui[i] == itemId && pw._party_item_kazu[i] > 0)
			{
				return i;
			}
		}
		return -1;
	}

	public static int GetItemNum(int itemId)
	{
		int idx = GetItemIdx(itemId);
		return (idx < 0) ? 0 : GameCore.m_partyWork._party_item_kazu[idx];
	}

	// 修行場データの番号（なければ -1）
	public static int GetItemIdByStudioID(int itemId)
	{
		ItemStudioData[] data = ShopData.itemStudioData;
		for (int i = 0; i < data.Length; i++)
		{
			if (data[i].itemId - 1 == itemId)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Fills an item's explanation: names hold three label/value pairs (attack, or defence and
	/// magic defence, each with its CMD caption) and then three explanation lines, which it shows;
	/// unused pairs are hidden.
	/// </summary>
	public static void SetItemExplain(MenuWindow window, int itemId, string[] names)
	{
		int[] values = new int[0];
		int[] captions = new int[0];
		switch ((EquipSyouhinItem)GetItemTypeItemId(itemId))
		{
		case EquipSyouhinItem.ESI_WEAPON:
			GetWeaponATK(itemId, out int atk);
			values = new int[] { atk };
			captions = new int[] { 490 };	//攻撃力
			break;
		case EquipSyouhinItem.ESI_SHIELD:
		case EquipSyouhinItem.ESI_ARMOR:
			GetArmorDEF(itemId, out int def, out int mdef);
			values = new int[] { def, mdef };
			captions = new int[] { 491, 492 };	//防御力、魔法防御力
			break;
		}
		for (int i = 0; i < 3; i++)
		{
			MenuObjectFont label = window.GetMenuObject<MenuObjectFont>(names[i * 2]);
			MenuObjectFont value = window.GetMenuObject<MenuObjectFont>(names[i * 2 + 1]);
			label.SetVisible(i < values.Length);
			value.SetVisible(i < values.Length);
			if (i < values.Length)
			{
				label.SetMenuListText(MenuSheetType.CMD, captions[i]);
				value.SetText(values[i].ToString());
			}
		}
		string[] lines = (itemId < 0) ? new string[0] : MenuListText.GetText(MenuSheetType.ITEM_EX, itemId + 1).Split('\n');
		for (int i = 0; i < 3; i++)
		{
			MenuObjectFont line = window.GetMenuObject<MenuObjectFont>(names[6 + i]);
			line.SetText((i < lines.Length) ? lines[i] : string.Empty);
			line.SetVisible(true);
		}
	}

	//--------------------------
	// 所持品の操作
	// 空き（個数0）を詰める
	public static void CheckFreeSpaceItemListPack()
	{
		PartyWork pw = GameCore.m_partyWork;
		int n = 0;
		for (int i = 0; i < pw._party_item_kazu.Length; i++)
		{
			if (pw._party_item_kazu[i] > 0)
			{
				pw._party_item_syurui[n] = pw._party_item_syurui[i];
				pw._party_item_kazu[n++] = pw._party_item_kazu[i];
			}
		}
		for (; n < pw._party_item_kazu.Length; n++)
		{
			pw._party_item_syurui[n] = 0;
			pw._party_item_kazu[n] = 0;
		}
	}

	// idx の欄を取り除いて詰める
	public static void ItemListPack(int idx)
	{
		GameCore.m_partyWork._party_item_kazu[idx] = 0;
		CheckFreeSpaceItemListPack();
	}

	public static void ItemThrow(int idx)
	{
		ItemListPack(idx);
	}

	public static void ChangeItem(int idx0, int idx1)
	{
		Swap(GameCore.m_partyWork._party_item_syurui, idx0, idx1);
		Swap(GameCore.m_partyWork._party_item_kazu, idx0, idx1);
	}

	// 入りきらない分は倉庫へ
	public static void ItemGet(int itemId, int num)
	{
		for (int i = 0; i < num; i++)
		{
			GameCore.m_partyWork.add_item_to_backpack_to_stock(itemId);
		}
	}

	public static void ItemDecrease(int itemId, int num)
	{
		int idx = GetItemIdx(itemId);
		PartyWork pw = GameCore.m_partyWork;
		pw._party_item_kazu[idx] = Math.Max(pw._party_item_kazu[idx] - num, 0);
		CheckFreeSpaceItemListPack();
	}

	public static void ReduceMoney(int money)
	{
		GameCore.m_partyWork._party_money -= money;
	}

	public static void IncreaseMoney(int money)
	{
		GameCore.m_partyWork._party_money += money;
	}

	//--------------------------
	// 倉庫
	/// <summary>
	/// Moves num of the bag slot idx into the storehouse; false when the bag holds fewer or the
	/// store is full. With isPack an emptied slot is packed away.
	/// </summary>
	public static bool WarehouseDepositIemIdx(int idx, bool isPack, int num)
	{
		PartyWork pw = GameCore.m_partyWork;
		int itemId = pw._party_item_syurui[idx];
		if (pw._party_item_kazu[idx] < num || pw._stock_item[itemId] + num > ITEM_MAX)
		{
			return false;
		}
		pw._party_item_kazu[idx] -= num;
		pw._stock_item[itemId] += num;
		if (isPack)
		{
			CheckFreeSpaceItemListPack();
		}
		return true;
	}

	// 倉庫から一つ取り出す
	public static bool WarehousePull(int itemId)
	{
		PartyWork pw = GameCore.m_partyWork;
		if (pw._stock_item[itemId] <= 0 || pw.add_item_to_backpack(itemId) != 0)
		{
			return false;
		}
		pw._stock_item[itemId]--;
		return true;
	}
}
