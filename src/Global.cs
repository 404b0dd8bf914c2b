// 新手引导（GuideMng）用到的常量：提示文字、界面对象名、回调名。
// 文字与对象名属于游戏文本，本工程里没有，留空；回调名是 GuideMng 自己的方法名，照写。
public static class Global
{
    // 回调：UIGuide 点击后让 GuideMng 把引导步数加一并记录（GuideMng.increaseAndRecordGuideStep）
    public static string gs_callbackIncreaseGuideStep = "increaseAndRecordGuideStep";
    // 引导提示文字
    public static string gs_increase_guide_step = string.Empty;
    // 发给界面对象、取消其按下状态的消息名
    public static string gs_UIComponentOnPressFalse = string.Empty;
    // 引导者身上播放的特效名
    public static string gs_mover_effect_12 = string.Empty;
    // NPC 对话菜单项的回调名（任务、技能兑换）。任务项点击时调 UINpcTalk.onClickMission 打开该任务的对话；
    // 功能项（技能兑换在其中）点击时调 UINpcTalk.onClickFunction
    public static string pMISSION_GET_FUN = "onClickMission";
    /// <summary>
    /// These callback names are kept as strings, so they are tied to UINpcTalk only by spelling:
    /// renaming onClickMission or onClickFunction means changing the matching value here, with the
    /// same casing.
    /// </summary>
    public static string pSKILL_EXCHANGE_FUN = "onClickFunction";
    // 其余：引导提示文字与不必关闭的界面对象名
    public static string Achievemend_Show = string.Empty;
    /// <summary>
    /// Like the fields above, these are plain static fields, not const or readonly, so they can be
    /// assigned at run time; each starts as string.Empty rather than null, so readers can use them
    /// as strings without a null check.
    /// </summary>
    public static string AngelGuide_1 = string.Empty;
    public static string AngelGuide_2 = string.Empty;
    public static string BagItemUseGuide_1 = string.Empty;
    public static string BagItemUseGuide_3 = string.Empty;
    public static string BagItemUseGuide_4 = string.Empty;
    public static string CLOSE_UI_GUIDE_1 = string.Empty;
    public static string CLOSE_UI_GUIDE_2 = string.Empty;
    public static string CLOSE_UI_GUIDE_3 = string.Empty;
    public static string CardForgeGuide_4 = string.Empty;
    public static string CardForgeGuide_5 = string.Empty;
    public static string CardForgeGuide_6 = string.Empty;
    public static string CardForgeGuide_8 = string.Empty;
    public static string CardForgeUI_1 = string.Empty;
    public static string CardForgeUI_2 = string.Empty;
    public static string CardForgeUI_3 = string.Empty;
    public static string CardForgeUI_4 = string.Empty;
    public static string CardForgeUI_5 = string.Empty;
    public static string CardInlayGuide_1 = string.Empty;
    public static string CardInlayGuide_2 = string.Empty;
    public static string CardInlayGuide_3 = string.Empty;
    public static string CardSynthesisGuide_1 = string.Empty;
    public static string CardSynthesisGuide_2 = string.Empty;
    public static string CardSynthesisGuide_4 = string.Empty;
    public static string CardUpgradeGuide_1 = string.Empty;
    public static string CardUpgradeGuide_2 = string.Empty;
    public static string CardUpgradeGuide_4 = string.Empty;
    public static string EquipCardGuide_1 = string.Empty;
    public static string EquipCardGuide_2 = string.Empty;
    public static string ErnieGuide_1 = string.Empty;
    public static string ErnieGuide_2 = string.Empty;
    public static string FashionEquipGuide_1 = string.Empty;
    public static string FashionEquipGuide_2 = string.Empty;
    public static string FightSkillShortcut1 = string.Empty;
    public static string FightSkillShortcut2 = string.Empty;
    public static string GUAI_JI_GUIDE = string.Empty;
    public static string GearStrengthGuide_1 = string.Empty;
    public static string GearStrengthGuide_2 = string.Empty;
    public static string HomeGuide_1 = string.Empty;
    public static string InsureSkillAvailableGuide = string.Empty;
    public static string JoystickMoving_1 = string.Empty;
    public static string JoystickMoving_2 = string.Empty;
    public static string MISSION_GET_NAME = string.Empty;
    public static string MISSION_SUBMIT_NAME = string.Empty;
    public static string MissionGetGuide_1 = string.Empty;
    public static string MissionGetGuide_2 = string.Empty;
    public static string MissionSubmitGuide_1 = string.Empty;
    public static string MissionTraceGuide_1 = string.Empty;
    public static string MissionTraceGuide_2 = string.Empty;
    public static string NatureLearnGuide_1 = string.Empty;
    public static string NatureLearnGuide_2 = string.Empty;
    public static string OpenBagGuide = string.Empty;
    public static string RecruitGuide_1 = string.Empty;
    public static string RecruitGuide_3 = string.Empty;
    public static string RecruitGuide_4 = string.Empty;
    public static string ShareUIItemGuide = string.Empty;
    public static string SkillExchangeGuide = string.Empty;
    public static string SkillLearnGuide_1 = string.Empty;
    public static string SkillLearnGuide_2 = string.Empty;
    public static string SkillLearnGuide_3 = string.Empty;
    public static string SkillLearnGuide_4 = string.Empty;
    public static string SkillLearnGuide_5 = string.Empty;
    public static string SkillLearnGuide_6 = string.Empty;
    public static string SkillUpGuide_1 = string.Empty;
    public static string SocialGuide_3 = string.Empty;
    public static string SocialGuide_4 = string.Empty;
    public static string SocialGuide_5 = string.Empty;
    public static string StageScrollGuide_1 = string.Empty;
    public static string StageScrollGuide_3 = string.Empty;
    public static string StageUpGuide_1 = string.Empty;
    public static string StageUpGuide_2 = string.Empty;
    public static string TOPGuide_1 = string.Empty;
    public static string TOPGuide_2 = string.Empty;
    public static string TOPGuide_3 = string.Empty;
    public static string TransPointGuide_1 = string.Empty;
    public static string TransPointGuide_3 = string.Empty;
    public static string TransPointGuide_4 = string.Empty;
}
