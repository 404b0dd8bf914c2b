/*
 * Target info panel. Each frame it resolves the current target into a name, portrait, frame, level
 * and stage label, and hides itself once the target can no longer be resolved. reset stores a
 * TargetKind and a parameter whose type depends on it: a PackedDbId for RoleDbid, a ushort NPC id
 * for NpcID, or a Collider for SceneCollider. Update and onClickPhoto both interpret that pair,
 * reading scene colliders by layer: 9 for Role, 10 for Npc and 16 for FightObj. Clicking the
 * portrait can open a name menu, but only for role targets.
 */
using System;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UITargetSceneInfo")]
public class UITargetSceneInfo : IBaseUI<UITargetSceneInfo>
{
    public UILabel m_showName;
    public UISprite m_photo;
    public UISprite m_photoFrame;
    public UISlider m_HPSlider;
    public UISlider m_MPSlider;
    public Transform m_buffOwner;
    public UILabel m_level;
    public UILabel m_stage;
    /// <summary>
    /// Decides how m_targetParam is cast in Update and onClickPhoto.
    /// </summary>
    protected TargetKind m_targetFlag;
    protected object m_targetParam;
    protected Collider m_target;

    /// <summary>
    /// Resolves the target to RoleData, leaving it null for NPCs, for the local player's own fight
    /// object and for fight objects of other kinds. The name menu opens only when a role was found
    /// and UIShare is shown.
    /// </summary>
    private void onClickPhoto()
    {
        RoleData roleInfo = null;
        if (this.m_targetFlag == TargetKind.RoleDbid)
        {
            roleInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry((PackedDbId)this.m_targetParam, true).Data;
        }
        else if (this.m_targetFlag == TargetKind.SceneCollider)
        {
            Collider collider = (Collider)this.m_targetParam;
            if (collider != null)
            {
                int layer = collider.gameObject.layer;
                if (layer == 9)
                {
                    roleInfo = collider.GetComponent<Role>().m_roleInfo;
                }
                else if (layer == 16)
                {
                    FightObj component = collider.GetComponent<FightObj>();
                    // A fight object whose Config equals the local player's alo is skipped.
                    if ((component != null) && (component.m_fightObjInfo.Config != MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.alo))
                    {
                        if ((component.m_fightObjInfo.Config.GetKind() == Stack.a) || (component.m_fightObjInfo.Config.GetKind() == Stack.C))
                        {
                            roleInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry(component.m_fightObjInfo.Config, true).Data;
                        }
                    }
                }
            }
        }
        if ((roleInfo != null) && IBaseUI<UIShare>.isSimpleShow())
        {
            MonoSingleton<UIShare>.Instance.popRoleNameMenus(roleInfo.alp, roleInfo.alo);
        }
    }

    private void Start()
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
    }

    private void Update()
    {
        // While GameTime.awl is false, nothing is refreshed and the panel is not hidden either.
        if (!GameTime.awl)
        {
            return;
        }
        // Role targets by id are refreshed every frame and never fall through to the hide call.
        if (this.m_targetFlag == TargetKind.RoleDbid)
        {
            RoleData roleInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry((PackedDbId)this.m_targetParam, true).Data;
            this.m_showName.text = roleInfo.A(false, false, false, true, StringTable.eN(), false, 0);
            this.m_photo.spriteName = Singleton<IconResolver>.Instance.a(roleInfo.amf.akn, false);
            this.m_photoFrame.spriteName = Singleton<IconResolver>.Instance.A(roleInfo.amf.ako);
            this.m_photo.MakePixelPerfect();
            this.m_level.text = roleInfo.amf.akx.ToString();
            this.m_stage.text = Singleton<IconResolver>.Instance.a(roleInfo.amf.ako);
            return;
        }
        if (this.m_targetFlag == TargetKind.NpcID)
        {
            // A null NPC entry falls through to the hide call at the end.
            NpcEntry npc = Singleton<SceneNpcManager>.Instance.GetOrCreateNpc((ushort)this.m_targetParam, false);
            if (npc != null)
            {
                NpcInfo npcInfo = npc.SpawnData;
                MissionTemplate template = Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(npcInfo.aki.anl);
                this.m_showName.text = template.A();
                this.m_photo.spriteName = template.B();
                // NPCs, monsters and mercenaries use the default Weight for frame and stage; NPCs
                // also show a fixed level text instead of a number.
                this.m_photoFrame.spriteName = Singleton<IconResolver>.Instance.A(default(Weight));
                this.m_photo.MakePixelPerfect();
                this.m_level.text = StringTable.Gd();
                this.m_stage.text = Singleton<IconResolver>.Instance.a(default(Weight));
                return;
            }
        }
        else if (this.m_targetFlag == TargetKind.SceneCollider)
        {
            Collider collider = (Collider)this.m_targetParam;
            // A missing or inactive collider, or one whose GameObject is gone, falls through to
            // the hide call.
            if (((collider != null) && (collider.gameObject != null)) && collider.gameObject.activeInHierarchy)
            {
                int layer = collider.gameObject.layer;
                if (layer == 10)
                {
                    NpcInfo npcInfo = collider.GetComponent<Npc>().m_npcInfo;
                    MissionTemplate template = Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(npcInfo.aki.anl);
                    this.m_showName.text = template.A();
                    this.m_photo.spriteName = template.B();
                    this.m_photoFrame.spriteName = Singleton<IconResolver>.Instance.A(default(Weight));
                    this.m_photo.MakePixelPerfect();
                    this.m_level.text = StringTable.Gd();
                    this.m_stage.text = Singleton<IconResolver>.Instance.a(default(Weight));
                    return;
                }
                if (layer == 9)
                {
                    RoleData roleInfo = collider.GetComponent<Role>().m_roleInfo;
                    this.m_showName.text = roleInfo.A(false, false, false, true, StringTable.eN(), false, 0);
                    this.m_photo.spriteName = Singleton<IconResolver>.Instance.a(roleInfo.amf.akn, false);
                    this.m_photoFrame.spriteName = Singleton<IconResolver>.Instance.A(roleInfo.amf.ako);
                    this.m_photo.MakePixelPerfect();
                    this.m_level.text = roleInfo.amf.akx.ToString();
                    this.m_stage.text = Singleton<IconResolver>.Instance.a(roleInfo.amf.ako);
                    return;
                }
                if (layer == 16)
                {
                    StageInfo fightObjInfo = collider.GetComponent<FightObj>().m_fightObjInfo;
                    // Kinds Stack.a and Stack.C show the linked role's data. Stack.b reads
                    // MonsterRow and Stack.c reads MercenaryRow, both by Config.GetIndex(); any
                    // other kind falls through to the hide call.
                    if ((fightObjInfo.Config.GetKind() == Stack.a) || (fightObjInfo.Config.GetKind() == Stack.C))
                    {
                        RoleInfoSync entry = Singleton<SceneRoleManager>.Instance.GetRoleEntry(fightObjInfo.Config, true);
                        this.m_showName.text = entry.Data.A(false, false, false, true, StringTable.eN(), false, 0);
                        this.m_photo.spriteName = Singleton<IconResolver>.Instance.a(entry.Data.amf.akn, false);
                        this.m_photoFrame.spriteName = Singleton<IconResolver>.Instance.A(entry.Data.amf.ako);
                        this.m_photo.MakePixelPerfect();
                        this.m_level.text = entry.Data.amf.akx.ToString();
                        this.m_stage.text = Singleton<IconResolver>.Instance.a(entry.Data.amf.ako);
                        return;
                    }
                    if (fightObjInfo.Config.GetKind() == Stack.b)
                    {
                        MonsterRow monster = Singleton<TableLoader>.Instance.GetRow<MonsterRow>(fightObjInfo.Config.GetIndex());
                        this.m_showName.text = monster.a();
                        this.m_photo.spriteName = monster.b();
                        this.m_photoFrame.spriteName = Singleton<IconResolver>.Instance.A(default(Weight));
                        this.m_photo.MakePixelPerfect();
                        this.m_level.text = monster.aoj.ToString();
                        this.m_stage.text = Singleton<IconResolver>.Instance.a(default(Weight));
                        return;
                    }
                    if (fightObjInfo.Config.GetKind() == Stack.c)
                    {
                        MercenaryRow mercenary = Singleton<TableLoader>.Instance.GetRow<MercenaryRow>(fightObjInfo.Config.GetIndex());
                        this.m_showName.text = mercenary.a();
                        this.m_photo.spriteName = mercenary.B();
                        this.m_photoFrame.spriteName = Singleton<IconResolver>.Instance.A(default(Weight));
                        this.m_photo.MakePixelPerfect();
                        this.m_level.text = mercenary.aoq.ToString();
                        this.m_stage.text = Singleton<IconResolver>.Instance.a(default(Weight));
                        return;
                    }
                }
            }
        }
        // Reached for TargetKind.None, a missing NPC, an unusable collider, or an unhandled layer
        // or kind, so a stale target closes the panel by itself.
        this.hide(new object[0]);
    }

    /// <summary>
    /// Clears the previous target first. A call without arguments leaves TargetKind.None, and the
    /// next Update with GameTime.awl set hides the panel.
    /// </summary>
    public override void reset(params object[] args)
    {
        this.m_targetFlag = TargetKind.None;
        this.m_targetParam = null;
        if (args != null)
        {
            if (args.Length > 0)
            {
                // args[0] is unboxed as int, so callers pass an int or a TargetKind value.
                this.m_targetFlag = (TargetKind) ((int) args[0]);
            }
            if (args.Length > 1)
            {
                this.m_targetParam = args[1];
            }
        }
    }

    /// <summary>
    /// The numeric values 0 to 3 are what callers put in args[0] for reset.
    /// </summary>
    public enum TargetKind
    {
        None,
        RoleDbid,
        NpcID,
        SceneCollider
    }
}
