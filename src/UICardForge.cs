/*
 * Card forging panel. Opening it reopens the bag in locker mode, with a filter on CategoryFilter
 * Stage.e, so a card handed over from the bag lands in m_cardSlot. resetOther works out the next
 * level's material and count from the static ForgeRecipes table and the gold cost from formulas,
 * and it enables OK while the card is below its quality's cap. onOK checks material, gold and
 * HasEnoughCost before sending the request. The reply arrives through onNetProtocol and either
 * recomputes the panel or reloads the forged card from the returned bag slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Game;
using App.Display;
using App.Net;
using App.Codecs;
using App.PetPlacement;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UICardForge")]
public class UICardForge : IBaseUI<UICardForge>
{
	/// <summary>
	/// Rows are looked up by template apb - 1, so row order in the loaded file must follow apb
	/// values starting at 1.
	/// </summary>
	public static List<ForgeRecipe> ForgeRecipes = new List<ForgeRecipe>();

	public ItemSlot m_cardSlot;

	public ItemSlot m_stuffSlot;

	public UILabel m_tip;

	public UIButtonMessage m_btnOK;

	public UICheckbox m_forgeAutoBuy;

	public UIGroupSelectTab m_groupTabs;

	public static void loadCardForgeTable(StringReader reader)
	{
		// The list is cleared first, so a reload replaces all rows; a null reader leaves the table
		// empty.
		UICardForge.ForgeRecipes.Clear();
		if (reader != null)
		{
			string[] fields = null;
			// The first line is skipped as a header. Each later line is split on commas: column 1
			// becomes the material id through GameTime.F and column 2 the raw cost. Column 0 is
			// not read, so rows are kept in file order.
			reader.ReadLine();
			for (;;)
			{
				string text = reader.ReadLine();
				if (text == null)
				{
					break;
				}
				fields = text.Split(new char[]
				{
					','
				});
				ForgeRecipe item = new ForgeRecipe
				{
					ItemId = (UInt16)GameTime.F(fields[1]),
					Cost = Endpoint.ParseRaw(fields[2])
				};
				UICardForge.ForgeRecipes.Add(item);
			}
			reader.Close();
		}
	}

	/// <summary>
	/// Forge cap per quality value: A 0, a 5, B 10, b 15, C 20, anything else 0. A cap of 0 means a
	/// card of that quality can never be forged.
	/// </summary>
	public static int getMaxForgeCount(Width quality)
	{
		switch (quality)
		{
		case Width.A:
			return 0;
		case Width.a:
			return 5;
		case Width.B:
			return 10;
		case Width.b:
			return 15;
		case Width.C:
			return 20;
		default:
			return 0;
		}
	}

	/// <summary>
	/// 0.25 for Group.A, 0.15 for every other group.
	/// </summary>
	public static float getEquipForgeParam(Group group)
	{
		return (group == Group.A) ? 0.25f : 0.15f;
	}

	public static float getQualityForgeParam(Width quality)
	{
		// Linear in the quality's underlying value: 0 gives 0.6, 4 gives 1.0.
		return (float)((int)(quality + 1)) * 0.1f + 0.5f;
	}

	public static UInt16 getForgeStuffCost(Weight weight, Width quality, Group group, int forgeLevel)
	{
		// Only forgeLevel is used: (level + 4) / 5 rounds up to the next multiple of 5, so levels
		// 1..5 need 1, level 6 needs 2, level 20 needs 4, and level 0 needs 0.
		return (UInt16)((forgeLevel + 4) / 5);
	}

	/// <summary>
	/// The currency is always Priority2.a. For level 0 or below, Packed is left unset.
	/// </summary>
	public static Endpoint getForgeCost(Weight weight, Width quality, Group group, int forgeLevel)
	{
		Endpoint result = new Endpoint();
		result.Group = Priority2.a;
		if (forgeLevel > 0)
		{
			// Cost = round(level^1.67) x round(80000 x 0.6^(10 - weight) x equip x quality x 0.02)
			// x 50. With weight 10, Group.A and quality value 4, the inner term is 80000 x 0.25 x
			// 1.0 x 0.02 = 400. Level 1 then costs 1 x 400 x 50 = 20000, and level 2 (2^1.67
			// rounds to 3) costs 60000.
			float num = Mathf.RoundToInt(Mathf.Pow((float)forgeLevel, 1.67f));
			float num2 = 80000f * Mathf.Pow(0.6f, (float)(10 - (byte)weight));
			result.Packed = (uint)(num * (float)Mathf.RoundToInt(num2 * UICardForge.getEquipForgeParam(group) * UICardForge.getQualityForgeParam(quality) * 0.02f) * 50);
		}
		return result;
	}

	public static int calculateForgeAddition(Weight weight, Width quality, Group group, int forgeLevel, byte baseValue)
	{
		float power = Mathf.Pow((float)baseValue, 1.67f);
		// Result = max(1, floor(round(base^1.67 x 13.44) x level x 0.001)). For base 10 at level
		// 5: 46.77 x 13.44 rounds to 629, and 629 x 5 x 0.001 floors to 3. Weight, quality and
		// group do not affect the result.
		return Mathf.Max(1, Mathf.FloorToInt((float)Mathf.RoundToInt(power * 13.44f) * (float)forgeLevel * 0.001f));
	}

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
		// Registering for net events is what delivers the forge reply to onNetProtocol.
		MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
	}

	public override void reset(params object[] param)
	{
		Route bagType = Route.cItem;
		Scope bagPage = Scope.R0;
		// The bag keeps its current kind and page if it is showing; otherwise it opens the item
		// bag's first page.
		if (IBaseUI<UIBag>.isSimpleShow())
		{
			bagType = MonoSingleton<UIBag>.Instance.m_curBagType;
			bagPage = MonoSingleton<UIBag>.Instance.m_curBagPage;
		}
		// The locker is owned by this gameObject, so UIBag.Update drops locker mode once this
		// panel is deactivated. The fourth parameter, true, forces a full recompute in the bag.
		FilterGroup locker = new FilterGroup();
		locker.OwnerObject = base.gameObject;
		ItemFilter item = new ItemFilter
		{
			CategoryFilter = Stage.e
		};
		locker.Filters.Add(item);
		IBaseUI<UIBag>.simpleShow(new object[]
		{
			bagType,
			bagPage,
			locker,
			true
		});
		// Each open starts with an empty card slot.
		this.m_cardSlot.setData(null, null, StringTable.GetString230(), null, false);
		this.resetOther();
		// Tab 2 is this panel. Tab 0 is parked off-screen at x 99999, and tab 4 is shown only when
		// GetCurrentVipLevel().yg is true. The rest are laid out 105 units apart in the order 2,
		// 3, 1, 4.
		this.m_groupTabs.setSelectIndex(2, false);
		this.m_groupTabs.m_listItem[4].gameObject.SetActive(Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().yg);
		this.m_groupTabs.m_listItem[2].m_cachedTransform.localPosition = new Vector3(0f, 0f, 0f);
		this.m_groupTabs.m_listItem[3].m_cachedTransform.localPosition = new Vector3(105f, 0f, 0f);
		this.m_groupTabs.m_listItem[1].m_cachedTransform.localPosition = new Vector3(210f, 0f, 0f);
		this.m_groupTabs.m_listItem[4].m_cachedTransform.localPosition = new Vector3(315f, 0f, 0f);
		this.m_groupTabs.m_listItem[0].m_cachedTransform.localPosition = new Vector3(99999f, 0f, 0f);
	}

	private void resetOther()
	{
		string text = string.Empty;
		if (this.m_cardSlot.item == null)
		{
			text = StringTable.GetString231();
			this.m_stuffSlot.setData(null, null, StringTable.GetString232(), null, false);
		}
		else
		{
			ItemInstance item = this.m_cardSlot.item;
			ItemTemplate itemBase = this.m_cardSlot.itemBase;
			int forgeCount = (int)item.aah;
			int nextForgeCount = forgeCount + 1;
			int maxForgeCount = UICardForge.getMaxForgeCount(itemBase.aow);
			// Below the cap, the material comes from recipe row apb - 1 and its count from the
			// next level: forgeCount 5 means level 6 and 2 materials. A zero material id, or a
			// capped card, shows a different placeholder string and no material item.
			if (forgeCount < maxForgeCount)
			{
				UInt16 stuffId = UICardForge.ForgeRecipes[(int)(itemBase.apb - 1)].ItemId;
				if (stuffId != 0)
				{
					// This ItemInstance exists only to be displayed; it is built locally with the
					// material id and required count, not taken from the bag.
					ItemInstance stuffItem = new ItemInstance();
					stuffItem.aaa = stuffId;
					stuffItem.aag = UICardForge.getForgeStuffCost(itemBase.apb, itemBase.aow, itemBase.apg, nextForgeCount);
					stuffItem.A((int)stuffItem.aag);
					this.m_stuffSlot.setData(stuffItem, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(stuffId), StringTable.GetString232(), null, false);
				}
				else
				{
					this.m_stuffSlot.setData(null, null, StringTable.GetString233(), null, false);
				}
			}
			else
			{
				this.m_stuffSlot.setData(null, null, StringTable.GetString233(), null, false);
			}
			text += Singleton<BagManager>.Instance.BuildItemName(item, itemBase, true);
			text += StringTable.GetString234();
			text += StringTable.GetString235();
			// The tip shows current/max forge count, then either the next level's gold cost from
			// getForgeCost or a capped message.
			text += string.Format(StringTable.GetString236(), forgeCount, maxForgeCount);
			if (forgeCount < maxForgeCount)
			{
				text += StringTable.GetString237();
				text += string.Format(StringTable.GetString238(), Singleton<LinkTextFormatter>.Instance.FormatTimedValue(UICardForge.getForgeCost(itemBase.apb, itemBase.aow, itemBase.apg, nextForgeCount), false));
			}
			else
			{
				text += StringTable.GetString239();
			}
		}
		this.m_tip.text = text;
		// OK uses the same check that onOK repeats. The auto-buy box appears only when a material
		// item is shown, and it is loaded from AccountStore.tr.
		this.m_btnOK.setButtonDisable(!this.isCurCardCouldForge());
		this.m_forgeAutoBuy.gameObject.SetActive(this.m_stuffSlot.item != null);
		this.m_forgeAutoBuy.setChecked(Singleton<AccountStore>.Instance.tr, false);
	}

	private bool isCurCardCouldForge()
	{
		return this.m_cardSlot.item != null && this.m_cardSlot.itemBase != null && (int)this.m_cardSlot.item.aah < UICardForge.getMaxForgeCount(this.m_cardSlot.itemBase.aow);
	}

	public override void onNetProtocol(int sessionID, CommandCode nptype, object[] param)
	{
		if (!this.isShow())
		{
			return;
		}
		// Only CommandCode.aQ replies are handled, and only while the panel is shown.
		if (nptype != CommandCode.aQ)
		{
			return;
		}
		this.recvResult(param);
	}

	private void recvResult(object[] param)
	{
		// param[0] is a byte. 255 takes the reset path: resetOther re-enables OK and a tip is
		// shown. Any other value is the bag slot of the forged card, which is reloaded into the
		// card slot with an effect, a sound and a tip.
		byte result = (byte)param[0];
		if (result == 255)
		{
			this.resetOther();
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString242(), 28f);
		}
		else
		{
			this.putItem(Singleton<BagManager>.Instance.GetSlot((int)result));
			MonoSingleton<EffectMng>.Instance.generateEffect(StringTable.GetString240(), this.m_cardSlot.cacheTrans, 3f);
			MonoSingleton<AudioMng>.Instance.playUISE(MonoSingleton<AudioMng>.Instance.m_acDefaultSynthesis);
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString241(), 28f);
		}
	}

	private void onClose()
	{
		base.hide(new object[0]);
	}

	private void onRecvItemFromBag(ItemInstance bagItem)
	{
		this.putItem(bagItem);
	}

	private void putItem(ItemInstance bagItem)
	{
		// The bag slot of any card already held is redrawn with recompute on, before the card is
		// replaced.
		if (this.m_cardSlot.item != null)
		{
			MonoSingleton<UIBag>.Instance.refreshItemSlotGlobalIndex((int)this.m_cardSlot.item.aab, true);
		}
		if (bagItem != null)
		{
			// The source item gets A(B() - 1), and its slot is redrawn with recompute off, so the
			// redraw does not apply A(aag) over that value.
			bagItem.A((int)(bagItem.B() - 1));
			MonoSingleton<UIBag>.Instance.refreshItemSlotGlobalIndex((int)bagItem.aab, false);
			// The card slot is given the instance returned by A(), with aag set to 1 and A(1)
			// applied.
			ItemInstance card = bagItem.A();
			card.aag = 1;
			card.A(1);
			this.m_cardSlot.setData(card, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(bagItem.aaa), StringTable.GetString230(), null, false);
		}
		else
		{
			this.m_cardSlot.setData(null, null, StringTable.GetString230(), null, false);
		}
		this.resetOther();
	}

	private void onOK()
	{
		if (this.m_cardSlot.itemBase == null)
		{
			return;
		}
		if (!this.isCurCardCouldForge())
		{
			return;
		}
		ItemInstance item = this.m_cardSlot.item;
		ItemTemplate itemBase = this.m_cardSlot.itemBase;
		int forgeCount = (int)item.aah;
		int nextForgeCount = forgeCount + 1;
		// Material check: a zero stuffId skips it. If the bag holds fewer than stuffCost and the
		// auto-buy flag is set, money is checked for Cost.Packed x the full stuffCost in
		// Cost.Group (Packed 100 and 3 needed gives 300). Otherwise the item shortfall is checked.
		UInt16 stuffId = UICardForge.ForgeRecipes[(int)(itemBase.apb - 1)].ItemId;
		UInt16 stuffCost = UICardForge.getForgeStuffCost(itemBase.apb, itemBase.aow, itemBase.apg, nextForgeCount);
		if (stuffId != 0 && Singleton<BagManager>.Instance.GetItemCount(stuffId) < stuffCost)
		{
			if (Singleton<AccountStore>.Instance.tr)
			{
				Endpoint price = UICardForge.ForgeRecipes[(int)(itemBase.apb - 1)].Cost;
				if (!MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(price.Group, price.Packed * stuffCost, StringTable.GetString243()))
				{
					return;
				}
			}
			else if (!MonoSingleton<UIShare>.Instance.checkItemCostEnough(stuffId, stuffCost))
			{
				return;
			}
		}
		// The gold check uses the next level's cost, the same value shown in the tip.
		if (!MonoSingleton<UIShare>.Instance.checkMoneyCostEnoughEx(UICardForge.getForgeCost(itemBase.apb, itemBase.aow, itemBase.apg, nextForgeCount), string.Empty))
		{
			return;
		}
		if (!Singleton<BagManager>.Instance.HasEnoughCost(Route.cItem, 0, true))
		{
			return;
		}
		// The first bag slot holding the material is sent with the card's aab and a fixed 2 on
		// CommandCode.bn. OK stays disabled until a reply runs resetOther or reloads the card.
		byte stuffSlot = Singleton<BagManager>.Instance.FindFirstSlot(stuffId);
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.bn, new object[]
		{
			item.aab,
			(byte)2,
			stuffSlot,
			(byte)0
		});
		this.m_btnOK.setButtonDisable(true);
	}

	private void onForgeAutoBuy(bool check)
	{
		// The checkbox state is stored in AccountStore.tr, followed by the same B() call the bag's
		// settings use.
		Singleton<AccountStore>.Instance.tr = check;
		Singleton<AccountStore>.Instance.B();
	}

	private void onClickStuff(ItemSlot item)
	{
		// Shows only the description popup for the material or card, with no action options.
		if (item.itemBase != null)
		{
			UIShow.Options.reset();
			UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(item.item, item.itemBase, false, false, false);
			UIShow.Options.attachTarget = item.quality;
			if (item.itemBase.aov == Stage.F)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(item.itemBase.apg, true);
			}
			else if (item.itemBase.aov == Stage.e)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(item.item, item.itemBase, true);
			}
			IBaseUI<UIShow>.simpleShow(new object[0]);
		}
	}

	private void onSelectTab(int tabIndex)
	{
		// Each index opens a sibling panel; index 2 reopens this one.
		switch (tabIndex)
		{
		case 0:
			IBaseUI<UICardUpgrade>.simpleShow(new object[0]);
			break;
		case 1:
			IBaseUI<UICardSynthesis>.simpleShow(new object[0]);
			break;
		case 2:
			IBaseUI<UICardForge>.simpleShow(new object[0]);
			break;
		case 3:
			IBaseUI<UICardInlay>.simpleShow(new object[0]);
			break;
		case 4:
			IBaseUI<UIModifyPrefix>.simpleShow(new object[0]);
			break;
		}
	}
}
