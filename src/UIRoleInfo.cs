/*
 * Shows a role's fashion slots and model, pet equipment and model, or blessing-spirit level, stars
 * and description, for the local player or for another role. reset takes the role and tab from
 * optional parameters, switches the attribute panel and tab objects, then fills the active tab's
 * panel. The role model is built at once, while pet and spirit models are loaded lazily in Update
 * whenever GameTime is initialised and no model is shown. clearModels destroys shown models, which
 * is what makes Update load them again. Button callbacks send unload, transmogrify and upgrade
 * commands over the TCP session after cost checks.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using App.Levels;
using Game;
using App.Display;
using App.PetPlacement;
using App.Codecs;
using App.Net;
using StringResources;

/// <summary>
/// One set of item slots is created at runtime and shared by two tabs: it sits on the fashion
/// sprites for the role tab and is moved onto the pet equipment sprites for the pet tab.
/// </summary>
[AddComponentMenu("Scripts/GUI/Single/UIRoleInfo")]

public class UIRoleInfo : IBaseUI<UIRoleInfo>
{
	//! 组选项卡组件
	public UIGroupSelectTab		m_groupTab;
	//! 道具格
	public ItemSlot[]			m_itemSlots;
	//! 时装选项卡
	public GameObject			m_roleViewTab;
	//! 时装选项卡的父对象
	public Transform			m_roleViewParent;
	//! 当前显示的时装
	GameObject					m_roleView = null;
	//! 当前显示模型的transform
	Transform					m_roleViewTrans = null;
	//! 时装栏
	public UISprite[]			m_roleFashionSlots;
	//! 宠物选项卡
	public GameObject			m_petViewTab;
	//! 宠物选项卡的父对象
	public Transform			m_petViewParent;
	//! 当前显示的宠物
	GameObject					m_petView = null;
	//! 当前显示模型的transform
	Transform					m_petViewTrans = null;
	//! 当前显示的宠物ID
	ushort						m_petModelID = 0;
	//! 宠物装备栏
	public UISprite[]			m_petEquipSlots;
	//! 当前等待加载的Label
	public UILabel				m_petLoadWait;
	//! 宠物星位级别文本
	public UILabel				m_stageLevel;
	//! 转生按钮
	public UIButtonMessage		m_petTransBtn;
	//! 宠物属性按钮
	public UIButtonMessage		m_petAttrBtn;
	//! 宠物转生Label
	public UILabel				m_petTransLabel;
	//! 祝福之灵选项卡
	public GameObject			m_angelViewTab;
	//! 祝福之灵选项卡的父对象
	public Transform			m_angelViewParent;
	//! 当前显示的祝福之灵
	GameObject					m_angelView = null;
	//! 当前显示模型的transform
	Transform					m_angelViewTrans = null;
	//! 当前显示的祝福之灵ID
	ushort						m_angelModelID = 0;
	//! 祝福之灵描述文本
	public UILabel				m_angelDesc;
	//! 祝福之灵升级按钮
	public UIButtonMessage		m_angelUpgradeBtn;
	//! 祝福之灵道具不足时, 自动购买
	public UICheckbox			m_angelAutoBuy;
	//! 祝福之灵1级星星
	public UISprite[]			m_angelStars;
	//! 祝福之灵1~10星星
	public UISprite[]			m_angelStar2s;
	//! 当前等待加载的Label
	public UILabel				m_angelLoadWait;
	//! 选项卡
	public enum TabKind
	{
		/// <summary>
		/// Values are cast to and from the group tab's int index in reset and onSelectTab, so the
		/// member order must match the tab order of m_groupTab.
		/// </summary>
		RoleView	,							//! 装备&时装
		PetView		,							//! 宠物
		AngelView									//! 祝福之灵
	};
	//! 当前页签
	public TabKind				m_curTab;
	//! 当前角色信息
	public RoleData				m_roleInfo;
	//! 属性按钮
	public Transform			m_AttributeBtn;
	//! 战力Label
	public UILabel				m_powerLabel;

	/*! ---------------------------************--------------------------- !*/
	/*! brief 唤醒
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	protected override void Awake()
	{
		base.Awake();
		// One slot per fashion sprite, replacing any inspector-assigned m_itemSlots; the pet tab
		// reuses these, so it can show at most this many slots.
		int nCount = m_roleFashionSlots.Length;
		//初始化道具条
		m_itemSlots = new ItemSlot[nCount];
		for(int i=0;i<nCount;i++)
		{
			UISprite roleFashionSlot = m_roleFashionSlots[i];
			// Each slot takes its placeholder sprite's depth, parent and local position, so it
			// appears exactly where the sprite sits.
			m_itemSlots[i] = ItemSlot.dynamicCreate(null, null, roleFashionSlot.depth, false, roleFashionSlot.cachedTransform.parent, roleFashionSlot.cachedTransform.localPosition, Vector3.one, base.gameObject, StringTable.GetString207(), null, null);
		}
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 启动
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void Start()
	{
		// Registers with UIManager for scene-release handling and for local events.
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 重置
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	public override void reset(params object[] _params)
	{
		// Models are always cleared first, so a new reset never shows the previous role's models;
		// this also zeroes m_petModelID and shows the loading labels until Update places a model.
		clearModels();

		// Defaults are the local player's role and the pet tab. Optional params, read in order:
		// [0] RoleData, [1] TabKind, [2] bool that suppresses the attribute panel, [3]
		// AttributeTab; a wrong type throws InvalidCastException.
		m_roleInfo = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
		m_curTab   = TabKind.PetView;
		bool bShareAttr = false;
		if(_params!=null)
		{
			if(_params.Length>0)
			{
				m_roleInfo = (RoleData)_params[0];
			}
			if(_params.Length>1)
			{
				m_curTab   = (TabKind)_params[1];
			}
			if(_params.Length>2)
			{
				bShareAttr = (bool)_params[2];
			}
		}
		// The attribute panel opens beside this one only for the local player and only when not
		// suppressed; otherwise it is hidden.
		if(isLocalPlayer() && !bShareAttr)
		{
			UIAttribute.AttributeTab selPanel = UIAttribute.AttributeTab.eAttr;
			if(_params!=null && _params.Length>3)selPanel = (UIAttribute.AttributeTab)_params[3];
			UIAttribute.simpleShow(m_roleInfo,selPanel);
		}
		else
		{
			UIAttribute.simpleHide();
		}
		// Exactly one tab object stays active.
		m_roleViewTab.SetActive(m_curTab==TabKind.RoleView);
		m_petViewTab.SetActive(m_curTab==TabKind.PetView);
		m_angelViewTab.SetActive(m_curTab==TabKind.AngelView);
		if(m_curTab==TabKind.RoleView)
		{
			resetRoleViewPanel();
		}
		else if(m_curTab==TabKind.PetView)
		{
			resetPetViewPanel();
		}
		else if(m_curTab==TabKind.AngelView)
		{
			resetAngelViewPanel();
		}

		m_title.text = m_roleInfo.getNameString(false,false,true,false,StringTable.GetString494(),false,0);
		m_groupTab.setSelectIndex((int)m_curTab,false);
	}
	//! 重置时装栏
	void resetRoleViewPanel()
	{
		// Unlike the pet and spirit panels, this rebuilds the role model on every call, and
		// clearModels also destroys any pet or spirit model.
		clearModels();
		m_roleView = Singleton<RoleEquipTable>.Instance.CreateModel(m_roleInfo);
		// Puts the model on the parent's layer.
		GameTime.setLayer(m_roleView, m_roleViewParent.gameObject.layer);
		m_roleViewTrans = m_roleView.transform;
		m_roleViewTrans.parent        = m_roleViewParent;
		m_roleViewTrans.localPosition = Vector3.zero;
		m_roleViewTrans.localRotation = Quaternion.identity;
		m_roleViewTrans.localScale    = Vector3.one;
		// Needs m_fashions to hold at least as many entries as there are fashion sprites; an id of
		// 0 marks an empty slot, which setData with nulls clears.
		for(int i=0,nCount=m_roleFashionSlots.Length;i<nCount;++i)
		{
			ItemInstance item = m_roleInfo.m_fashions[i];
			if(item.id!=0)
			{
				ItemTemplate itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.id);
				m_itemSlots[i].setData(item,itemBase,null,null,false);
			}
			else
			{
				m_itemSlots[i].setData(null,null,null,null,false);
			}
			UISprite roleFashionSlot = m_roleFashionSlots[i];
			// Moves the shared slot back onto this fashion sprite, undoing any placement made by
			// the pet tab.
			m_itemSlots[i].setParent(roleFashionSlot.depth,false,roleFashionSlot.cachedTransform.parent,roleFashionSlot.cachedTransform.localPosition,Vector3.one);
		}
	}
	//! 重置宠物界面
	void resetPetViewPanel()
	{
		// Keeps the loaded model when only equipment changed, such as on a PetEquips refresh; a
		// different pet ID clears it, and Update then loads the new pet.
		if(m_roleInfo.m_petInfo.getPetID()!=m_petModelID)
		{
			clearModels();
		}
		// Needs m_petEquipSlots to be no longer than m_itemSlots and m_equip; id 0 again means an
		// empty slot.
		for(int i=0,nCount=m_petEquipSlots.Length;i<nCount;++i)
		{
			ItemInstance item = m_roleInfo.m_petInfo.m_equip[i];
			if(item.id!=0)
			{
				ItemTemplate itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.id);
				m_itemSlots[i].setData(item,itemBase,null,null,false);
			}
			else
			{
				m_itemSlots[i].setData(null,null,null,null,false);
			}
			UISprite petEquipSlot = m_petEquipSlots[i];
			m_itemSlots[i].setParent(petEquipSlot.depth,false,petEquipSlot.cachedTransform.parent,petEquipSlot.cachedTransform.localPosition,Vector3.one);
		}

		// Stage is formatted as a byte value, followed by the star count.
		m_stageLevel.text = string.Format(StringTable.GetString495(),(byte)m_roleInfo.m_petInfo.m_stage,m_roleInfo.m_petInfo.m_star);

		if(isLocalPlayer())
		{
			// For the local player the transmogrify button follows checkTran and the label depends
			// on whether the pet type is already eTransmogrify; for other roles both buttons are
			// disabled and the label is fixed.
			m_petTransBtn.setButtonDisable(!m_roleInfo.m_petInfo.checkTran());
			m_petAttrBtn.setButtonDisable(false);
			if(m_roleInfo.m_petInfo.m_petType!=Group.eTransmogrify)
			{
				m_petTransLabel.text = StringTable.GetString496();
			}
			else
			{
				m_petTransLabel.text = StringTable.GetString497();
			}
		}
		else
		{
			m_petTransBtn.setButtonDisable(true);
			m_petAttrBtn.setButtonDisable(true);
			m_petTransLabel.text = StringTable.GetString497();
		}

		m_powerLabel.text = string.Format(StringTable.GetString498(),m_roleInfo.m_petInfo.getPower());
	}
	//! 重置祝福之灵界面
	void resetAngelViewPanel()
	{
		// Same rule as the pet panel: the spirit model is cleared only when the spirit ID changed.
		if(m_roleInfo.m_petInfo.getAngelID()!=m_angelModelID)
		{
			clearModels();
		}
		string desc = string.Empty;
		AngelRow curAngel = null;
		// Level 0 means no spirit, leaving curAngel null; level 100 is the cap, so nextAngel stays
		// null there.
		if(m_roleInfo.m_petInfo.m_nAngelLevel>0)
		{
			curAngel = Singleton<TableLoader>.Instance.GetRow<AngelRow>((ushort)m_roleInfo.m_petInfo.m_nAngelLevel);
		}
		AngelRow nextAngel = null;
		if(m_roleInfo.m_petInfo.m_nAngelLevel<100)
		{
			nextAngel = Singleton<TableLoader>.Instance.GetRow<AngelRow>((ushort)(m_roleInfo.m_petInfo.m_nAngelLevel+1));
		}
		int level2  = 0;
		int level10 = 0;
		if(m_roleInfo.m_petInfo.m_nAngelLevel>0)
		{
			// Splits level 1..100 into a tens group and a position within it. Level 37: (36)/10+1
			// = 4 first-row stars and 36%10+1 = 7 second-row stars; level 40 gives 4 and 10; level
			// 0 lights none.
			level2  = (m_roleInfo.m_petInfo.m_nAngelLevel-1)/10+1;
			level10 = (m_roleInfo.m_petInfo.m_nAngelLevel-1)%10+1;
		}
		// Both star arrays need at least 10 entries.
		for(int i=0;i<10;++i)
		{
			if(i+1<=level2)m_angelStars[i].spriteName = StringTable.GetString499();
			else           m_angelStars[i].spriteName = StringTable.GetString500();
			if(i+1<=level10)m_angelStar2s[i].spriteName = StringTable.GetString501();
			else            m_angelStar2s[i].spriteName = StringTable.GetString502();
		}

		// Only the local player sees the upgrade button and auto-buy checkbox; the button is
		// disabled at level 100 and the checkbox mirrors the stored preference.
		if(isLocalPlayer())
		{
			m_angelUpgradeBtn.gameObject.SetActive(true);
			m_angelAutoBuy.gameObject.SetActive(true);
			m_angelUpgradeBtn.setButtonDisable(m_roleInfo.m_petInfo.m_nAngelLevel>=100);
			m_angelAutoBuy.setChecked(Singleton<AccountStore>.Instance.m_bSpicilAngelAutoBuy,false);
			// The description is built from the quality line, a separator and the row's text, then
			// either the next level's requirement or the max-level text.
			if(curAngel!=null)
			{
				m_angelUpgradeBtn.GetComponentInChildren<UILabel>().text = StringTable.GetString503();
				desc += string.Format(StringTable.GetString504(),curAngel.m_nQuality);
				desc += StringTable.GetString33();
				desc += curAngel.m_desc;
				if(nextAngel!=null)
				{
					// Arguments are the owned count of the next level's item, the required count
					// and a formatted label for that item.
					desc += string.Format(StringTable.GetString505(),Singleton<BagManager>.Instance.GetItemCount(nextAngel.m_itemAid),nextAngel.m_itemCnt,Singleton<LinkTextFormatter>.Instance.FormatRoleLabel(nextAngel.m_itemAid,false,true));
				}
				else
				{
					desc += StringTable.GetString506();
				}
			}
			else
			{
				m_angelUpgradeBtn.GetComponentInChildren<UILabel>().text = StringTable.GetString507();
				desc += StringTable.GetString508();
				if(nextAngel!=null)
				{
					desc += string.Format(StringTable.GetString509(),Singleton<BagManager>.Instance.GetItemCount(nextAngel.m_itemAid),nextAngel.m_itemCnt,Singleton<LinkTextFormatter>.Instance.FormatRoleLabel(nextAngel.m_itemAid,false,true));
				}
			}
		}
		else
		{
			// Other roles get no controls, only the current spirit's description or a fixed text
			// when level is 0.
			m_angelUpgradeBtn.gameObject.SetActive(false);
			m_angelAutoBuy.gameObject.SetActive(false);
			if(curAngel!=null)
			{
				desc += string.Format(StringTable.GetString504(),curAngel.m_nQuality);
				desc += StringTable.GetString33();
				desc += curAngel.m_desc;
			}
			else
			{
				desc += StringTable.GetString510();
			}
		}
		m_angelDesc.text = desc;
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 清理
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	public override void clear(params object[] _params)
	{
		// After this m_roleInfo is null, so reset must run again before anything that reads it,
		// such as Update or isLocalPlayer.
		clearModels();
		m_roleInfo   = null;
		UIAttribute.simpleHide();
	}
	//! 清理模型
	void clearModels()
	{
		if(m_roleView   !=null)
		{
			// Destroying a GameObject does not destroy mesh assets, so the role model's shared
			// mesh is destroyed explicitly too.
			SkinnedMeshRenderer skinnedMeshRenderer =		m_roleView.GetComponent<SkinnedMeshRenderer>();
			if(skinnedMeshRenderer!=null)GameObject.Destroy(skinnedMeshRenderer.sharedMesh);
			GameObject.Destroy(m_roleView);
			m_roleView   = null;
			m_roleViewTrans = null;
		}
		if(m_petView  !=null)
		{
			GameObject.Destroy(m_petView);
			m_petView  = null;
			m_petViewTrans = null;
		}
		if(m_angelView!=null)
		{
			GameObject.Destroy(m_angelView);
			m_angelView= null;
			m_angelViewTrans = null;
		}
		m_petModelID   = 0;
		m_petLoadWait.gameObject.SetActive(true);
		m_angelLoadWait.gameObject.SetActive(true);
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 帧更新
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void Update()
	{
		// Load is retried every frame while the view is null: if LoadModelPrefab returns null the
		// loading label stays shown and the next frame tries again.
		if(m_curTab==TabKind.PetView)
		{
			if(GameTime.m_bInited && m_petView==null)
			{
				m_petView    = Singleton<CompanionSpawner>.Instance.LoadModelPrefab(m_roleInfo.m_petInfo.getPetID());
				if(m_petView!=null)
				{
					GameTime.setLayer(m_petView, m_petViewParent.gameObject.layer);
					m_petViewTrans   = m_petView.transform;
					m_petViewTrans.parent        = m_petViewParent;
					// Vertical offset and scale come per model ID from the spawner; rotation
					// starts at identity, which drag rotation then changes.
					m_petViewTrans.localPosition = new Vector3(0,Singleton<CompanionSpawner>.Instance.GetBaseOffset(m_roleInfo.m_petInfo.getPetID()),0);
					m_petViewTrans.localRotation = Quaternion.identity;
					m_petViewTrans.localScale    = Singleton<CompanionSpawner>.Instance.GetSecondaryScale(m_roleInfo.m_petInfo.getPetID());
					m_petLoadWait.gameObject.SetActive(false);
					// Records which pet is shown so resetPetViewPanel can detect a change of pet.
					m_petModelID = m_roleInfo.m_petInfo.getPetID();
				}
			}
		}
		else if(m_curTab==TabKind.AngelView)
		{
			if(GameTime.m_bInited && m_angelView==null)
			{
				// With no spirit, nothing is loaded and the loading label is hidden; m_angelView
				// stays null, so this branch repeats each frame.
				if(m_roleInfo.m_petInfo.m_nAngelLevel>0)
				{
					m_angelView      = Singleton<CompanionSpawner>.Instance.LoadModelPrefab(m_roleInfo.m_petInfo.getAngelID());
				}
				else
				{
					m_angelLoadWait.gameObject.SetActive(false);
				}
				if(m_angelView!=null)
				{
					GameTime.setLayer(m_angelView, m_angelViewParent.gameObject.layer);
					m_angelViewTrans   = m_angelView.transform;
					m_angelViewTrans.parent        = m_angelViewParent;
					m_angelViewTrans.localPosition = new Vector3(0,Singleton<CompanionSpawner>.Instance.GetBaseOffset(m_roleInfo.m_petInfo.getAngelID()),0);
					m_angelViewTrans.localRotation = Quaternion.identity;
					m_angelViewTrans.localScale    = Singleton<CompanionSpawner>.Instance.GetSecondaryScale(m_roleInfo.m_petInfo.getAngelID());
					m_angelLoadWait.gameObject.SetActive(false);
					m_angelModelID = m_roleInfo.m_petInfo.getAngelID();
				}
			}
		}
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 系统事件
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	public override void onLocalProtocol(ResultCode _op,object[] _params)
	{
		// Ignored while hidden or while viewing another role. Fashions refreshes only the role
		// tab, PetEquips only the pet tab, OtherInfoRsp whichever tab is active.
		if(!isShow())return;
		if(isLocalPlayer())
		{
			switch(_op)
			{
			case ResultCode.Fashions:
				if(m_curTab==TabKind.RoleView)
					resetRoleViewPanel();
				break;
			case ResultCode.PetEquips:
				if(m_curTab==TabKind.PetView)
					resetPetViewPanel();
				break;
			case ResultCode.OtherInfoRsp:
				if(m_curTab==TabKind.RoleView)
				{
					resetRoleViewPanel();
				}
				else if(m_curTab==TabKind.PetView)
				{
					resetPetViewPanel();
				}
				else if(m_curTab==TabKind.AngelView)
				{
					resetAngelViewPanel();
				}
				break;
			}
		}
	}
	//! 是否为本地玩家
	public bool isLocalPlayer()
	{
		// Compares role IDs with the scene's local player, so a RoleData that is not the same
		// object but has the local player's ID also counts as local.
		return m_roleInfo.m_roleId==MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_roleId;
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 关闭按钮
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onClose()
	{
		hide();
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 拖拽面板,UI拖动
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onSharePanelDrag(Vector2 _delta)
	{
		// Rotates the active tab's model about its up axis by the negated horizontal drag in
		// degrees, e.g. a delta of 10 turns it by -10; nothing happens before a model exists.
		if(m_curTab==TabKind.RoleView)
		{
			if(m_roleViewTrans!=null)
				m_roleViewTrans.Rotate(Vector3.up, -_delta.x);
		}
		else if(m_curTab==TabKind.PetView)
		{
			if(m_petViewTrans!=null)
				m_petViewTrans.Rotate(Vector3.up, -_delta.x);
		}
		else if(m_curTab==TabKind.AngelView)
		{
			if(m_angelViewTrans!=null)
				m_angelViewTrans.Rotate(Vector3.up, -_delta.x);
		}
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 选择选项卡回调
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onSelectTab(int _idx)
	{
		// Re-runs the full reset, reloading models. The suppress flag is true when the attribute
		// panel is hidden, so it stays hidden across tab switches and reopens if it was open.
		reset(m_roleInfo,(TabKind)_idx,!UIAttribute.isSimpleShow());
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 处理点击道具时回调
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onClickItem(ItemSlot _slot)
	{
		// Clicking an empty slot does nothing.
		if(_slot.item != null)
		{
			UIShow.Options.reset();
			UIShow.Options.strContent   = Singleton<BagManager>.Instance.BuildDescription(_slot.item,_slot.itemBase,isLocalPlayer(),true,true);
			UIShow.Options.attachTarget = m_back;

			// Fashion items and other items use the same option text with different message
			// strings, both passing the item index as Group and enabled only outside combat; for
			// other roles a second description fills strContent2 instead.
			if(_slot.itemBase.m_type==Stage.eEquipFashion)
			{
				if(isLocalPlayer())
				{
					UIShow.Options.addOption(StringTable.GetString511(), this.gameObject, StringTable.GetString512(), (object)(Group)_slot.item.index,!MonoSingleton<FightMng>.Instance.IsFighting);
				}
				else
				{
					UIShow.Options.strContent2  = Singleton<BagManager>.Instance.GetEquippedDescription((Group)_slot.item.index,true);
				}
			}
			else
			{
				if(isLocalPlayer())
				{
					UIShow.Options.addOption(StringTable.GetString511(), this.gameObject, StringTable.GetString513(), (object)(Group)_slot.item.index,!MonoSingleton<FightMng>.Instance.IsFighting);
				}
				else
				{
					UIShow.Options.strContent2  = Singleton<BagManager>.Instance.GetSlotDescription(_slot.item,_slot.itemBase,true);
				}
			}
			if(isLocalPlayer())
			{
				// The local player also gets a second option whose argument is the index without
				// the Group cast.
				UIShow.Options.addOption(StringTable.GetString220(),this.gameObject,StringTable.GetString221(),(object)_slot.item.index,true);
			}
			UIShow.simpleShow();
		}
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 卸下时装回调
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onUnloadFashion(Group _index)
	{
		// Returns early if the cost check fails; otherwise sends server time, 3, the slot and 1.
		// Unloading fashion slot 2 sends (time, 3, 2, 1).
		if(!Singleton<BagManager>.Instance.HasEnoughCost(Route.Fashion,(ushort)0,true))
		{
			return;
		}
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.PutonFashion,MonoSingleton<NetMng>.Instance.CurServerTime32,(byte)3,(byte)_index,(ushort)1);
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 卸下装备回调
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onUnloadEquip(Group _index)
	{
		// Same as onUnloadFashion except the Normal route and a final 0.
		if(!Singleton<BagManager>.Instance.HasEnoughCost(Route.Normal,(ushort)0,true))
		{
			return;
		}
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.PutonFashion,MonoSingleton<NetMng>.Instance.CurServerTime32,(byte)3,(byte)_index,(ushort)0);
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 宠物转生回调
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onTransmogrify()
	{
		// Re-checks checkTran so no command is sent when it fails, even with the button enabled; a
		// transmogrified pet requests eDebut, any other type eTransmogrify.
		if(!m_roleInfo.m_petInfo.checkTran())return;
		Group _type = Group.eTransmogrify;
		if(m_roleInfo.m_petInfo.m_petType==Group.eTransmogrify)
		{
			_type = Group.eDebut;
		}
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.PetTransmogrify,(byte)_type);
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 发送物品到聊天框回调
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onItemSendChat(int nIndex)
	{
		// Accepts indexes 0..5 and always reads the local player's data, fashions on the role tab
		// and pet equipment otherwise; the chat window is opened first if hidden.
		if(nIndex>=0 && nIndex<=5)
		{
			ItemInstance item = null;
			if(m_curTab==TabKind.RoleView)
			{
				item = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_fashions[nIndex];
			}
			else
			{
				item = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_petInfo.m_equip[nIndex];
			}
			if(item!=null)
			{
				if(!UIChat.isSimpleShow())
				{
					UIChat.simpleShow();
				}
				MonoSingleton<UIChat>.Instance.sendItemToChat(item.getIndex());
			}
		}
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 打开属性栏
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onOpenUIAttribute()
	{
		UIAttribute.simpleToggleShowHide();
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 升级按钮
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onAngelUpgrade()
	{
		// Does nothing at level 100; otherwise the next level's row gives the required item and
		// count.
		if(m_roleInfo.m_petInfo.m_nAngelLevel>=100)return;
		AngelRow nextAngel = Singleton<TableLoader>.Instance.GetRow<AngelRow>((ushort)(m_roleInfo.m_petInfo.m_nAngelLevel+1));

		int curItemCnt = Singleton<BagManager>.Instance.GetItemCount(nextAngel.m_itemAid);
		// Checks run only when short. With auto-buy, the money needed is unit cost times the
		// shortfall: need 5, own 2, unit cost 20 gives 60. Without it, the item check decides.
		if(curItemCnt<nextAngel.m_itemCnt)
		{
			if(Singleton<AccountStore>.Instance.m_bSpicilAngelAutoBuy)
			{
				Endpoint cost1 = nextAngel.m_cost;
				if(!MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(cost1.Group,cost1.Packed*(uint)(nextAngel.m_itemCnt-curItemCnt),StringTable.GetString243()))return;
			}
			else
			{
				if(!MonoSingleton<UIShare>.Instance.checkItemCostEnough(nextAngel.m_itemAid,nextAngel.m_itemCnt))return;
			}
		}

		// The request carries no arguments; with enough items it is sent without any check.
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.UpAngel);
	}
	/*! ---------------------------************--------------------------- !*/
	/*! brief 自动购买勾选回调
	@param :
	@return:
	*/
	/*! ---------------------------************--------------------------- !*/
	void onAngelAutoBuy(bool _val)
	{
		// Updates the stored auto-buy flag read by the panel and onAngelUpgrade, then persists it.
		Singleton<AccountStore>.Instance.m_bSpicilAngelAutoBuy = _val;
		Singleton<AccountStore>.Instance.saveSpicilAngelAutoBuy();
	}
};
