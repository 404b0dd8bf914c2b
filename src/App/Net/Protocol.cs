/*
 * Holds the shared network types: callback delegates for an int code, a packet, or a code with
 * data; integer constants; a union that overlays a uint with its four bytes; the local event codes
 * (ResultCode) and the command codes (CommandCode) that IProtocolHandler receives; a start/stop
 * contract; and the currency codes. Both code enums carry many aliases that share a value with an
 * earlier member, so a value does not fix which name was written.
 */
namespace App.Net
{
	/// <summary>
	/// IReceiver, IListener and ISink all take one int, so one method fits any of them, but as
	/// distinct delegate types they do not convert into one another.
	/// </summary>
	public delegate void IReceiver(int value);

	public delegate void IListener(int value);

	public delegate void IEmitter(Packet packet);

	/// <summary>
	/// data is an untyped object, so the receiver casts it to whatever type the code implies.
	/// </summary>
	public delegate void IReporter(int code, object data);

	public delegate void ISink(int value);

	/// <summary>
	/// These are const, so their values are copied into the code that uses them at compile time,
	/// and changing one means rebuilding that code. Off equals Zero, and the Size constants double
	/// from 256 (2^8) to 524288 (2^19).
	/// </summary>
	public static class Limits
	{
		public const int Invalid = -1;
		public const int Zero = 0;
		public const int Value8 = 8;
		public const int Value9 = 9;
		public const int Value10 = 10;
		public const int Value11 = 11;
		public const int Value12 = 12;
		public const int Value13 = 13;
		public const int Value14 = 14;
		public const int Value15 = 15;
		public const int Value16 = 16;
		public const int Value17 = 17;
		public const int Value18 = 18;
		public const int Value19 = 19;
		public const int Off = 0;
		public const int On = 1;
		public const int Size256 = 256;
		public const int Size512 = 512;
		public const int Size1024 = 1024;
		public const int Size2048 = 2048;
		public const int Size4096 = 4096;
		public const int Size8192 = 8192;
		public const int Size16384 = 16384;
		public const int Size32768 = 32768;
		public const int Size65536 = 65536;
		public const int Size131072 = 131072;
		public const int Size262144 = 262144;
		public const int Size524288 = 524288;
	}

	/// <summary>
	/// Each value is a single bit, so they combine; 8192 | 512 is 8704.
	/// </summary>
	public enum Access : int
	{
		Value8192 = 8192,
		Value4096 = 4096,
		Value512 = 512
	}

	/// <summary>
	/// Explicit layout puts Raw and the four bytes in the same memory, so writing either side
	/// changes the other. Which byte is the low one follows the machine's byte order: on a
	/// little-endian machine, Raw = 0x11223344 gives Byte0 = 0x44 and Byte3 = 0x11.
	/// </summary>
	[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
	public struct ValueUnion
	{
		[global::System.Runtime.InteropServices.FieldOffset(0)]
		public uint Raw;

		[global::System.Runtime.InteropServices.FieldOffset(0)]
		public byte Byte0;

		[global::System.Runtime.InteropServices.FieldOffset(1)]
		public byte Byte1;

		[global::System.Runtime.InteropServices.FieldOffset(2)]
		public byte Byte2;

		[global::System.Runtime.InteropServices.FieldOffset(3)]
		public byte Byte3;
	}

	/// <summary>
	/// Members count up by one from 1, so LEAVE_TEAM is 39. Of the aliases after it, only
	/// eStagePointUpgrade (43), RefreshBuff (53) and RefreshDaShiSkill (56) bring new numbers; the
	/// rest reuse a value above.
	/// </summary>
	public enum ResultCode : ushort
	{
		SCENE_PICK_PRESS = 1,
		SCENE_PICK_RELEASE,
		SCENE_PICK_SCROLL,
		SCENE_PINCH_DRAG,
		UserScreenChange,
		RoleInfoChanged,
		Refresh,
		RefreshAlt,
		RefreshAll,
		TeamMemberChanged,
		EquipRefresh,
		PartnerEquipRefresh,
		BagRefresh,
		BagSlotRefresh,
		MoneyRefresh,
		ChatUpdated,
		REFRESH_SOCIAL,
		REFRESH_STASH,
		REFRESH_STASH_SLOT,
		REFRESH_SKILL_ALL,
		REFRESH_SKILL,
		L,
		UPDATE_TOP,
		T,
		MailNotReadCountRefresh,
		NormalActivity_ErnieInfo,
		NormalActivity_ErnieResult,
		NormalActivity_LoginReward,
		NormalActivity_OnlineDaysReward,
		NormalActivity_UpgradeReward,
		NormalActivity_PowerRankReward,
		NormalActivity_PowerReward,
		NormalActivity_Blessing,
		NormalActivity_EveryDayReplenishReward,
		NormalActivity_DayAndWeekActivityCount,
		NormalActivity_TotalReplenish,
		NormalActivity_recvActivationRecords,
		NormalActivity_vipRewardRecvFlags,
		LEAVE_TEAM,
		/// <summary>
		/// An alias is the same value, so a switch cannot have case labels for both a member and
		/// its alias; eLearnSkillResponse and RefreshNatualSkill are both REFRESH_SKILL, 21.
		/// ToString on a shared value may print either name.
		/// </summary>
		eLearnSkillResponse = REFRESH_SKILL,
		eWearStateResponse = EquipRefresh,
		eStrengthenResponse = PartnerEquipRefresh,
		eStagePointUpgrade = 43,
		Fashions = EquipRefresh,
		PetEquips = PartnerEquipRefresh,
		OtherInfoRsp = RoleInfoChanged,
		ItemExchange = BagRefresh,
		RetrieveItemFinish = BagSlotRefresh,
		UPDATE_ATTRIBUTE = TeamMemberChanged,
		ePropertyModify = RoleInfoChanged,
		UIMISC_PET_HORIZONTAL = SCENE_PINCH_DRAG,
		RefreshRoleSceneInfo = RoleInfoChanged,
		RefreshBuff = 53,
		RefreshNatualSkill = REFRESH_SKILL,
		RefreshSkill = REFRESH_SKILL_ALL,
		RefreshDaShiSkill = 56,
		RefreshVIPBtn = NormalActivity_recvActivationRecords,
		autoCheckLocalName = RoleInfoChanged,
		ActivePointAwardState = NormalActivity_Blessing,
		CumulativeAwardState = NormalActivity_OnlineDaysReward,
		SignInChangeState = NormalActivity_LoginReward,
		SuperGiftItemRefresh = NormalActivity_UpgradeReward,
		CurCurrency = NormalActivity_TotalReplenish,
		CurCoin = MoneyRefresh,
		AddItem = BagSlotRefresh,
		DelItem = BagRefresh,
		PLAYER_EQUIP_CHANGE = EquipRefresh,
		r = MailNotReadCountRefresh,
		ErnieInfoReRefresh = NormalActivity_ErnieInfo,
		ActivityCount = NormalActivity_DayAndWeekActivityCount,
		RefreshSimpleChat = ChatUpdated
	}

	public enum CommandCode : ushort
	{
		/// <summary>
		/// CONNECT_FAILED is 61441 (0xF001), and the five members after it count on to 61446, far
		/// above the range where the rest of the members restart at Heartbeat.
		/// </summary>
		CONNECT_FAILED = 61441,
		CONNECT_OK,
		DISCONNECTED,
		Value61444,
		Value61445,
		Value61446,
		/// <summary>
		/// Every member from here counts up by one, so Value98 really is 98 and NET_ACT_EVERYDAYRP
		/// is 119. Inserting or removing a member shifts each later member's value, up to PKRequest
		/// and TeamApplyRequest, which are pinned at 375 and 376.
		/// </summary>
		Heartbeat = 14,
		ValidateDate,
		ValidateVersion,
		RandomName,
		UpdFashInf,
		Logout,
		ACCOUNT_MANAGE,
		NtfKickBySvr,
		DelRole,
		Time,
		EnterGame,
		ChatReceive,
		Auth,
		SYN_SERVERINFO,
		LOGIN_SERVER_RESULT,
		SYN_ROLELIST,
		CREATE_ROLE,
		RoleDetailInfo,
		RoleAppearanceInfo,
		RoleFullInfo,
		HdlTask,
		RoleEquipInfo,
		RolePosition,
		TransScn,
		RoleLeave,
		QryTask,
		RefsgTask,
		NtfTeam,
		QryTeamMb,
		QryLeadPos,
		FightStage,
		FightMemberInfo,
		FightOtherAction,
		FightRoundPreBuff,
		FightOtherActionRslt,
		BagEquipSlot,
		Bag,
		BagSlot,
		ItemHandleResult,
		UseItmOK,
		Money,
		MoneyUpdate,
		RoleUpgrade,
		EquipSlotsUpdate,
		CounterUpdate,
		GET_SKILL_LIST,
		REFRESH_SKILL,
		IM_CARD_COMPOSE,
		eCardUpgradeRecv,
		TradeNotify,
		TradePutItem,
		TradePopItem,
		TradePutMoney,
		PK,
		PointsUpdate,
		PetChange,
		EquipmentChange,
		CpyNt,
		Guide,
		FRIEND_NOTIFY,
		FRIEND_LIST,
		Top,
		QryTop,
		QryBtl,
		DynamicRefresh,
		RefsShp,
		Repln,
		ReplnOK,
		ServerTimeUpdate,
		ITEM_GEM_INLAY,
		NET_ERNIE_INFO,
		NET_ERNIE_RESULT,
		NET_TOTAL_REPLENISH,
		NET_VIP_REWARD_RECV_FLAGS,
		agH,
		AngelChange,
		QryMail,
		HdlMail,
		QryMailInf,
		RefshMail,
		GET_STASH_VOL,
		REFRESH_STASH,
		AbysNtf,
		Notice,
		Value98,
		NET_LOGIN_REWARD,
		Ernie,
		ChatSend,
		ReceiveVipPrize,
		ItemOperation,
		LearnSkillRequest,
		PetTransmogrify,
		NET_ACTIVATION_PACKAGE,
		UpAngel,
		SUB_CMD_TEAM_DISBAND,
		SCStash,
		BuyShopItem,
		TeamResponseJoin,
		TeamResponseInvitation,
		TradeRequest,
		NET_ONLINE_DAYS_REWARD,
		NET_UPGRADE_REWARD,
		NET_POWERRANK_REWARD,
		NET_E_BLESSING,
		NET_POWER_REWARD,
		NET_ACT_EVERYDAYRP,
		PKRequest = 375,
		TeamApplyRequest = 376,
		// each request is answered under its own command: the exchange by the item notice (ItNtf), the fighter's action by FightActRdy, a recruit by the new partner's whole info, going home by TransScn(trans, scene), a friend operation by Soc, the ranking requests t/H/Z/ay by Top/QryTop/QryBtl/AbysNtf (EquipRecord.cs:819-828), a fight by StgFight, a seen role's info by RoleSimInf/PetSimInf (SceneRoleManager.cs:368-374), the mail list by QryMail, the guide step by Guide, the move by RoleMov, the chosen role by EnterGame
		TidyAndLoseItemOrSkill = ItemHandleResult,
		FightSelfAction = FightOtherAction,
		eGC_OccupationRecruit = RoleAppearanceInfo,
		eGC_RePlay = TransScn,
		FRIEND_OPERATION = FRIEND_NOTIFY,
		t = Top,
		ay = AbysNtf,
		Z = QryBtl,
		H = QryTop,
		RequestFight = FightStage,
		RoleInfoRequest = RoleFullInfo,
		RoleDetailRequest = RoleEquipInfo,
		bB = QryMail,
		cs_generic_setup = Guide,
		cs_role_npcfight = FightStage,
		C2GS_RQST_CACHE_MOVE = RolePosition,
		REQ_SELECT_ROLE = EnterGame,
		REQ_AUTHENTICATE = Auth,
		REQ_SERVER_LIST = SYN_SERVERINFO,
		REQ_LOGIN_SERVER = LOGIN_SERVER_RESULT,
		REQ_ROLE_LIST = SYN_ROLELIST,
		REQ_CREATE_ROLE = CREATE_ROLE,
		REQ_ACCOUNT_MANAGE = ACCOUNT_MANAGE,
		/// <summary>
		/// aQ and bn both equal ITEM_GEM_INLAY (83). UseItemRequest, ItemOperationRequest,
		/// PutonFashion, C2GS_QCK_KEY_OPERAT and ax all equal ItemOperation (103), so a receiver
		/// sees the same number whichever name the sender used.
		/// </summary>
		aQ = ITEM_GEM_INLAY,
		bn = ITEM_GEM_INLAY,
		eCardUpgradeSend = eCardUpgradeRecv,
		UseItemRequest = ItemOperation,
		ItemOperationRequest = ItemOperation,
		PutonFashion = ItemOperation,
		C2GS_QCK_KEY_OPERAT = ItemOperation,
		ax = ItemOperation,
		StateChange = Guide
	}

	public interface IHandler
	{
		void Start();

		void Stop();
	}

	public enum Priority2 : byte
	{
		/// <summary>
		/// Null is 0, so a Priority2 field left at its default reads as Null; after it come Gold 1,
		/// Silver 2, Gem 3, GoldBind 4, c 5 and Custom 6.
		/// </summary>
		Null,
		Gold,
		Silver,
		Gem,
		GoldBind,
		c,
		Custom,
		// FormatByUnit's cases a/B/b/C/D and the quest reward's c follow the enum's order A,a,B,b,C,c,D, as the a = Gold, B = Silver, b = Gem that GetCurrency shares show; Coin: the forge guide (GuideMng.cs:1666) checks the money the forge costs (Priority2.a, UICardForge.cs:95)
		a = Gold,
		b = Gem,
		B = Silver,
		C = GoldBind,
		D = Custom,
		Coin = Gold,
		eCredits = Gem,
		GOLD = Gold,
		eDiamonds = Gem
	}
}
