/*
 * Runs a card upgrade panel with five slots: slot 0 holds the main item and slots 1 to 4 hold
 * materials. Items come from the bag shown beside the panel through onRecvItemFromBag, which
 * reserves one unit by lowering the bag item's temp count; onPopItemToBag gives it back. After
 * every change, resetOther recomputes the success rate, the protection cost and whether OK is
 * enabled. onOK sends the five bag indices and the protection flag, and recvResult refills the
 * slots from the server reply and shows whether the upgrade succeeded.
 */
using UnityEngine;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;



[AddComponentMenu("Scripts/GUI/Single/UICardUpgrade")]
public class UICardUpgrade : IBaseUI<UICardUpgrade>
{
	public UIGroupSelectTab m_groupTabs;
	public ItemSlot[] m_stuffSlot;
	public UILabel m_labelSuccRate;
	public UICheckbox m_safeScroll;
	public UILabel m_labelSafe;
	public UIButtonMessage m_btnOK;

	/// <summary>
	/// Weapons give 0.25 and every other group gives 0.15; the value only scales the protection
	/// cost.
	/// </summary>
	public static float getEquipUpgradeParam(Group stype)
	{
		return stype == Group.Weapon ? 0.25f : 0.15f;
	}

	/// <summary>
	/// Each material adds up to 0.25, halved for every Element step the main item is above it and
	/// multiplied by 0.2 for every Material step. Example: main Element 5 and Material 2 with a
	/// material at Element 3 and Material 2 gives 0.25 × 0.25 × 1 = 0.0625. The sum can pass 1, so
	/// resetOther caps the shown rate. If any template is null the result is 0.
	/// </summary>
	public static float getUpgradeSuccRate(ItemTemplate baseA, ItemTemplate baseB, ItemTemplate baseC, ItemTemplate baseD, ItemTemplate baseE, bool safeScroll)
	{
		if (baseA != null && baseB != null && baseC != null && baseD != null && baseE != null)
		{
			float num = 0f;
			// Byte values are subtracted as ints, so differences can be negative. Only the Element
			// gap is clamped at 0, so a material with a higher Material raises its term above 0.25
			// (0.2^-1 = 5).
			num += 0.25f * Mathf.Pow(0.5f, (float)Mathf.Max(0, (byte)baseA.Element - (byte)baseB.Element)) * Mathf.Pow(0.2f, (float)((byte)baseA.Material - (byte)baseB.Material));
			num += 0.25f * Mathf.Pow(0.5f, (float)Mathf.Max(0, (byte)baseA.Element - (byte)baseC.Element)) * Mathf.Pow(0.2f, (float)((byte)baseA.Material - (byte)baseC.Material));
			num += 0.25f * Mathf.Pow(0.5f, (float)Mathf.Max(0, (byte)baseA.Element - (byte)baseD.Element)) * Mathf.Pow(0.2f, (float)((byte)baseA.Material - (byte)baseD.Material));
			num += 0.25f * Mathf.Pow(0.5f, (float)Mathf.Max(0, (byte)baseA.Element - (byte)baseE.Element)) * Mathf.Pow(0.2f, (float)((byte)baseA.Material - (byte)baseE.Material));
			if (safeScroll)
			{
				// Protection multiplies the rate by 1.25, so 0.6 becomes 0.75.
				num += num * 0.25f;
			}
			return num;
		}
		else
		{
			return 0f;
		}
	}

	/// <summary>
	/// The cost is 500 × 0.6^(10 − Element) × group factor × Material, rounded up, then ×10 and +5.
	/// Example: an Element 10 weapon with Material 2 gives 125 × 2 = 250, then 2500, then 2505.
	/// Null data returns an endpoint with only Group set.
	/// </summary>
	public static Endpoint getUseSafeScrollCost(ItemTemplate data)
	{
		Endpoint moneyData = new Endpoint();
		moneyData.Group = Priority2.eDiamonds;
		if (data != null)
		{
			float num = 500f * Mathf.Pow(0.6f, (float)(10 - (byte)data.Element)) * getEquipUpgradeParam(data.Effect);
			moneyData.Packed = (uint)(Mathf.CeilToInt(num * (byte)data.Material) * 10);
			moneyData.Packed += 5u;
		}
		return moneyData;
	}

	private void Start()
	{
		// Registering for net events is what routes server replies to onNetProtocol.
		UIManager.Instance.regeditSceneReleaseUI(base.gameObject);
		NetMng.Instance.regeditNetEvent(this);
	}

	/// <summary>
	/// Empties the slots and opens the bag limited to equip items of every rank. The bag keeps its
	/// current type and page if it is already open.
	/// </summary>
	public override void reset(params object[] args)
	{
		clear();
		Route curBagType = Route.Bag;
		Scope curBagPage = Scope.Equip;
		if (IBaseUI<UIBag>.isSimpleShow())
		{
			curBagType = UIBag.Instance.m_curBagType;
			curBagPage = UIBag.Instance.m_curBagPage;
		}
		FilterGroup bagLocker = new FilterGroup();
		bagLocker.OwnerObject = base.gameObject;
		FilterGroup bagLocker2 = bagLocker;
		ItemFilter item = new ItemFilter
		{
			CategoryFilter = Stage.Equip,
			MinRank = Width.Lowest,
			MaxRank = Width.Highest
		};
		bagLocker2.Filters.Add(item);
		IBaseUI<UIBag>.simpleShow(curBagType, curBagPage, bagLocker, true);
		resetOther();
		m_groupTabs.setSelectIndex(0);
		// Tab 4 is visible only when the VIP config switch allows it.
		m_groupTabs.m_listItem[4].gameObject.SetActive(Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().cfgSwitchEvent);
		// Places tabs 2, 3, 1 and 4 105 units apart and moves tab 0, this screen, far off-screen
		// instead of deactivating it.
		m_groupTabs.m_listItem[2].m_cachedTransform.localPosition = new Vector3(0f, 0f, 0f);
		m_groupTabs.m_listItem[3].m_cachedTransform.localPosition = new Vector3(105f, 0f, 0f);
		m_groupTabs.m_listItem[1].m_cachedTransform.localPosition = new Vector3(210f, 0f, 0f);
		m_groupTabs.m_listItem[4].m_cachedTransform.localPosition = new Vector3(315f, 0f, 0f);
		m_groupTabs.m_listItem[0].m_cachedTransform.localPosition = new Vector3(99999f, 0f, 0f);
	}

	private void resetOther()
	{
		int num = 0;
		for (int i = 0; i < 5; i++)
		{
			if (m_stuffSlot[i].itemBase != null)
			{
				num++;
			}
		}
		// The percentage and the protection amount appear only when all five slots are filled; the
		// cost is based on the main item.
		if (num == 5)
		{
			float upgradeSuccRate = getUpgradeSuccRate(m_stuffSlot[0].itemBase, m_stuffSlot[1].itemBase, m_stuffSlot[2].itemBase, m_stuffSlot[3].itemBase, m_stuffSlot[4].itemBase, m_safeScroll.isChecked);
			m_labelSuccRate.text = string.Format(StringTable.GetString266(), Mathf.Min(100f, upgradeSuccRate * 100f));
			Endpoint useSafeScrollCost = getUseSafeScrollCost(m_stuffSlot[0].itemBase);
			m_labelSafe.text = string.Format(StringTable.GetString267(), Singleton<LinkTextFormatter>.Instance.FormatTimedValue(useSafeScrollCost, false));
		}
		else
		{
			if (m_stuffSlot[0].itemBase != null)
			{
				// A main item with Material above 3 gets its own prompt, and onRecvItemFromBag
				// uses the same threshold to refuse materials.
				if ((byte)m_stuffSlot[0].itemBase.Material > 3)
				{
					m_labelSuccRate.text = StringTable.GetString268();
				}
				else
				{
					m_labelSuccRate.text = StringTable.GetString269();
				}
			}
			else
			{
				m_labelSuccRate.text = StringTable.GetString270();
			}
			// While slots are empty, the label shows the diamond currency name in place of an
			// amount.
			m_labelSafe.text = string.Format(StringTable.GetString267(), Singleton<BagManager>.Instance.GetCurrencyName(Priority2.eDiamonds));
		}
		m_btnOK.setButtonDisable(num < 5);
		if (Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().cfgSwitchUpgradeScrollProtect)
		{
			m_safeScroll.gameObject.SetActive(true);
		}
		else
		{
			// The box is unchecked before it is hidden, so a hidden box cannot keep isChecked true
			// for the rate bonus or the extra cost in onOK.
			m_safeScroll.setChecked(false, false);
			m_safeScroll.gameObject.SetActive(false);
		}
	}

	public override void clear(params object[] args)
	{
		base.clear(args);
		for (int i = 0; i < 5; i++)
		{
			// Slot 0 gets a different placeholder text from the material slots.
			m_stuffSlot[i].setData(null, null, (i == 0) ? StringTable.GetString271() : StringTable.GetString272(), null, false);
		}
	}

	public override void onNetProtocol(int head, CommandCode protocol, object[] body)
	{
		// Replies that arrive while the panel is hidden are dropped.
		if (!isShow())
		{
			return;
		}
		switch (protocol)
		{
		case CommandCode.eCardUpgradeRecv:
			recvResult(body);
			break;
		}
	}

	/// <summary>
	/// body[0] to body[4] are bag indices, where 255 means empty, and body[5] is the success flag.
	/// Items that still exist are reserved and shown in their slots again.
	/// </summary>
	private void recvResult(object[] body)
	{
		Singleton<BagManager>.Instance.RefreshDurability();
		for (int i = 0; i < 5; i++)
		{
			byte index = (byte)body[i];
			ItemInstance simpleItem = null;
			if (index != 255)
			{
				simpleItem = Singleton<BagManager>.Instance.GetSlot(index);
			}
			if (simpleItem != null)
			{
				// This reserves one unit the same way onRecvItemFromBag does, so the bag count
				// matches the slot again.
				simpleItem.SetTempCount(simpleItem.TempCount() - 1);
				UIBag.Instance.refreshItemSlotGlobalIndex(simpleItem.Grade, false);
				ItemInstance itemData = simpleItem.Clone();
				itemData.MaxTempCount = 1;
				itemData.SetTempCount(1);
				m_stuffSlot[i].setData(itemData, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(simpleItem.Level), (i == 0) ? StringTable.GetString271() : StringTable.GetString272(), null, false);
			}
			else
			{
				m_stuffSlot[i].setData(null, null, (i == 0) ? StringTable.GetString271() : StringTable.GetString272(), null, false);
			}
		}
		bool flag = (bool)body[5];
		if (flag)
		{
			EffectMng.Instance.generateEffect(StringTable.GetString240(), m_stuffSlot[0].cacheTrans, 3f);
			AudioMng.Instance.playUISE(AudioMng.Instance.m_acDefaultSynthesis);
			Text2DMng.Instance.addText2DTip(StringTable.GetString273(), 28f);
		}
		else
		{
			Text2DMng.Instance.addText2DTip(StringTable.GetString274(), 28f);
		}
		// This also enables OK again when all five slots came back filled.
		resetOther();
	}

	private void onClose()
	{
		hide();
	}

	/// <summary>
	/// Fills the first empty slot. Materials are refused while the main item's Material is above 3,
	/// and a full panel shows a tip instead.
	/// </summary>
	private void onRecvItemFromBag(ItemInstance simpleItem)
	{
		for (int i = 0; i < 5; i++)
		{
			if (m_stuffSlot[i].itemBase != null)
			{
				continue;
			}
			if (i > 0 && m_stuffSlot[0].itemBase != null && (byte)m_stuffSlot[0].itemBase.Material > 3)
			{
				Text2DMng.Instance.addText2DTip(StringTable.GetString275(), 28f);
				return;
			}
			// One unit is taken from the bag's temp count, and the slot gets a clone holding
			// exactly one.
			simpleItem.SetTempCount(simpleItem.TempCount() - 1);
			UIBag.Instance.refreshItemSlotGlobalIndex(simpleItem.Grade, false);
			ItemInstance itemData = simpleItem.Clone();
			itemData.MaxTempCount = 1;
			itemData.SetTempCount(1);
			m_stuffSlot[i].setData(itemData, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(simpleItem.Level), (i == 0) ? StringTable.GetString271() : StringTable.GetString272(), null, false);
			resetOther();
			// The bag filter is narrowed to items sharing the Effect of the item just placed.
			UIBag.Instance.m_bagLocker.Clear();
			ItemFilter item = new ItemFilter
			{
				CategoryFilter = Stage.Equip,
				MinRank = Width.Lowest,
				MaxRank = Width.Highest,
				TemplateFilter = m_stuffSlot[i].itemBase.Effect
			};
			UIBag.Instance.m_bagLocker.Filters.Add(item);
			UIBag.Instance.refreshAllItemSlot();
			return;
		}
		Text2DMng.Instance.addText2DTip(StringTable.GetString263(), 28f);
	}

	private void onClickStuff(ItemSlot itemSlot)
	{
		if (itemSlot.item != null)
		{
			UIShow.Options.reset();
			UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(itemSlot.item, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemSlot.item.Level), false, false, false);
			UIShow.Options.attachTarget = itemSlot.quality;
			if (itemSlot.itemBase.Category == Stage.Card)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(itemSlot.itemBase.Effect, true);
			}
			else if (itemSlot.itemBase.Category == Stage.Equip)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(itemSlot.item, itemSlot.itemBase, true);
			}
			UIShow.Options.addOption(StringTable.GetString264(), base.gameObject, StringTable.GetString265(), itemSlot, true);
			IBaseUI<UIShow>.simpleShow();
		}
	}

	/// <summary>
	/// Finds the bag item by its Grade index and gives back the reserved unit.
	/// </summary>
	private void onPopItemToBag(ItemSlot itemSlot)
	{
		if (itemSlot.item != null)
		{
			ItemInstance bagWithGlobal = Singleton<BagManager>.Instance.GetSlot(itemSlot.item.Grade);
			if (bagWithGlobal != null)
			{
				bagWithGlobal.SetTempCount(bagWithGlobal.TempCount() + 1);
				UIBag.Instance.refreshItemSlotGlobalIndex(bagWithGlobal.Grade, false);
			}
			itemSlot.setData(null, null, (itemSlot.Equals(m_stuffSlot[0]) ? StringTable.GetString271() : StringTable.GetString272()), null, false);
			resetOther();
			for (int i = 0; i < 5; i++)
			{
				if (m_stuffSlot[i].itemBase != null)
				{
					return;
				}
			}
			// The open equip filter comes back only after every slot is empty.
			UIBag.Instance.m_bagLocker.Clear();
			ItemFilter item = new ItemFilter
			{
				CategoryFilter = Stage.Equip,
				MinRank = Width.Lowest,
				MaxRank = Width.Highest
			};
			UIBag.Instance.m_bagLocker.Filters.Add(item);
			UIBag.Instance.refreshAllItemSlot();
		}
	}

	private void onUseSafeScroll(bool isChecked)
	{
		resetOther();
	}

	private void onOK()
	{
		// If either check fails, nothing is sent.
		if (!Singleton<BagManager>.Instance.HasEnoughCost(Route.Bag, 0, true))
		{
			return;
		}
		if (m_safeScroll.isChecked && !UIShare.Instance.checkMoneyCostEnoughEx(getUseSafeScrollCost(m_stuffSlot[0].itemBase), string.Empty))
		{
			return;
		}
		// Grade is the bag index, which the reply sends back. All five items exist here because OK
		// stays disabled until every slot is filled.
		NetMng.Instance.m_tcpSession.Send(CommandCode.eCardUpgradeSend, m_stuffSlot[0].item.Grade, m_stuffSlot[1].item.Grade, m_stuffSlot[2].item.Grade, m_stuffSlot[3].item.Grade, m_stuffSlot[4].item.Grade, (byte)(m_safeScroll.isChecked ? 1 : 0));
		// The button stays disabled until recvResult calls resetOther.
		m_btnOK.setButtonDisable(true);
	}

	/// <summary>
	/// Each tab index opens a forge screen, and index 0 reopens this one.
	/// </summary>
	private void onSelectTab(int index)
	{
		switch (index)
		{
		case 0:
			UICardUpgrade.simpleShow();
			break;
		case 1:
			UICardSynthesis.simpleShow();
			break;
		case 2:
			UICardForge.simpleShow();
			break;
		case 3:
			UICardInlay.simpleShow();
			break;
		case 4:
			UIModifyPrefix.simpleShow();
			break;
		}
	}
}
