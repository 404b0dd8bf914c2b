/*
 * Drives the in-battle screen: the round counter, the skill and item shortcut bars, the auto-fight
 * toggle, the buttons that open other panels, and a timed result banner built from per-digit word
 * tables. The bars are rebuilt from FightMng and BagManager data whenever reset runs. Update then
 * polls FightMng each frame: it relabels the round when the round changes, and it fades the
 * shortcuts in or out when the fight stage changes. playAbyssResult starts the banner. Update
 * hides the banner after three seconds, and reset uses m_abyssStartTime to decide whether the
 * banner or the ready label should be visible.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;
using App.PetPlacement;
using App.Codecs;
using App.Net;
using App.Display;
using StringResources;


namespace App.Display
{
	public static class NumberFormatter
	{
		/// <summary>
		/// Each table holds twelve entries. Indexes 0 to 9 are the strings for the digits, index 10
		/// is the prefix for positive values and index 11 is the prefix for negative values.
		/// </summary>
		public static string[] NumberWordsPrimary = new string[]{
		StringTable.GetString329(),
		StringTable.GetString330(),
		StringTable.GetString331(),
		StringTable.GetString332(),
		StringTable.GetString333(),
		StringTable.GetString334(),
		StringTable.GetString335(),
		StringTable.GetString336(),
		StringTable.GetString337(),
		StringTable.GetString338(),
		string.Empty,
		string.Empty,
	};

		public static string[] NumberWordsSecondary = new string[]{
		StringTable.GetString339(),
		StringTable.GetString340(),
		StringTable.GetString341(),
		StringTable.GetString342(),
		StringTable.GetString343(),
		StringTable.GetString344(),
		StringTable.GetString345(),
		StringTable.GetString346(),
		StringTable.GetString347(),
		StringTable.GetString348(),
		string.Empty,
		string.Empty,
	};

		public static string[] NumberWordsTertiary = new string[]{
		StringTable.GetString349(),
		StringTable.GetString350(),
		StringTable.GetString351(),
		StringTable.GetString352(),
		StringTable.GetString353(),
		StringTable.GetString354(),
		StringTable.GetString355(),
		StringTable.GetString356(),
		StringTable.GetString357(),
		StringTable.GetString358(),
		string.Empty,
		string.Empty,
	};

		public static string[] NumberWordsQuaternary = new string[]{
		StringTable.GetString359(),
		StringTable.GetString360(),
		StringTable.GetString361(),
		StringTable.GetString362(),
		StringTable.GetString363(),
		StringTable.GetString364(),
		StringTable.GetString365(),
		StringTable.GetString366(),
		StringTable.GetString367(),
		StringTable.GetString368(),
		StringTable.GetString152(),
		StringTable.GetString369(),
	};

		public static string PrimaryLabel = StringTable.GetString370();
		public static string SecondaryLabel = StringTable.GetString371();

		/// <summary>
		/// Builds the text from the least significant digit upward, prepending each digit's word,
		/// then prepends the sign entry. For example, 305 gives
		/// words[10]+words[3]+words[0]+words[5], and -42 gives words[11]+words[4]+words[2]. Zero
		/// returns an empty string rather than words[0].
		/// </summary>
		public static string FormatNumber(int value, string[] words)
		{
			if (value != 0) {
				string text = string.Empty;
				for (int rest = Mathf.Abs(value); rest > 0; rest /= 10) {
					text = words [rest % 10] + text;
				}
				return (value <= 0) ? (words [11] + text) : (words [10] + text);
			}
			return string.Empty;
		}
	}

	public class SlotView
	{
		public Transform Root;
		public UIButtonMessage ButtonMessage;
		public UISprite Icon;
		public UILabel Label;
		public ushort Id;

		/// <summary>
		/// Takes the first UIButtonMessage, UISprite and UILabel found under root, so the prefab
		/// must contain each of them before Refresh runs.
		/// </summary>
		public SlotView(ushort id, GameObject root)
		{
			this.Root = root.transform;
			this.ButtonMessage = root.GetComponentInChildren<UIButtonMessage>();
			this.Icon = root.GetComponentInChildren<UISprite>();
			this.Label = root.GetComponentInChildren<UILabel>();
			this.Refresh(id);
		}

		/// <summary>
		/// Id 0 means an empty slot, and its root is deactivated. Any other id shows the item's
		/// sprite name and owned count from BagManager.
		/// </summary>
		public void Refresh(ushort id)
		{
			this.Id = id;
			if (id == 0) {
				this.Root.gameObject.SetActive(false);
			}
			else {
				this.Root.gameObject.SetActive(true);
				this.Icon.spriteName = Singleton<BagManager>.Instance.GetItemName(id);
				this.Label.text = Singleton<BagManager>.Instance.GetItemCount(id).ToString();
			}
		}
	}
}

[AddComponentMenu("Scripts/GUI/Single/UIFight")]
public class UIFight : IBaseUI<UIFight>
{
	/// <summary>
	/// These three constants name the same durations that Update and playAbyssResult write out as
	/// literals: 0.5 s spring, 2 s hold, 0.5 s fade.
	/// </summary>
	private const float AbyssResultSpringTime = 0.5f;

	private const float AbyssResultFixTime = 2f;

	private const float AbyssResultFadeOutTime = 0.5f;

	public UILabel m_labelRound;

	public UILabel m_labelReadyTime;

	public UICheckbox m_checkAutoFight;

	private float m_shortcutStartTempAlpha;

	public float m_shortcutShowSmoothTime = 0.3f;

	private float m_shortcutShowStartTime = -1f;

	public List<SkillShortcut> m_listSkillShortcut = new List<SkillShortcut>();

	public List<ItemSlot> m_listItemShortcut = new List<ItemSlot>();

	/// <summary>
	/// Starting at -1 makes the first Update always write the round label.
	/// </summary>
	private int m_lastRound = -1;

	private Block m_lastFrameFightStage;

	public Transform m_skillShortcutListGroup;

	public UIDraggablePanel m_skillShortcutListPanel;

	public Transform m_itemShortcutListGroup;

	public UIDraggablePanel m_itemShortcutListPanel;

	private SelectedEffect m_selectedEffect;

	public Transform m_abyssResultTrans;

	public UISprite m_abyssResultBack;

	public UILabel m_abyssResultLabel;

	/// <summary>
	/// A value above zero means the banner is playing. -999 is the idle marker that Update restores
	/// after the banner ends.
	/// </summary>
	private float m_abyssStartTime = -999f;

	public Transform m_leftBottomShortcuts;

	public UIButtonMessage m_bagBtn;

	public UIButtonMessage m_socialBtn;

	public UIButtonMessage m_storeBtn;

	public Transform m_escapeShortcuts;

	public UISprite m_escapeShortcutsBg;

	protected override void Awake()
	{
		base.Awake();
		m_selectedEffect = SelectedEffect.createParticle(null, StringTable.GetString183());
		// The banner starts hidden. Only playAbyssResult turns it on.
		m_abyssResultTrans.gameObject.SetActive(false);
		m_abyssStartTime = -999f;
	}

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}

	public override void reset(params object[] args)
	{
		// When reset runs during a banner, the banner stays visible and the ready label stays
		// hidden until Update ends the banner.
		if (m_abyssStartTime > 0f) {
			m_abyssResultTrans.gameObject.SetActive(true);
			m_labelReadyTime.gameObject.SetActive(false);
		}
		else {
			m_abyssResultTrans.gameObject.SetActive(false);
			m_labelReadyTime.gameObject.SetActive(true);
		}
		m_labelReadyTime.text = string.Empty;
		resetSkillShortcuts();
		resetItemShortcuts();
		m_checkAutoFight.setChecked(MonoSingleton<FightMng>.Instance.m_autoFight, false);
		SceneConfig sceneConfig = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(MonoSingleton<SceneMng>.Instance.m_curSceneID);
		MonoSingleton<AudioMng>.Instance.playBG(sceneConfig.c);
	}

	/// <summary>
	/// Refills FightMng's shared skill list in this order: skills for the local player's vocation,
	/// then skills for vocation 0, then the current skill if there is one. The shortcut pool only
	/// grows. New shortcuts are placed 70 units apart on x. Surplus shortcuts are cleared with zero
	/// data rather than destroyed.
	/// </summary>
	public void resetSkillShortcuts(bool resetDrag = true)
	{
		FightObj localPlayerFighter = MonoSingleton<FightMng>.Instance.LocalPlayerFighter;
		MonoSingleton<FightMng>.Instance.m_fightSkillList.Clear();
		Glow val = (Glow)25;
		MonoSingleton<FightMng>.Instance.m_fightSkillList.AddRange(Singleton<PlayerSkills>.Instance.GetVocationSkills((Flags)MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf.akn, val));
		MonoSingleton<FightMng>.Instance.m_fightSkillList.AddRange(Singleton<PlayerSkills>.Instance.GetVocationSkills((Flags)0, val));
		FightSkillEntry val2 = Singleton<PlayerSkills>.Instance.GetCurrentSkill();
		if (val2 != null) {
			MonoSingleton<FightMng>.Instance.m_fightSkillList.Add(val2);
		}
		int count = MonoSingleton<FightMng>.Instance.m_fightSkillList.Count;
		int count2 = m_listSkillShortcut.Count;
		int num = Mathf.Max(count, count2);
		for (int num2 = 0; num2 < num; num2++) {
			if (num2 >= count2) {
				// A newly created shortcut receives its data through dynamicCreate itself, so it
				// skips the setData branches below.
				SkillShortcut item = SkillShortcut.dynamicCreate(1, true, m_skillShortcutListGroup, new Vector3((float)num2 * 70f, 0f, 0f), new Vector3(64f, 64f, 1f), base.gameObject, StringTable.GetString372(), MonoSingleton<FightMng>.Instance.m_fightSkillList[num2].A, localPlayerFighter.m_fightObjInfo.ajr, localPlayerFighter.m_fightObjInfo.ajs, localPlayerFighter.m_fightObjInfo.B, localPlayerFighter.m_fightObjInfo.b, Singleton<BagManager>.Instance.Gold, Singleton<BagManager>.Instance.Silver, Singleton<BagManager>.Instance.Gem);
				UIButtonScale val3 = item.gameObject.AddComponent<UIButtonScale>();
				val3.hover = new Vector3(1.05f, 1.05f, 1.05f);
				val3.pressed = new Vector3(0.95f, 0.95f, 0.95f);
				item.gameObject.AddComponent<UIButtonSound>();
				m_listSkillShortcut.Add(item);
			}
			else if (num2 >= count) {
				// A skillID of 0 marks the slot as empty. Update and addSkillSelectEffect both
				// skip such slots.
				m_listSkillShortcut[num2].setData(0, 0u, 0u, 0u, 0u, 0u, 0u, 0u);
			}
			else {
				m_listSkillShortcut[num2].setData(MonoSingleton<FightMng>.Instance.m_fightSkillList[num2].A, localPlayerFighter.m_fightObjInfo.ajr, localPlayerFighter.m_fightObjInfo.ajs, localPlayerFighter.m_fightObjInfo.B, localPlayerFighter.m_fightObjInfo.b, Singleton<BagManager>.Instance.Gold, Singleton<BagManager>.Instance.Silver, Singleton<BagManager>.Instance.Gem);
			}
		}
		if (resetDrag) {
			m_skillShortcutListPanel.SetDragAmountLate(0.5f, 0.5f, false);
		}
		// The first list entry becomes the default skill. An empty list leaves the previous
		// default in place.
		if (count > 0) {
			MonoSingleton<FightMng>.Instance.m_defaultFightSkillID = MonoSingleton<FightMng>.Instance.m_fightSkillList[0].A;
		}
	}

	public void resetItemShortcuts(bool resetDrag = true)
	{
		// When FightMng forbids items, every slot is cleared through the empty list, but no slot
		// is removed.
		List<ushort> val = (MonoSingleton<FightMng>.Instance.isCouldUseItem ? Singleton<BagManager>.Instance.GetOwnedItemIds() : new List<ushort>());
		int count = val.Count;
		int count2 = m_listItemShortcut.Count;
		int num = Mathf.Max(count, count2);
		for (int i = 0; i < num; i++) {
			if (i >= count2) {
				// Item slots stack downward, 70 units apart. Unlike skill shortcuts, they are
				// created empty and then filled by the setData branch below.
				ItemSlot item = ItemSlot.dynamicCreate(null, null, 1, true, m_itemShortcutListGroup, new Vector3(0f, (float)i * -70f, 0f), Vector3.one, base.gameObject, StringTable.GetString207(), null, null);
				UIButtonScale val2 = item.gameObject.AddComponent<UIButtonScale>();
				val2.hover = new Vector3(1.05f, 1.05f, 1.05f);
				val2.pressed = new Vector3(0.95f, 0.95f, 0.95f);
				item.gameObject.AddComponent<UIButtonSound>();
				m_listItemShortcut.Add(item);
			}
			if (i >= count) {
				m_listItemShortcut[i].setData(null, null, null, null, false);
			}
			else {
				ushort aaa = val[i];
				ItemInstance val3 = new ItemInstance();
				val3.aaa = aaa;
				val3.aag = (ushort)Singleton<BagManager>.Instance.GetItemCount(aaa);
				val3.A(val3.aag);
				// The slot index is stored on the item instance along with the bag count.
				val3.aab = (byte)i;
				ItemTemplate item2 = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(aaa);
				m_listItemShortcut[i].setData(val3, item2, null, null, false);
			}
		}
		if (resetDrag) {
			m_itemShortcutListPanel.SetDragAmountLate(0.5f, 0.5f, false);
		}
	}

	/// <summary>
	/// The requested ID is first mapped through GetBestSkillId. The effect moves to the first
	/// shortcut with that ID. If no shortcut matches, the effect stays where it was.
	/// </summary>
	public void addSkillSelectEffect(ushort skillId)
	{
		ushort skillID = Singleton<PlayerSkills>.Instance.GetBestSkillId(skillId);
		using (List<SkillShortcut>.Enumerator enumerator = m_listSkillShortcut.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				SkillShortcut current = enumerator.Current;
				if (current.skillID == 0) {
					continue;
				}
				if (current.skillID == skillID) {
					m_selectedEffect.reset(current.icon, SelectedEffect.A.eNormal);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Matches on the item ID stored in each filled slot and ignores empty slots.
	/// </summary>
	public void addItemSelectEffect(ushort itemId)
	{
		using (List<ItemSlot>.Enumerator enumerator = m_listItemShortcut.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				ItemSlot current = enumerator.Current;
				if (current.item == null) {
					continue;
				}
				if (current.item.aaa == itemId) {
					m_selectedEffect.reset(current.icon, SelectedEffect.A.eNormal);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Shows the banner at y 200 and tweens it to y -180. The tween's settings are passed as
	/// alternating key/value pairs. The banner text comes from FormatNumber, so a value of 0 shows
	/// only the sprite.
	/// </summary>
	public void playAbyssResult(string spriteName, int value, string[] numberWords)
	{
		m_abyssResultTrans.gameObject.SetActive(true);
		m_abyssResultTrans.localPosition = new Vector3(0f, 200f, 0f);
		m_abyssResultBack.spriteName = spriteName;
		m_abyssResultBack.MakePixelPerfect();
		m_abyssResultLabel.text = NumberFormatter.FormatNumber(value, numberWords);
		m_abyssResultBack.alpha = 1f;
		m_abyssResultLabel.alpha = 1f;
		iTween.MoveTo(m_abyssResultTrans.gameObject, iTween.Hash(new object[]
		{
			StringTable.GetString312(),
			true,
			StringTable.GetString313(),
			new Vector3(0f, -180f, 0f),
			StringTable.GetString178(),
			0.5f,
			StringTable.GetString314(),
			(iTween.A)23
		}));
		m_abyssStartTime = GameTime.awg;
		m_labelReadyTime.gameObject.SetActive(false);
		// FightMng's wait is set to 4 seconds, which is longer than the 3-second banner lifetime
		// counted in Update.
		MonoSingleton<FightMng>.Instance.m_overWaitTime = 4f;
	}

	private void Update()
	{
		if (m_lastRound != MonoSingleton<FightMng>.Instance.CurFightRounds) {
			m_lastRound = MonoSingleton<FightMng>.Instance.CurFightRounds;
			// Rounds below 1, including the initial 0, display as 1.
			m_labelRound.text = string.Format(StringTable.GetString373(), Mathf.Max(1, m_lastRound));
		}
		if (m_lastFrameFightStage != MonoSingleton<FightMng>.Instance.CurFightStage) {
			m_lastFrameFightStage = MonoSingleton<FightMng>.Instance.CurFightStage;
			// A stage change restarts the fade. It starts from the current alpha of the first item
			// slot, so a fade interrupted midway continues smoothly.
			m_shortcutShowStartTime = GameTime.awg;
			if (m_listItemShortcut.Count > 0) {
				m_shortcutStartTempAlpha = m_listItemShortcut[0].icon.alpha;
			}
		}
		float num = GameTime.awg - m_shortcutShowStartTime;
		// The fade window lasts one second longer than m_shortcutShowSmoothTime. Because val is
		// clamped to 1, that extra second keeps rewriting the final alpha. For example, with 0.3 s
		// and 0.15 s elapsed, val is 0.5 and the alpha is halfway between start and target.
		if (num <= m_shortcutShowSmoothTime + 1f) {
			float val = Mathf.Min(1f, num / m_shortcutShowSmoothTime);
			// Shortcuts fade toward fully visible only in stage Block.B. Every other stage fades
			// them out.
			float to = ((m_lastFrameFightStage == Block.B) ? 1f : 0f);
			float num2 = Mathf.SmoothStep(m_shortcutStartTempAlpha, to, val);
			int count = m_listSkillShortcut.Count;
			for (int i = 0; i < count; i++) {
				SkillShortcut val2 = m_listSkillShortcut[i];
				if (val2.skillID != 0) {
					val2.setAlpha(num2);
				}
			}
			int count2 = m_listItemShortcut.Count;
			for (int j = 0; j < count2; j++) {
				ItemSlot val3 = m_listItemShortcut[j];
				if (val3.item != null) {
					val3.setAlpha(num2);
				}
			}
			m_escapeShortcutsBg.alpha = num2;
			// The selection effect appears only once the fade-in is at least half done, and only
			// if the effect has a valid target. Leaving Block.B hides it.
			if (m_lastFrameFightStage == Block.B && val >= 0.5f) {
				if (!m_selectedEffect.gameObject.activeSelf && m_selectedEffect.isValid) {
					m_selectedEffect.gameObject.SetActive(true);
				}
			}
			else if (m_selectedEffect.gameObject.activeSelf) {
				m_selectedEffect.gameObject.SetActive(false);
			}
		}
		if (!(m_abyssStartTime > 0f)) {
			return;
		}
		float num3 = GameTime.awg - m_abyssStartTime;
		// The label is hidden once the run reaches the three-second mark. From 2.5 s to 3 s the
		// alpha falls linearly: at 2.75 s it is (3 - 2.75) / 0.5 = 0.5.
		if (num3 >= 3f) {
			m_abyssResultTrans.gameObject.SetActive(false);
			m_labelReadyTime.gameObject.SetActive(true);
			m_abyssStartTime = -999f;
		}
		else if (num3 >= 2.5f) {
			float val4 = (3f - num3) / 0.5f;
			m_abyssResultBack.alpha = val4;
			m_abyssResultLabel.alpha = val4;
		}
	}

	public override void onLocalProtocol(ResultCode code, object[] args)
	{
		if (!isShow()) {
			return;
		}
	}

	private void onAutoFight(bool isChecked)
	{
		MonoSingleton<FightMng>.Instance.m_autoFight = isChecked;
	}

	/// <summary>
	/// Escape is sent as skill ID 3 through the same call that skill shortcuts use.
	/// </summary>
	private void onEscape()
	{
		MonoSingleton<FightMng>.Instance.useSkillToSelectedFighter(3, null, true);
	}

	private void onOpenBagUI()
	{
		// If the bag is open after the toggle, the role info panel is also toggled to its pet tab.
		// This closes the role info panel instead if it was already open.
		IBaseUI<UIBag>.simpleToggleShowHide(new object[0]);
		if (IBaseUI<UIBag>.isSimpleShow()) {
			IBaseUI<UIRoleInfo>.simpleToggleShowHide(new object[3] { MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo, UIRoleInfo.TabKind.PetView, true });
		}
	}

	private void onOpenSocialUI()
	{
		IBaseUI<UISocial>.simpleToggleShowHide(new object[0]);
	}

	private void onOpenStoreUI()
	{
		IBaseUI<UIStore>.simpleToggleShowHide(new object[0]);
	}

	private void onClickSkillShortcut(SkillShortcut shortcut)
	{
		// Clicks on shortcuts whose consumeEnable is false are ignored.
		if (shortcut.consumeEnable) {
			MonoSingleton<FightMng>.Instance.useSkillToSelectedFighter(shortcut.skillID, null, true);
		}
	}

	private void onClickItem(ItemSlot slot)
	{
		MonoSingleton<FightMng>.Instance.useItemToSelectedFighter(slot.item.aaa, null);
	}
}
