/*
 * Drives the in-scene HUD: a role summary panel, team flag, two-line chat preview, notice icons, a
 * fly-in animation for received items, a quick-equip prompt and two scrolling world-message
 * tickers. Awake caches positions and attaches effects, Start registers the object with UIManager,
 * reset refreshes every part, and onLocalProtocol re-runs the matching refresh when an event
 * arrives while the UI is shown. Update is a per-frame state machine over fields shared with the
 * handlers: it slides the chat group, shows or hides the face panel after frame delays, drains the
 * BagManager item queues one entry at a time, and pulls queued world messages into the tickers.
 * Public item and cost checks and a role context menu are offered to other code, and the click and
 * message-box handlers send team, trade, PK, equip and exchange requests over the TCP session.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;
using App.PetPlacement;
using App.Codecs;
using App.Net;
using StringResources;

/// <summary>
/// Registers the component under this path in the Unity Add Component menu.
/// </summary>
[AddComponentMenu("Scripts/GUI/Single/UIShare")]
public class UIShare : IBaseUI<UIShare>
{
	public Transform m_groupRoleSceneInfo;
	public UILabel m_showName;
	public UISprite m_photo;
	public UISprite m_skillPanelBtn;
	public UISlider m_expSlider;
	public UILabel m_expLabel;
	public UISprite m_petElement;
	public UILabel m_petStage;
	public UILabel m_petLevel;
	public UILabel m_upgradeFlag;
	public UILabel m_powerLabel;
	/// <summary>
	/// Power value recorded on the last refresh while player data was ready; zero means nothing has
	/// been recorded yet, so that refresh only stores the value and shows no change text.
	/// </summary>
	public uint m_lastPowerVal;
	public Transform m_buffOwner;
	public Transform m_teamBtn;
	public UISprite m_teamFlag;
	public GameObject m_teamMemberCount;
	public UILabel m_teamMemberCountLabel;
	public Transform m_groupSimpleChat;
	public UISprite m_simpleChatBack;
	public UILabel m_simpleChatContent1;
	public UILabel m_simpleChatContent2;
	public UIGroupFace m_groupSceneFaces;
	public UIButtonMessage m_simpleChatSceneFaceBtn;
	/// <summary>
	/// Seconds the chat group takes to ease to its end Y in Update.
	/// </summary>
	public float m_simpleChatStretchSmoothTime = 0.3f;
	private float m_simpleChatStretchStartTime = -1;	// -1 means no stretch first yet
	/// <summary>
	/// Y of the chat group captured by resetSimpleChatParams; each slide starts from this value.
	/// </summary>
	private float m_simpleChatStartTempY;
	/// <summary>
	/// Frames left before the face panel hides; Update counts it down only while it is positive and
	/// the panel is active.
	/// </summary>
	private int m_sceneFaceDelayFrameHide = -1;
	/// <summary>
	/// Set to 5 by onOpenSceneFace; Update counts it down while the panel is hidden and shows the
	/// panel when it reaches 0.
	/// </summary>
	private int m_sceneFaceDelayFrameShow = -1;

	public UISprite m_teamMsgSprite;

	public UISprite m_whisperMsgSprite;

	public ItemSlot m_gotItemSlot = null;
	/// <summary>
	/// Rest position of the item slot read in Awake; every fly-in animation restarts from it.
	/// </summary>
	private float m_gotItemStartX;
	private float m_gotItemStartY;
	/// <summary>
	/// Current animated position, written back to the slot each frame of the glide phase.
	/// </summary>
	private float m_gotItemX;
	private float m_gotItemY;
	private float m_gotItemStartTime;
	/// <summary>
	/// Velocity state passed by ref to GameTime.A for each axis; reset to zero when a new item
	/// starts.
	/// </summary>
	private float m_gotItemXVelocity;
	private float m_gotItemYVelocity;
	/// <summary>
	/// True while an item animation runs; while set, Update takes no new entry from the bag queues.
	/// </summary>
	private bool m_gotItemBegin;
	/// <summary>
	/// Effect parented under the item slot in Awake and switched on or off per item in Update.
	/// </summary>
	private Transform m_gotItemEffect;

	public GameObject m_quickEquipRootCtrl;
	/// <summary>
	/// While this is active Update leaves both item queues untouched, so the prompt must be closed
	/// by onClickQuickEquip or onCloseQuickEquip before more items animate.
	/// </summary>
	public GameObject m_quickEquipRoot = null;
	public UILabel m_quickEquipTitle;
	public UILabel m_quickEquipDesc;
	public ItemSlot m_quickEquipItemSlot;
	public UIButtonMessage m_quickEquipBtn;

	public UISprite m_tradeMsgSprite;
	/// <summary>
	/// Pending trade notice; while non-null Update shows m_tradeMsgSprite, and onHandleTradeNotify
	/// clears it after one use.
	/// </summary>
	public KeyInfoPair m_tradeMsg;

	public UISprite m_pkMsgSprite;
	/// <summary>
	/// Pending PK notice, used the same way as m_tradeMsg by Update and onHandlePKNotify.
	/// </summary>
	public RoleHandle m_pkMsg;

	public UIPanel m_worldMsgPanel;
	public UISprite m_worldMsgPlayerBack;
	public UILabel m_worldMsgPlayerLabel;
	public UISprite m_worldMsgSystemBack;
	public UILabel m_worldMsgSystemLabel;
	/// <summary>
	/// Formatted player messages waiting to scroll, oldest at index 0.
	/// </summary>
	private List<string> m_listPlayerWorldMsg = new List<string>();
	/// <summary>
	/// Formatted system messages waiting to scroll, oldest at index 0.
	/// </summary>
	private List<string> m_listSystemWorldMsg = new List<string>();
	/// <summary>
	/// Clip width of the ticker panel, read from clipRange.z in Awake; a message has finished once
	/// it has moved this far plus its own width.
	/// </summary>
	private float m_worldMsgPanelWidth = 0f;
	/// <summary>
	/// Width of the player message now scrolling, measured when Update loads it.
	/// </summary>
	private float m_worldMsgPlayerTextWidth = 0f;
	private float m_worldMsgSystemTextWidth = 0f;
	/// <summary>
	/// True while a player message scrolls; cleared when it leaves the panel or when the queue
	/// overflows, and either way Update then loads the next entry.
	/// </summary>
	private bool m_worldMsgPlayerEnable = false;
	private bool m_worldMsgSystemEnable = false;
	/// <summary>
	/// Scroll speed in local units per second; Update multiplies it by Time.deltaTime.
	/// </summary>
	public static float WorldMsgScrollSpeed = 70f;
	public static int MaxPlayerWorldMsgCount = 5;	// 玩家世界通告最大数量
	public static int MaxSystemWorldMsgCount = 50;	// 系统世界通告最大数量

	public UILabel m_lessPowerMode;

	public Transform m_vipBtn;
	public UISprite m_vipBtnFlag;

	public UICheckbox m_checkGuaiJi;
	public UICheckbox m_checkAvoidEnemy;

	/// <summary>
	/// Runs before reset: hides the optional groups, stores the item slot rest position and
	/// attaches effects under the item slot and the four notice sprites.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		m_groupSceneFaces.gameObject.SetActive (false);
		// Read here, before any animation has moved the slot.
		m_gotItemStartX = m_gotItemSlot.cacheTrans.localPosition.x;
		m_gotItemStartY = m_gotItemSlot.cacheTrans.localPosition.y;
		m_quickEquipRoot.SetActive (false);

		// Kept in a field so Update can toggle it per item; it sits just in front of the slot at z
		// -0.1 with unit scale.
		m_gotItemEffect = MonoSingleton<EffectMng>.Instance.generateEffect (StringTable.Fg(), null, -1);
		if (m_gotItemEffect != null) {
			m_gotItemEffect.parent = m_gotItemSlot.cacheTrans;
			m_gotItemEffect.localPosition = new Vector3 (0, 0, -0.1f);
			m_gotItemEffect.localRotation = Quaternion.identity;
			m_gotItemEffect.localScale = Vector3.one;
		}
		Transform tempEffect;
		tempEffect = MonoSingleton<EffectMng>.Instance.generateEffect ("ef_UIMySmile03", null, -1);
		if (tempEffect != null) {
			// The effect is scaled by the inverse of the sprite scale so the parent's scale is
			// cancelled; e.g. a sprite scaled 40 gives the effect 1/40 and a net size of 1.
			tempEffect.parent = m_pkMsgSprite.cachedTransform;
			tempEffect.localPosition = new Vector3 (0, 0, -0.1f);
			tempEffect.localRotation = Quaternion.identity;
			Vector3 parentScale = m_pkMsgSprite.cachedTransform.localScale;
			tempEffect.localScale = new Vector3 (1f / parentScale.x, 1f / parentScale.y, 1f / parentScale.z);
		}
		// The same setup is repeated for the whisper, team and trade sprites.
		tempEffect = MonoSingleton<EffectMng>.Instance.generateEffect ("ef_UIMySmile03", null, -1);
		if (tempEffect != null) {
			tempEffect.parent = m_whisperMsgSprite.cachedTransform;
			tempEffect.localPosition = new Vector3 (0, 0, -0.1f);
			tempEffect.localRotation = Quaternion.identity;
			Vector3 parentScale = m_whisperMsgSprite.cachedTransform.localScale;
			tempEffect.localScale = new Vector3 (1f / parentScale.x, 1f / parentScale.y, 1f / parentScale.z);
		}
		tempEffect = MonoSingleton<EffectMng>.Instance.generateEffect ("ef_UIMySmile03", null, -1);
		if (tempEffect != null) {
			tempEffect.parent = m_teamMsgSprite.cachedTransform;
			tempEffect.localPosition = new Vector3 (0, 0, -0.1f);
			tempEffect.localRotation = Quaternion.identity;
			Vector3 parentScale = m_teamMsgSprite.cachedTransform.localScale;
			tempEffect.localScale = new Vector3 (1f / parentScale.x, 1f / parentScale.y, 1f / parentScale.z);
		}
		tempEffect = MonoSingleton<EffectMng>.Instance.generateEffect ("ef_UIMySmile03", null, -1);
		if (tempEffect != null) {
			tempEffect.parent = m_tradeMsgSprite.cachedTransform;
			tempEffect.localPosition = new Vector3 (0, 0, -0.1f);
			tempEffect.localRotation = Quaternion.identity;
			Vector3 parentScale = m_tradeMsgSprite.cachedTransform.localScale;
			tempEffect.localScale = new Vector3 (1f / parentScale.x, 1f / parentScale.y, 1f / parentScale.z);
		}

		// The ticker panel and both tickers stay hidden until refreshWorldChatContent and Update
		// bring them up.
		m_worldMsgPanel.gameObject.SetActive (false);
		m_worldMsgPlayerBack.gameObject.SetActive(false);
		m_worldMsgPlayerLabel.gameObject.SetActive(false);
		m_worldMsgSystemBack.gameObject.SetActive(false);
		m_worldMsgSystemLabel.gameObject.SetActive(false);
		// clipRange.z is taken as the visible width the tickers scroll across.
		m_worldMsgPanelWidth = m_worldMsgPanel.clipRange.z;

		m_lessPowerMode.gameObject.SetActive (false);
	}

	private void Start ()
	{
		// Registration with UIManager is what routes local events into onLocalProtocol.
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI (base.gameObject);
		MonoSingleton<UIManager>.Instance.regeditLocalEvent (this);
	}

	/// <summary>
	/// Rebuilds every part from current state; resetSimpleChatParams runs last so the chat slide
	/// restarts from the group's present Y. The quick-equip controls are hidden while fighting.
	/// </summary>
	public override void reset (params object[] objs)
	{
		refreshRoleSceneInfo ();
		refreshTeamStatus ();
		refreshSimpleChatContent ();
		refreshVIPBtn ();
		refreshCheckGuaiJi ();
		refreshCheckAvoidEnemy ();
		resetSimpleChatParams ();
		m_quickEquipRootCtrl.SetActive (!MonoSingleton<FightMng>.Instance.IsFighting);
	}
	
	/// <summary>
	/// In a fight the whole role panel is hidden and no role data is read. Otherwise it fills name,
	/// portrait, pet fields, exp bar and power from the local player's RoleData, shows floating
	/// text when power changed, and rebuilds the buff list.
	/// </summary>
	public void refreshRoleSceneInfo ()
	{
		if (MonoSingleton<FightMng>.Instance.IsFighting)
		{
			m_groupRoleSceneInfo.gameObject.SetActive (false);
		}
		else
		{
			m_groupRoleSceneInfo.gameObject.SetActive (true);
			
			RoleData info = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
			// 显示角色信息
			m_showName.text = info.A(false, false, false, false, StringTable.eN(), false, 0);
			m_photo.spriteName = Singleton<IconResolver>.Instance.A(info.alv);
			m_petElement.spriteName = Singleton<IconResolver>.Instance.A(info.amf.akn, false);
			m_petStage.text = Singleton<IconResolver>.Instance.a(info.amf.ako);
			m_petLevel.text = info.amf.akx.ToString();
			m_expSlider.sliderValue = GameTime.A((float)info.amf.akq, (float)info.amf.D());
			// The slider value is scaled by 100 for the label; e.g. 0.375 is formatted as 37.5.
			m_expLabel.text = string.Format(StringTable.FH(), m_expSlider.sliderValue * 100f);
			// The flag text is set when either amf.y() or amf.Z() is true, and cleared otherwise.
			m_upgradeFlag.text = info.amf.y() || info.amf.Z() ? StringTable.GetString152() : string.Empty;
			uint power = info.amf.z();
			m_powerLabel.text = string.Format(StringTable.eP(), power);
			// Power changes are only compared once player data is ready, so values seen during
			// loading never count as a change.
			if (MonoSingleton<SceneMng>.Instance.m_localPlayerDataReady)
			{
				// Example: last 1200 and now 1150 formats the drop text with 1150 and 50; a rise
				// from 1150 to 1200 formats 1200 and 50; equal values show nothing.
				if (m_lastPowerVal > 0)
				{	// 发现战力变化了
					if (m_lastPowerVal > power)
					{
						MonoSingleton<Text2DMng>.Instance.addText2DPower(string.Format(StringTable.Fh(), power, m_lastPowerVal - power));
					}
					else if (m_lastPowerVal < power)
					{
						MonoSingleton<Text2DMng>.Instance.addText2DPower(string.Format(StringTable.FI(), power, power - m_lastPowerVal));
					}
				}
				m_lastPowerVal = power;
			}
			
			// Cleared first so the list holds only the buffs added below on this call.
			MonoSingleton<BuffListMng>.Instance.clear (m_buffOwner);
			uint buffTime;
			// Each source below adds a buff only when its time is nonzero; the first two use the
			// fixed ids 48 and 53.
			buffTime = info.a();
			if (buffTime > 0)
			{
				MonoSingleton<BuffListMng>.Instance.addBuff(m_buffOwner, false, 48, buffTime);
			}
			buffTime = info.A();
			if (buffTime > 0)
			{
				MonoSingleton<BuffListMng>.Instance.addBuff (m_buffOwner, false, 53, buffTime);
			}
			buffTime = info.B();
			if (buffTime > 0)
			{
				// Here the buff id comes from info.amb, cast to ushort.
				MonoSingleton<BuffListMng>.Instance.addBuff(m_buffOwner, false, (ushort)info.amb, buffTime);
			}
			// Any nonzero result adds buff 66 with uint.MaxValue as its time.
			ushort lifeTreeGrowLvl = Singleton<ActivityRewards>.Instance.InterpolateReward (info.amf.akx, info.amd);
			if (lifeTreeGrowLvl > 0)
			{
				MonoSingleton<BuffListMng>.Instance.addBuff (m_buffOwner, false, 66, uint.MaxValue);
			}
		}
	}

	/// <summary>
	/// Picks the team flag from D(), then E() together with d(), then E() alone, first match
	/// winning; the first three cases show TeamMng's member count and the last hides it. The second
	/// case and the fallback use the same sprite.
	/// </summary>
	public void refreshTeamStatus ()
	{
		RoleData info = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
		if (info.D())
		{
			m_teamFlag.spriteName = StringTable.Fi();
			m_teamMemberCount.SetActive (true);
			m_teamMemberCountLabel.text = MonoSingleton<TeamMng>.Instance.CurTeamMemberCount.ToString();
		}
		else if (info.E() && info.d())
		{
			m_teamFlag.spriteName = StringTable.FJ();
			m_teamMemberCount.SetActive (true);
			m_teamMemberCountLabel.text = MonoSingleton<TeamMng>.Instance.CurTeamMemberCount.ToString();
		}
		else if (info.E())
		{
			m_teamFlag.spriteName = StringTable.Fj();
			m_teamMemberCount.SetActive (true);
			m_teamMemberCountLabel.text = MonoSingleton<TeamMng>.Instance.CurTeamMemberCount.ToString();
		}
		else
		{
			m_teamFlag.spriteName = StringTable.FJ();
			m_teamMemberCount.SetActive (false);
		}
	}

	public void refreshSimpleChatContent ()
	{
		int recordCount = Singleton<ChatMng>.Instance.messages.Count;
		switch (recordCount)
		{
		case 0:
			m_simpleChatContent1.text = string.Empty;
			m_simpleChatContent2.text = string.Empty;
			break;
		case 1:
			m_simpleChatContent1.text = Singleton<LinkTextFormatter>.Instance.FormatMailContent(Singleton<ChatMng>.Instance.messages[0], true);
			m_simpleChatContent2.text = string.Empty;
			break;
		default:
			m_simpleChatContent1.text = Singleton<LinkTextFormatter>.Instance.FormatMailContent(Singleton<ChatMng>.Instance.messages [recordCount - 2], true);
			m_simpleChatContent2.text = Singleton<LinkTextFormatter>.Instance.FormatMailContent(Singleton<ChatMng>.Instance.messages [recordCount - 1], true);
			break;
		}
		// The face button is disabled while fighting and enabled otherwise.
		m_simpleChatSceneFaceBtn.setButtonDisable(MonoSingleton<FightMng>.Instance.IsFighting);
	}

	/// <summary>
	/// Only queues a formatted message; Update starts the scroll. A nonzero abs id sends it to the
	/// player queue, a zero id to the system queue. The ticker panel is activated on every call.
	/// </summary>
	public void refreshWorldChatContent(ChatMessage msg)
	{
		m_worldMsgPanel.gameObject.SetActive (true);
		if(msg.abs != (PackedDbId)0)
		{		
			m_listPlayerWorldMsg.Add (Singleton<LinkTextFormatter>.Instance.FormatMailContent(msg, false));
			// On overflow the oldest entry is dropped and the running scroll is stopped, so Update
			// loads the next message on the following frame. E.g. the sixth player message removes
			// index 0, leaving 5.
			if(m_listPlayerWorldMsg.Count > MaxPlayerWorldMsgCount)
			{
				m_worldMsgPlayerEnable = false;
				m_listPlayerWorldMsg.RemoveAt(0);
			}
		}
		else
		{
			m_listSystemWorldMsg.Add (Singleton<LinkTextFormatter>.Instance.FormatMailContent(msg, false));
			if (m_listSystemWorldMsg.Count > MaxSystemWorldMsgCount) 
			{
				m_worldMsgSystemEnable = false;
				m_listSystemWorldMsg.RemoveAt (0);
			}
		}
	}

	/// <summary>
	/// The VIP flag sprite is taken from loginLabels indexed by the current level's Kind, or index
	/// 0 when there is no level record.
	/// </summary>
	public void refreshVIPBtn ()
	{
		StateRecord vipInfo = Singleton<ActivityRewards>.Instance.GetCurrentVipLevel();
		if (vipInfo == null)
		{
			m_vipBtnFlag.spriteName = Singleton<ActivityRewards>.Instance.loginLabels [0];
		}
		else
		{
			m_vipBtnFlag.spriteName = Singleton<ActivityRewards>.Instance.loginLabels [(int)vipInfo.Kind];
		}
	}

	/// <summary>
	/// Keeps the checkbox in step with the role's F() result, calling setChecked only when the box
	/// state differs.
	/// </summary>
	public void refreshCheckGuaiJi ()
	{
		if (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.F ())
		{
			if (!m_checkGuaiJi.isChecked)
			{
				m_checkGuaiJi.setChecked (true, false);
			}
		}
		else
		{
			if (m_checkGuaiJi.isChecked)
			{
				m_checkGuaiJi.setChecked(false, false);
			}
		}
	}

	/// <summary>
	/// Only ever hides the avoid-enemy checkbox; nothing in this class shows it again.
	/// </summary>
	public void refreshCheckAvoidEnemy ()
	{
		if (m_checkAvoidEnemy.gameObject.activeSelf)
		{
			m_checkAvoidEnemy.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Restarts the chat slide: Update eases from this Y toward its end value over
	/// m_simpleChatStretchSmoothTime.
	/// </summary>
	public void resetSimpleChatParams ()
	{
		m_simpleChatStretchStartTime = GameTime.awg;
		m_simpleChatStartTempY = m_groupSimpleChat.localPosition.y;
	}

	/// <summary>
	/// Runs each frame in a fixed order: chat slide, face panel, item animation, notice icons, the
	/// two tickers, then the activity update.
	/// </summary>
	private void Update ()
	{
		// simple chat
		float stretchTime = GameTime.awg - m_simpleChatStretchStartTime;
		// The window is the smooth time plus one second: t reaches 1 after the smooth time, and
		// for the extra second endY is still re-evaluated, so a change in stretch state moves the
		// group. E.g. with 0.3, a stretchTime of 0.15 gives t = 0.5.
		if (stretchTime <= m_simpleChatStretchSmoothTime + 1f)
		{	// 1s wait for clicking SceneBtnForStretch if simple chat in fight
			float t = Mathf.Min (1f, stretchTime / m_simpleChatStretchSmoothTime);
			// End Y is -50 when the scene buttons are stretched and no fight is running, otherwise
			// 0.
			float endY = ((MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch && !MonoSingleton<FightMng>.Instance.IsFighting) ? -50f : 0f);
			m_groupSimpleChat.localPosition = new Vector3 (0, Mathf.SmoothStep (m_simpleChatStartTempY, endY, t), 0);
		}
		
		// scene face
		if(m_groupSceneFaces.gameObject.activeSelf)
		{
			// While the face panel is up, a stretch hides it at once; otherwise the first frame
			// with GameTime.awu true starts a 5-frame countdown and the panel hides when it
			// reaches zero.
			if(MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
			{	// hide directly if stretch
				m_groupSceneFaces.gameObject.SetActive (false);
			}
			else if(m_sceneFaceDelayFrameHide > 0)
			{
				m_sceneFaceDelayFrameHide--;
				if(m_sceneFaceDelayFrameHide == 0)
				{
					m_groupSceneFaces.gameObject.SetActive(false);
				}
			}
			else if(GameTime.awu)
			{	// delay hide for touches in the panel cause no effect
				m_sceneFaceDelayFrameHide = 5;	// wait 5 frames
			}
		}
		else
		{
			// Hidden panel: the countdown set by onOpenSceneFace shows it after 5 frames.
			if(m_sceneFaceDelayFrameShow > 0)
			{
				m_sceneFaceDelayFrameShow--;
				if(m_sceneFaceDelayFrameShow == 0)
				{
					m_groupSceneFaces.gameObject.SetActive(true);
				}
			}
		}
		
		// get item
		if(m_quickEquipRoot.activeSelf)
		{	// pause get item queue when quick equip shown
			
		}
		else
		{
			// Only one item animates at a time; queued entries wait until m_gotItemBegin is
			// cleared.
			if(m_gotItemBegin)
			{	// got item income
				float delta;
				// Phases by elapsed time: fade in below 0.5, hold until 1, then glide toward (403,
				// -188), then finish once both axes are within 0.5. Alpha is delta / 0.3, e.g.
				// 0.15 gives 0.5.
				if((delta = GameTime.awg - m_gotItemStartTime) < 0.5f)
				{
					m_gotItemSlot.setAlpha(delta / 0.3f);
				}
				else if(delta < 1f)
				{	// wait 1s
					m_gotItemSlot.setAlpha(1f);
				}
				else if(Mathf.Abs(m_gotItemX - 403f) > 0.5f || Mathf.Abs(m_gotItemY + 188f) > 0.5f)
				{
					// GameTime.A receives the current value, the target, the axis velocity by ref
					// and 0.5; its result becomes the new axis position.
					m_gotItemX = GameTime.A(m_gotItemX, 403f, ref m_gotItemXVelocity, 0.5f);
					m_gotItemY = GameTime.A(m_gotItemY, -188f, ref m_gotItemYVelocity, 0.5f);
					m_gotItemSlot.cacheTrans.localPosition = new Vector3(m_gotItemX, m_gotItemY, 0f);
					m_gotItemSlot.setAlpha(1f);
				}
				else
				{
					// Clearing the flag and the slot data lets the next queued item start on a
					// later frame.
					m_gotItemBegin = false;
					m_gotItemSlot.setData(null, null, null, null, false);
				}
			}
			else if (Singleton<BagManager>.Instance.NewItems.Count > 0)
			{
				ItemNotice itemReceive = Singleton<BagManager>.Instance.NewItems [0];
				// The entry is removed before the null check, so an entry without aal is dropped
				// and nothing animates that frame.
				Singleton<BagManager>.Instance.NewItems.RemoveAt (0);
				if (itemReceive.aal != null)
				{
					// Position, start time and both velocities are reset so no motion carries over
					// from the previous item.
					m_gotItemBegin = true;
					m_gotItemX = m_gotItemStartX;
					m_gotItemY = m_gotItemStartY;
					m_gotItemStartTime = GameTime.awg;
					m_gotItemXVelocity = 0f;
					m_gotItemYVelocity = 0f;

					ItemTemplate staticItem = Singleton<TableLoader>.Instance.GetRow<ItemTemplate> (itemReceive.aal.aaa);
					m_gotItemSlot.setData (itemReceive.aal, staticItem, null, null, false);
					m_gotItemSlot.cacheTrans.localPosition = new Vector3(m_gotItemX, m_gotItemY, 0f);
					// The slot starts fully transparent and fades in during the first phase.
					m_gotItemSlot.setAlpha(0f);

					// Each received item is also written as a local system chat line with its
					// label and the aag value.
					string chatContent = string.Format (StringTable.FK(), Singleton<LinkTextFormatter>.Instance.FormatItemLabel (itemReceive.aal, staticItem, false, true), itemReceive.aal.aag);
					Singleton<ChatMng>.Instance.AddLocalMessage (ChatChannelText.ChatChannel.System, chatContent);

					// The item effect is on only when the template's aow is 1 or more.
					m_gotItemEffect.gameObject.SetActive((byte)staticItem.aow >= 1);
				}
			}
			else if (Singleton<BagManager>.Instance.ImprovedItems.Count > 0)
			{
				ItemNotice itemReceive = Singleton<BagManager>.Instance.ImprovedItems[0];
				Singleton<BagManager>.Instance.ImprovedItems.RemoveAt(0);
				if(itemReceive.aal != null)
				{
					ItemTemplate staticItem = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemReceive.aal.aaa);
					// Compares the F value of the item equipped in the slot indexed by the
					// template's apg with the same value for the new item, both for the role's
					// amf.
					uint oldEquipImproveValue = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf.alf [(byte)staticItem.apg].F (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf);
					uint newEquipImproveValue = itemReceive.aal.F(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf);
					// The prompt opens only for a strictly higher value and shows the gain, e.g.
					// 320 against 250 shows 70; the ItemNotice is handed to the button for
					// onClickQuickEquip.
					if (newEquipImproveValue > oldEquipImproveValue)
					{
						m_quickEquipRoot.SetActive (true);
						m_quickEquipTitle.text = Singleton<BagManager>.Instance.BuildItemName (itemReceive.aal, staticItem, true);
						m_quickEquipItemSlot.setData(itemReceive.aal, staticItem, null, null, false);
						m_quickEquipDesc.text = string.Format(StringTable.Fk(), (int)(newEquipImproveValue - oldEquipImproveValue));
						m_quickEquipBtn.functionParam = itemReceive;
					}
				}
			}
		}
		
		// team msg
		int msgCount = MonoSingleton<TeamMng>.Instance.getTeamMsgCount ();
		// Each notice sprite is shown while its source has something pending, with alpha min(1,
		// GameTime.aws + 0.5).
		if (msgCount > 0)
		{
			m_teamMsgSprite.gameObject.SetActive (true);
			// E.g. aws 0.2 gives alpha 0.7; 0.5 or more gives 1.
			m_teamMsgSprite.alpha = Mathf.Min (1f, GameTime.aws + 0.5f);
		}
		else
		{
			m_teamMsgSprite.gameObject.SetActive (false);
		}
		
		// whisper msg
		if (!string.IsNullOrEmpty (Singleton<ChatMng>.Instance.whisperName))
		{
			// Shown while ChatMng holds a non-empty whisper name.
			m_whisperMsgSprite.gameObject.SetActive (true);
			m_whisperMsgSprite.alpha = Mathf.Min (1f, GameTime.aws + 0.5f);
		}
		else
		{
			m_whisperMsgSprite.gameObject.SetActive (false);
		}
		
		// trade msg
		if (m_tradeMsg != null)
		{
			// Shown until onHandleTradeNotify consumes m_tradeMsg.
			m_tradeMsgSprite.gameObject.SetActive (true);
			m_tradeMsgSprite.alpha = Mathf.Min (1f, GameTime.aws + 0.5f);
		}
		else
		{
			m_tradeMsgSprite.gameObject.SetActive (false);
		}
		
		// pk msg
		if (m_pkMsg != null)
		{
			// Shown until onHandlePKNotify consumes m_pkMsg.
			m_pkMsgSprite.gameObject.SetActive (true);
			m_pkMsgSprite.alpha = Mathf.Min (1f, GameTime.aws + 0.5f);
		}
		else
		{
			m_pkMsgSprite.gameObject.SetActive (false);
		}

		// world player msg
		if (m_worldMsgPlayerEnable)
		{
			// Moves left by speed times frame time; e.g. 70 × 0.02 is 1.4 units in one frame.
			Vector3 vPos = m_worldMsgPlayerLabel.cachedTransform.localPosition;
			vPos.x -= WorldMsgScrollSpeed * Time.deltaTime;
			m_worldMsgPlayerLabel.cachedTransform.localPosition = vPos;
			// Done once the offset passes panel width plus text width, e.g. 300 + 200 means x
			// below -500. Back and label stay active if more messages wait, and the next one is
			// loaded on the following frame.
			if ((-vPos.x) > (m_worldMsgPanelWidth + m_worldMsgPlayerTextWidth))
			{
				m_worldMsgPlayerEnable = false;
				if(m_listPlayerWorldMsg.Count == 0)
				{
					m_worldMsgPlayerBack.gameObject.SetActive(false);
					m_worldMsgPlayerLabel.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if (m_listPlayerWorldMsg.Count > 0) 
			{
				// Loads the oldest queued message, puts it back at x 0 and measures it:
				// relativeSize times the x scale gives its width, and the back's y scale becomes
				// text height plus 10.
				m_worldMsgPlayerEnable = true;
				m_worldMsgPlayerBack.gameObject.SetActive(true);
				m_worldMsgPlayerLabel.gameObject.SetActive(true);
				m_worldMsgPlayerLabel.text = m_listPlayerWorldMsg[0];
				m_listPlayerWorldMsg.RemoveAt(0);
				Vector3 vPos = m_worldMsgPlayerLabel.cachedTransform.localPosition;
				vPos.x = 0f;
				m_worldMsgPlayerLabel.cachedTransform.localPosition = vPos;
				Vector2 webText = m_worldMsgPlayerLabel.relativeSize * m_worldMsgPlayerLabel.cachedTransform.localScale.x;
				m_worldMsgPlayerTextWidth = webText.x;
				Vector2 vOld2 = m_worldMsgPlayerBack.cachedTransform.localScale;
				vOld2.y = webText.y + 10f;
				m_worldMsgPlayerBack.cachedTransform.localScale = vOld2;
			}
		}

		// world system msg
		if (m_worldMsgSystemEnable)
		{
			// Same scrolling as the player ticker, using the system queue and width.
			Vector3 vPos = m_worldMsgSystemLabel.cachedTransform.localPosition;
			vPos.x -= WorldMsgScrollSpeed * Time.deltaTime;
			m_worldMsgSystemLabel.cachedTransform.localPosition = vPos;
			if ((-vPos.x) > (m_worldMsgPanelWidth + m_worldMsgSystemTextWidth))
			{
				m_worldMsgSystemEnable = false;
				if(m_listSystemWorldMsg.Count == 0)
				{
					m_worldMsgSystemBack.gameObject.SetActive(false);
					m_worldMsgSystemLabel.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if (m_listSystemWorldMsg.Count > 0)
			{
				// Same loading and sizing as the player ticker, applied to the system label and
				// back.
				m_worldMsgSystemEnable = true;
				m_worldMsgSystemBack.gameObject.SetActive(true);
				m_worldMsgSystemLabel.gameObject.SetActive(true);
				m_worldMsgSystemLabel.text = m_listSystemWorldMsg[0];
				m_listSystemWorldMsg.RemoveAt(0);
				Vector3 vPos = m_worldMsgSystemLabel.cachedTransform.localPosition;
				vPos.x = 0f;
				m_worldMsgSystemLabel.cachedTransform.localPosition = vPos;
				Vector2 webText = m_worldMsgSystemLabel.relativeSize * m_worldMsgSystemLabel.cachedTransform.localScale.x;
				m_worldMsgSystemTextWidth = webText.x;
				Vector2 vOld2 = m_worldMsgSystemBack.cachedTransform.localScale;
				vOld2.y = webText.y + 10f;
				m_worldMsgSystemBack.cachedTransform.localScale = vOld2;
			}	
		}

		// Called every frame regardless of what the HUD shows.
		Singleton<ActivityRewards>.Instance.UpdateDayWeekActivities ();
	}

	/// <summary>
	/// Returns false with a tip naming the item when the template's apc is nonzero and differs from
	/// the player's amf.akn, or when apd is not Pad.All and differs from alv; otherwise true.
	/// </summary>
	public bool checkItemElementSex(ushort staticID, string itemName)
	{
		ItemTemplate staticItem = Singleton<TableLoader>.Instance.GetRow<ItemTemplate> (staticID);
		if ((byte)staticItem.apc != 0 && staticItem.apc != MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf.akn)
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.FL(), itemName));
			return false;
		}
		if (staticItem.apd != Pad.All && staticItem.apd != MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.alv)
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.Fl(), itemName));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unpacks the Endpoint's Group and Packed fields as currency type and cost.
	/// </summary>
	public bool checkMoneyCostEnoughEx(Endpoint cost, string itemName = "")
	{
		return checkMoneyCostEnough (cost.Group, cost.Packed, itemName);
	}

	/// <summary>
	/// Equal balance counts as enough. When short, GoldBind opens an OK/Cancel box with this object
	/// as callback target, and any other type only shows a floating tip; both return false.
	/// </summary>
	public bool checkMoneyCostEnough (Priority2 type, uint cost, string itemName = "")
	{
		if (Singleton<BagManager>.Instance.GetCurrency (type) < cost)
		{
			if (type == Priority2.GoldBind)
			{
				UIMsgbox.Instance.reset ();
				UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
				UIMsgbox.Instance.strBtnOK = StringTable.FM();
				UIMsgbox.Instance.strContent = string.Format (StringTable.Fm(), itemName, Singleton<BagManager>.Instance.GetCurrencyName (type));
				UIMsgbox.Instance.callbackObj = base.gameObject;
				UIMsgbox.Instance.callbackFun = StringTable.FN();
				UIMsgbox.Instance.owner = base.gameObject;
				UIMsgbox.Instance.contentLineWidth = 220;
				IBaseUI<UIMsgbox>.simpleShow ();
			}
			else
			{
				MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.Fm(), itemName, Singleton<BagManager>.Instance.GetCurrencyName (type)));
			}
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// On OK the store opens on Stride.GoldShop; cancel does nothing.
	/// </summary>
	private void callbackCheckMoneyCostLinkStore (UIMsgbox.MsgboxResult answer)
	{
		if (answer.bOK)
		{
			IBaseUI<UIStore>.simpleShow (Stride.GoldShop);
		}
	}
	
	/// <summary>
	/// When the bag holds fewer than costNum, shows a box whose wording differs for exactly 1 and
	/// for more, with the item id as callbackParam, and returns false.
	/// </summary>
	public bool checkItemCostEnough (ushort itemCostStaticID, int costNum)
	{
		if (Singleton<BagManager>.Instance.GetItemCount (itemCostStaticID) < costNum)
		{
			UIMsgbox.Instance.reset ();
			UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
			if (costNum == 1)
			{
				UIMsgbox.Instance.strContent = string.Format (StringTable.Fn(), Singleton<LinkTextFormatter>.Instance.FormatRoleLabel (itemCostStaticID, false, true));
			}
			else
			{
				UIMsgbox.Instance.strContent = string.Format (StringTable.FO(), Singleton<LinkTextFormatter>.Instance.FormatRoleLabel (itemCostStaticID, false, true));
			}
			UIMsgbox.Instance.callbackObj = base.gameObject;
			UIMsgbox.Instance.callbackFun = StringTable.Fo();
			UIMsgbox.Instance.callbackParam = itemCostStaticID;
			UIMsgbox.Instance.owner = base.gameObject;
			UIMsgbox.Instance.contentLineWidth = 220;
			UIMsgbox.Instance.strBtnOK = StringTable.FP();
			UIMsgbox.Instance.underUIShow = true;
			IBaseUI<UIMsgbox>.simpleShow ();
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// The ushort item id stored in callBackParam is used to look up a store product, which UIStore
	/// opens with.
	/// </summary>
	private void callbackItemCostEnoughLinkStore (UIMsgbox.MsgboxResult answer)
	{
		if (answer.bOK)
		{
			IBaseUI<UIStore>.simpleShow(new object[]{Singleton<StoreController>.Instance.GetProductById((ushort)answer.callBackParam)});
		}
	}

	/// <summary>
	/// Events are ignored while hidden. The five role-related events share one refresh that also
	/// re-hides the avoid-enemy checkbox.
	/// </summary>
	public override void onLocalProtocol(ResultCode eventID, object[] data)
	{
		if (!isShow())
		{
			return;
		}
		switch (eventID)
		{
		case ResultCode.RefreshRoleSceneInfo:
		case ResultCode.RefreshBuff:
		case ResultCode.RefreshNatualSkill:
		case ResultCode.RefreshSkill:
		case ResultCode.RefreshDaShiSkill:
			refreshRoleSceneInfo();
			refreshCheckAvoidEnemy();
			break;
		case ResultCode.TeamMemberChanged:
			refreshTeamStatus();
			break;
		case ResultCode.RefreshSimpleChat:
			refreshSimpleChatContent();
			break;
		case ResultCode.RefreshVIPBtn:
			refreshVIPBtn();
			break;
		}
	}

	private void onClickPhotoForAttr ()
	{
		IBaseUI<UIRoleInfo>.simpleShow ();
	}

	/// <summary>
	/// Opens the pet view on the natural tab only when amf.Z() is true and amf.y() false; every
	/// other case opens the skill tab.
	/// </summary>
	private void onClickPhotoForSkill ()
	{
		RoleData roleInfo = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
		if (!roleInfo.amf.y() && roleInfo.amf.Z())
		{
			IBaseUI<UIRoleInfo>.simpleShow(new object[]{roleInfo, UIRoleInfo.TabKind.PetView, false, UIAttribute.AttributeTab.eNatural});
		}
		else
		{
			IBaseUI<UIRoleInfo>.simpleShow(new object[]{roleInfo, UIRoleInfo.TabKind.PetView, false, UIAttribute.AttributeTab.eSkill});
		}
	}

	private void onOpenGeneralChatUI ()
	{
		IBaseUI<UIChat>.simpleToggleShowHide ();
	}

	/// <summary>
	/// The panel is not shown here; Update shows it after the 5-frame countdown.
	/// </summary>
	private void onOpenSceneFace ()
	{
		m_sceneFaceDelayFrameShow = 5;
	}

	private void onOpenTeam ()
	{
		IBaseUI<UITeam>.simpleToggleShowHide ();
	}

	/// <summary>
	/// Takes one team message; if its sender's role info is gone it recurses to take the next, so
	/// stale entries are skipped until a usable one appears or the queue returns null. Requests
	/// pass the Currency id as callbackParam, invites pass the ItemId.
	/// </summary>
	private void onHandleTeamNotify ()
	{
		StoreSlot teamNotify = MonoSingleton<TeamMng>.Instance.dequeneTeamMsg ();
		if (teamNotify != null)
		{
			if(!Singleton<SceneRoleManager>.Instance.HasRoleInfo(teamNotify.Currency))
			{
				onHandleTeamNotify();
				return;
			}
			RoleInfoSync otherInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry (teamNotify.Currency, true);
			UIMsgbox.Instance.reset ();
			UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
			UIMsgbox.Instance.strBtnOK = StringTable.Fp();
			UIMsgbox.Instance.strBtnCancel = StringTable.FQ();
			UIMsgbox.Instance.callbackObj = base.gameObject;
			if (teamNotify.age == Spread.Request)
			{
				UIMsgbox.Instance.strContent = string.Format (StringTable.Fq(), otherInfo.Data.A (true, false, true, false, StringTable.eN(), false, 0));
				UIMsgbox.Instance.callbackFun = StringTable.FR();
				UIMsgbox.Instance.callbackParam = teamNotify.Currency;
			}
			else if (teamNotify.age == Spread.Invite)
			{
				UIMsgbox.Instance.strContent = string.Format(StringTable.Fr(), otherInfo.Data.A (true, false, true, false, StringTable.eN(), false, 0));
				UIMsgbox.Instance.callbackFun = StringTable.FS();
				UIMsgbox.Instance.callbackParam = teamNotify.ItemId;
			}
			IBaseUI<UIMsgbox>.simpleShow ();
		}
	}

	private void onRequestJoinRet (UIMsgbox.MsgboxResult answer)
	{
		// bOK sends 0 and any other answer 1, with the id cast back to PackedDbId.
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.TeamResponseJoin, new object[]{(PackedDbId)answer.callBackParam, (byte)(answer.bOK ? 0 : 1)});
	}

	private void onInviteJoinRet (UIMsgbox.MsgboxResult answer)
	{
		// Same answer encoding as onRequestJoinRet, with the invite id cast back to ushort.
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.TeamResponseInvitation, new object[]{(ushort)answer.callBackParam, (byte)(answer.bOK ? 0 : 1)});
	}

	private void onHandleWhisperNotify ()
	{
		// Opens private chat with text built from '@' and the stored whisper name.
		IBaseUI<UIChat>.simpleShow (ChatChannelText.ChatChannel.Private, string.Format (StringTable.Fs(), '@', Singleton<ChatMng>.Instance.whisperName));
	}

	private void onHandleTradeNotify ()
	{
		// m_tradeMsg is consumed on every path: cleared when the role is gone or after the box is
		// shown, so the icon hides on the next Update.
		if(m_tradeMsg != null)
		{
			if(!Singleton<SceneRoleManager>.Instance.HasRoleInfo(m_tradeMsg.DbId))
			{
				m_tradeMsg = null;
				return;
			}
			RoleInfoSync otherInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry (m_tradeMsg.DbId, true);
			UIMsgbox.Instance.reset ();
			UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
			UIMsgbox.Instance.strBtnOK = StringTable.Fp();
			UIMsgbox.Instance.strBtnCancel = StringTable.FQ();
			UIMsgbox.Instance.callbackObj = base.gameObject;
			UIMsgbox.Instance.strContent = string.Format (StringTable.FT(), otherInfo.Data.A (false, false, true, false, StringTable.eN(), false, 0));
			UIMsgbox.Instance.callbackFun = StringTable.Ft();
			UIMsgbox.Instance.callbackParam = m_tradeMsg.DbId;
			IBaseUI<UIMsgbox>.simpleShow ();
			m_tradeMsg = null;
		}
	}

	/// <summary>
	/// Sends TradeRequest with byte 2 on OK and byte 1 otherwise; onTradeRequest uses byte 0 to
	/// start one.
	/// </summary>
	private void onRequestTradeRet (UIMsgbox.MsgboxResult answer)
	{
		if (answer.bOK)
		{	// open it
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.TradeRequest, new object[]{(byte)2, (PackedDbId)answer.callBackParam});
		}
		else
		{	// switch it off
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.TradeRequest, new object[]{(byte)1, (PackedDbId)answer.callBackParam});
		}
	}

	/// <summary>
	/// Same flow as onHandleTradeNotify for m_pkMsg, keyed by RoleId.
	/// </summary>
	private void onHandlePKNotify ()
	{
		if (m_pkMsg != null)
		{
			if(!Singleton<SceneRoleManager>.Instance.HasRoleInfo(m_pkMsg.RoleId))
			{
				m_pkMsg = null;
				return;
			}
			RoleInfoSync otherInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry (m_pkMsg.RoleId, true);
			UIMsgbox.Instance.reset ();
			UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
			UIMsgbox.Instance.strBtnOK = StringTable.Fp();
			UIMsgbox.Instance.strBtnCancel = StringTable.FQ();
			UIMsgbox.Instance.callbackObj = base.gameObject;
			UIMsgbox.Instance.strContent = string.Format (StringTable.FU(), otherInfo.Data.A (true, false, true, false, StringTable.eN(), false, 0));
			UIMsgbox.Instance.callbackFun = StringTable.Fu();
			UIMsgbox.Instance.callbackParam = m_pkMsg.RoleId;
			IBaseUI<UIMsgbox>.simpleShow ();
			m_pkMsg = null;
		}
	}
	
	/// <summary>
	/// PK answers use the same byte codes as trade answers: 2 on OK, 1 otherwise.
	/// </summary>
	private void onRequestPKRet (UIMsgbox.MsgboxResult answer)
	{
		if(answer.bOK)
		{	// open it
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.PKRequest, new object[]{(byte)2, (PackedDbId)answer.callBackParam});
		}
		else
		{	// switch it off
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.PKRequest, new object[]{(byte)1, (PackedDbId)answer.callBackParam});
		}
	}

	/// <summary>
	/// Sends the operation only if slot aab still holds an item with the same template id aaa,
	/// passing server time, byte 1, the slot and count 1; the prompt closes in either case.
	/// </summary>
	private void onClickQuickEquip(ItemNotice offLineGotItem)
	{
		ItemInstance itemReslt = Singleton<BagManager>.Instance.GetSlot ((int)offLineGotItem.aal.aab);
		if(itemReslt != null && itemReslt.aaa == offLineGotItem.aal.aaa)
		{
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.ItemOperationRequest, new object[]{MonoSingleton<NetMng>.Instance.CurServerTime32, (byte)1, offLineGotItem.aal.aab, (ushort)1});
		}
		m_quickEquipRoot.SetActive(false);
	}

	private void onCloseQuickEquip()
	{
		m_quickEquipRoot.SetActive (false);
	}

	/// <summary>
	/// Skips the menu for id zero or the local player's own id. Trade is added only when
	/// m_tradeEnable is set; trade and the next option get !IsFighting as their last argument, and
	/// two options target SocialMng's object instead of this one.
	/// </summary>
	public void popRoleNameMenus (string RoleName, PackedDbId AUID)
	{
		if(AUID != (PackedDbId)0 && AUID != MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.alo)
		{
			UIPopMenu.Instance.reset();
			UIPopMenu.Instance.titleText = RoleName;
			UIPopMenu.Instance.addOption (StringTable.FV(), base.gameObject, StringTable.Fv(), AUID);
			UIPopMenu.Instance.addOption (StringTable.FW(), base.gameObject, StringTable.Fw(), RoleName);
			if(MonoSingleton<UIManager>.Instance.m_tradeEnable)
			{
				UIPopMenu.Instance.addOption (StringTable.FX(), base.gameObject, StringTable.Fx(), AUID, !MonoSingleton<FightMng>.Instance.IsFighting);
			}
			UIPopMenu.Instance.addOption (StringTable.FY(), base.gameObject, StringTable.Fy(), AUID, !MonoSingleton<FightMng>.Instance.IsFighting);
			UIPopMenu.Instance.addOption (StringTable.FZ(), MonoSingleton<SocialMng>.Instance.gameObject, StringTable.Fz(), RoleName);
			UIPopMenu.Instance.addOption (StringTable.fA(), MonoSingleton<SocialMng>.Instance.gameObject, StringTable.fa(), RoleName);
			UIPopMenu.Instance.addOption (StringTable.fB(), base.gameObject, StringTable.fb(), AUID);
			IBaseUI<UIPopMenu>.simpleShow ();
		}
	}

	/// <summary>
	/// Refused locally when E() is true and D() false, or when TeamMng reports the team full;
	/// otherwise TeamApplyRequest is sent.
	/// </summary>
	private void onRequestTeam (PackedDbId AUID)
	{
		if (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.E () && !MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.D()) {
			Singleton<ChatMng>.Instance.AddLocalMessage (ChatChannelText.ChatChannel.Team, StringTable.fC());
			return;
		}
		if (MonoSingleton<TeamMng>.Instance.IsTeamFull) {
			Singleton<ChatMng>.Instance.AddLocalMessage (ChatChannelText.ChatChannel.Team, StringTable.fc());
			return;
		}
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.TeamApplyRequest, new object[]{AUID});
	}

	private void onPrivateChat (string RoleName)
	{
		IBaseUI<UIChat>.simpleShow (ChatChannelText.ChatChannel.Private, string.Format(StringTable.Fs(), '@', RoleName));
	}

	/// <summary>
	/// Sends TradeRequest with byte 0 only when the other role has an Owner and GameTime.A accepts
	/// both positions with 10; otherwise a tip is shown.
	/// </summary>
	private void onTradeRequest (PackedDbId AUID)
	{
		RoleInfoSync otherInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry (AUID, true);
		if (otherInfo.Owner != null && GameTime.A (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_cachedTransform.position, otherInfo.Owner.m_cachedTransform.position, 10f)) 
		{
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.TradeRequest, new object[]{(byte)0, AUID});
		} 
		else 
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip (StringTable.fD());
		}
	}

	/// <summary>
	/// Same check and encoding as onTradeRequest, but with PKRequest.
	/// </summary>
	private void onPKRequest (PackedDbId AUID)
	{
		RoleInfoSync otherInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry (AUID, true);
		if (otherInfo.Owner != null && GameTime.A (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_cachedTransform.position, otherInfo.Owner.m_cachedTransform.position, 10f)) 
		{
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send (CommandCode.PKRequest, new object[]{(byte)0, AUID});
		} 
		else 
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip (StringTable.fd());
		}
	}

	/// <summary>
	/// Shows the info panel at once when needsRefresh is true; otherwise only stores the id in
	/// pendingInfoRoleKey.
	/// </summary>
	private void onViewRole (PackedDbId AUID)
	{
		RoleInfoSync otherInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry (AUID, true);
		if(otherInfo.needsRefresh)
		{
			IBaseUI<UIRoleInfo>.simpleShow(otherInfo.Data);
		}
		else
		{
			Singleton<SceneRoleManager>.Instance.pendingInfoRoleKey = AUID;
		}
	}

	// VIP
	private void onClickVIP ()
	{
		IBaseUI<UIVIP>.simpleToggleShowHide ();
	}

	/// <summary>
	/// If beginGuaiJi returns false the box is unticked again; with no local player nothing
	/// happens.
	/// </summary>
	private void onCheckGuaiJi (bool isChecked)
	{
		Player localPlayer = MonoSingleton<SceneMng>.Instance.m_localPlayer;
		if (localPlayer != null)
		{
			if (isChecked)
			{
				if (!localPlayer.beginGuaiJi (null))
				{
					m_checkGuaiJi.setChecked(false, false);
				}
			}
			else
			{
				localPlayer.stopGuaiJi ();
			}
		}
	}

	/// <summary>
	/// Same pattern as onCheckGuaiJi for avoid-enemy mode.
	/// </summary>
	private void onCheckAvoidEnemy (bool isChecked)
	{
		Player localPlayer = MonoSingleton<SceneMng>.Instance.m_localPlayer;
		if (localPlayer != null)
		{
			if (isChecked)
			{
				if (!localPlayer.beginAvoidEnemy())
				{
					m_checkAvoidEnemy.setChecked(false, false);
				}
			}
			else
			{
				localPlayer.stopAvoidEnemy();
			}
		}
	}

	/// <summary>
	/// args[0] must be a boxed ushort and args[1] a GameObject. The box text lists the target item
	/// with count cfg.a, a marker chosen by whether every required item is in stock, each required
	/// item with its count, and a currency line when aqf is not Priority2.Null.
	/// </summary>
	public void showExchangePanel(object[] args)
	{
		ushort exchangeID = (ushort)args[0];
		GameObject owner = (GameObject)args[1];
		ExchangeConfig cfg = Singleton<TableLoader>.Instance.GetRow<ExchangeConfig>(exchangeID);
		if(cfg == null)
		{
			return;
		}
		UIMsgbox.Instance.reset();
		UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
		UIMsgbox.Instance.owner = owner;
		UIMsgbox.Instance.callbackObj = base.gameObject;
		UIMsgbox.Instance.callbackFun = StringTable.fE();
		UIMsgbox.Instance.callbackParam = exchangeID;
		UIMsgbox.Instance.contentLineWidth = 0;
		UIMsgbox.Instance.contentLeft = true;
		UIMsgbox.Instance.underUIShow = true;

		UIMsgbox.Instance.strContent = StringTable.fe();
		UIMsgbox.Instance.strContent += StringTable.fF();
		UIMsgbox.Instance.strContent += Singleton<LinkTextFormatter>.Instance.FormatRoleLabel(cfg.aqe, true, true);
		UIMsgbox.Instance.strContent += string.Format(StringTable.ff(), Singleton<BagManager>.Instance.BuildItemName((ItemInstance)null, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(cfg.aqe), true), cfg.a);
		UIMsgbox.Instance.strContent += StringTable.fG();

		bool enough = true;
		// aqh and aqi are read as parallel lists by index; the scan stops at the first item that
		// is short.
		for (int i =0; i< cfg.aqh.Count;i++)
		{
			if(Singleton<BagManager>.Instance.GetItemCount(cfg.aqh[i]) < cfg.aqi[i])
			{
				enough = false;
				break;
			}
		}
		UIMsgbox.Instance.strContent += enough ? StringTable.eN() : StringTable.GetString212();

		UIMsgbox.Instance.strContent += StringTable.fg();

		for (int i =0; i< cfg.aqh.Count;i++)
		{
			// An fF() piece is inserted before items 0, 2, 4 and so on.
			if(i%2==0)
				UIMsgbox.Instance.strContent += StringTable.fF();

			UIMsgbox.Instance.strContent += Singleton<LinkTextFormatter>.Instance.FormatRoleLabel(cfg.aqh[i], true, true);
			UIMsgbox.Instance.strContent += string.Format(StringTable.ff(), Singleton<BagManager>.Instance.BuildItemName((ItemInstance)null, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(cfg.aqh[i]), true), cfg.aqi[i]);

			UIMsgbox.Instance.strContent += StringTable.GetString27();
		}
		if(cfg.aqf != Priority2.Null)
		{
			UIMsgbox.Instance.strContent += StringTable.fG();
			// The currency marker uses the same choice as the item marker: balance at or above aqg
			// picks eN().
			UIMsgbox.Instance.strContent += Singleton<BagManager>.Instance.GetCurrency(cfg.aqf) >= cfg.aqg ? StringTable.eN() : StringTable.GetString212();
			UIMsgbox.Instance.strContent += StringTable.fH();
			
			UIMsgbox.Instance.strContent += StringTable.fF();
			UIMsgbox.Instance.strContent += StringTable.fh();
			UIMsgbox.Instance.strContent += Singleton<LinkTextFormatter>.Instance.FormatByUnit(cfg.aqf, cfg.aqg, false);
		}

		IBaseUI<UIMsgbox>.simpleShow ();
	}

	/// <summary>
	/// On OK the config is looked up again from the id, then the item check and the currency check
	/// run; either one shows its own message and stops the exchange.
	/// </summary>
	private void callbackExchange (UIMsgbox.MsgboxResult answer)
	{
		if (answer.bOK)
		{	// exchange
			ushort exchangeID = (ushort)answer.callBackParam;
			ExchangeConfig cfg = Singleton<TableLoader>.Instance.GetRow<ExchangeConfig>(exchangeID);
			if(cfg == null)
			{
				return;
			}
			if(!MonoSingleton<UIShare>.Instance.checkItemElementSex(cfg.aqe, StringTable.fI()))
			{
				return;
			}
			if(!MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(
				cfg.aqf, cfg.aqg))
			{	
				return;
			}
			
			List<byte> basksToClear = new List<byte>();
			// For each required item, walks its slots by rising index and subtracts each slot's
			// count until the need is met. E.g. needing 7 with slots of 5 and 4 takes both slots.
			// If slots run out first, a tip names the item and nothing is sent.
			for (int i =0; i< cfg.aqh.Count;i++)
			{
				ushort remainNum = cfg.aqi[i];
				int index = 0;
				while(remainNum > 0)
				{
					byte sectionIndex;
					ushort itemNum;
					if(Singleton<BagManager>.Instance.TryFindNthSlot(cfg.aqh[i], index, out sectionIndex, out itemNum))
					{
						if(remainNum > itemNum)
						{
							remainNum -= itemNum;
						}
						else
						{
							remainNum = 0;
						}
						
						index++;
						basksToClear.Add(sectionIndex);
					}
					else
					{
						MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.fi() + Singleton<LinkTextFormatter>.Instance.FormatRoleLabel(cfg.aqh[i], false, true));
						return;
					}
				}
			}
			
			// The slot count is sent as a byte together with the exchange id and the slot index
			// array.
			byte theNum = (byte)basksToClear.Count;
			byte[] basks = basksToClear.ToArray ();
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TidyAndLoseItemOrSkill, new object[]{(ushort)0, exchangeID, theNum, basks});
		}
	}

	// about item operation
	private void onClickItem (ItemSlot slot)
	{
		// Only slots with template data open the tooltip; Stage.Pet templates also show the
		// equipped item for slot apg, Stage.ItemObject templates show the slot description.
		if (slot.itemBase != null)
		{
			UIShow.Options.reset();
			UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(slot.item, slot.itemBase, false, false, false);
			UIShow.Options.attachTarget = slot.quality;
			
			if(slot.itemBase.aov == Stage.Pet)
			{	// normal show equip attr
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(slot.itemBase.apg, true);
			}
			else if(slot.itemBase.aov == Stage.ItemObject)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(slot.item, slot.itemBase, true);
			}
			IBaseUI<UIShow>.simpleShow ();
		}
	}
}
