using System.Collections.Generic;
using UnityEngine;
using Game;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
//===============================
// 队伍管理：队伍成员（QryTeamMb）、入队申请/邀请消息队列（NtfTeam）
//===============================
public class TeamMng : MonoSingleton<TeamMng>, IProtocolHandler
{
    public const int MaxTeamMember = 5;

    public class TeamInfo
    {
        public PackedDbId leaderDbid;
        public List<PackedDbId> members = new List<PackedDbId>();
    }

    public TeamInfo m_teamInfo = new TeamInfo();
    Queue<StoreSlot> m_queueTeamMsg = new Queue<StoreSlot>();

    public int CurTeamMemberCount { get { return m_teamInfo.members.Count; } }
    public bool IsTeamFull { get { return m_teamInfo.members.Count >= MaxTeamMember; } }

    protected override void Awake()
    {
        base.Awake();
        MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
    }

    public void clear()
    {
        m_teamInfo = new TeamInfo();
        m_queueTeamMsg.Clear();
    }

    public int getTeamMsgCount()
    {
        return m_queueTeamMsg.Count;
    }

    public StoreSlot dequeneTeamMsg()
    {
        return m_queueTeamMsg.Count > 0 ? m_queueTeamMsg.Dequeue() : null;
    }

    public void onNetProtocol(int connectionId, CommandCode command, object[] args)
    {
        switch (command)
        {
            case CommandCode.NtfTeam:
                {
                    StoreSlot ntf = (StoreSlot)args[0];
                    if (ntf.Desire == Spread.Request || ntf.Desire == Spread.Invite)
                    {
                        m_queueTeamMsg.Enqueue(ntf);
                    }
                }
                break;
            case CommandCode.QryTeamMb:
                {
                    // 成员列表，首位为队长；空表即离队
                    TeamInfo info = new TeamInfo();
                    foreach (object member in args)
                    {
                        info.members.Add(((PriceInfo)member).Cost);
                    }
                    if (info.members.Count > 0)
                    {
                        info.leaderDbid = info.members[0];
                    }
                    bool left = info.members.Count == 0 && m_teamInfo.members.Count > 0;
                    m_teamInfo = info;
                    // 本地玩家的队伍状态（RoleData.inTeam/isLeader）
                    if (SceneMng.instance.m_localPlayer != null)
                    {
                        SceneMng.instance.m_localPlayer.m_roleInfo.m_teamLeader = info.leaderDbid;
                        SceneMng.instance.m_localPlayer.m_roleInfo.m_teamMemberCount = info.members.Count;
                    }
                    UIManager.instance.sendLocalMsg(left ? ResultCode.LEAVE_TEAM : ResultCode.UPDATE_ATTRIBUTE);
                }
                break;
        }
    }

    public void onLocalProtocol(ResultCode code, object[] args)
    {
    }
}
