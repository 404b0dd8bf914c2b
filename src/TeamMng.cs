/*
 * Keeps the local copy of the team roster and a queue of pending join requests and invitations,
 * both fed by server messages that reach onNetProtocol after Awake registers with NetMng. An
 * NtfTeam message is either answered at once, following the account's auto-refuse or auto-agree
 * option, or queued for a UI to drain with getTeamMsgCount and dequeneTeamMsg. A QryTeamMb message
 * replaces the whole roster, copies the leader and member count onto the local player's role info,
 * and raises local UI messages. A QryLeadPos message sends the local player pathing to the leader.
 */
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
    /// <summary>
    /// IsTeamFull compares the member count against this limit.
    /// </summary>
    public const int MaxTeamMember = 5;

    public class TeamInfo
    {
        public PackedDbId leaderDbid;
        public List<PackedDbId> members = new List<PackedDbId>();
    }

    public TeamInfo m_teamInfo = new TeamInfo();
    /// <summary>
    /// Pending messages are handed out in the order they arrived.
    /// </summary>
    Queue<StoreSlot> m_queueTeamMsg = new Queue<StoreSlot>();

    public int CurTeamMemberCount { get { return m_teamInfo.members.Count; } }
    public bool IsTeamFull { get { return m_teamInfo.members.Count >= MaxTeamMember; } }

    protected override void Awake()
    {
        base.Awake();
        // Without this registration, onNetProtocol never receives any server message.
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
        // Returns null instead of throwing when the queue is empty, so a caller can keep dequeuing
        // until it gets null.
        return m_queueTeamMsg.Count > 0 ? m_queueTeamMsg.Dequeue() : null;
    }

    public void onNetProtocol(int connectionId, CommandCode command, object[] args)
    {
        switch (command)
        {
            case CommandCode.NtfTeam:
                {
                    StoreSlot ntf = (StoreSlot)args[0];
                    // 队伍选项开着时直接回复（同 UIShare 的回复：拒绝申请 1，同意邀请 0），否则排队等 UIShare 弹框
                    if (ntf.Desire == Spread.Request && Singleton<AccountStore>.Instance.leaderAutoRefuse)
                    {
                        // A request reply carries ntf.Currency, while the invitation reply below
                        // carries ntf.ItemId. In both automatic cases nothing is queued.
                        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TeamResponseJoin, ntf.Currency, (byte)1);
                    }
                    else if (ntf.Desire == Spread.Invite && Singleton<AccountStore>.Instance.memberAutoAgree)
                    {
                        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TeamResponseInvitation, ntf.ItemId, (byte)0);
                    }
                    else if (ntf.Desire == Spread.Request || ntf.Desire == Spread.Invite)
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
                        // When the list is empty, leaderDbid keeps its default value.
                        info.leaderDbid = info.members[0];
                    }
                    // Computed before m_teamInfo is replaced because it compares against the old
                    // roster. It is true only when the team goes from non-empty to empty, so an
                    // empty list received while already teamless raises no LEAVE_TEAM.
                    bool left = info.members.Count == 0 && m_teamInfo.members.Count > 0;
                    // The TeamInfo object is replaced rather than edited, so any reference taken
                    // earlier still sees the old roster.
                    m_teamInfo = info;
                    // 本地玩家的队伍状态（RoleData.inTeam/isLeader）
                    if (SceneMng.instance.m_localPlayer != null)
                    {
                        SceneMng.instance.m_localPlayer.m_roleInfo.m_teamLeader = info.leaderDbid;
                        SceneMng.instance.m_localPlayer.m_roleInfo.m_teamMemberCount = info.members.Count;
                    }
                    if (left)
                    {
                        UIManager.instance.sendLocalMsg(ResultCode.LEAVE_TEAM);
                    }
                    // 主界面的队伍人数只在队伍变化消息上刷新（UIShare），离队后也要发
                    UIManager.instance.sendLocalMsg(ResultCode.UPDATE_ATTRIBUTE);
                }
                break;
            case CommandCode.QryLeadPos:
                // 队长所在场景与坐标：跟随者用玩家自己的寻路走过去（同世界地图的自动寻路）
                SceneMng.instance.m_localPlayer.findScene((ushort)args[0], new Vector3((float)args[1], (float)args[2], (float)args[3]));
                break;
        }
    }

    // 队伍面板按钮（UITeam.Awake 指向本对象，函数名在 Resources/UITeam.view）
    // 解散：队长发出的 SUB_CMD_TEAM_DISBAND(1, 0)，同 UITeam.onCheckLeaveAuto；空的 QryTeamMb 回来即离队
    private void onDisbandTeam()
    {
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.SUB_CMD_TEAM_DISBAND, (byte)1, (PackedDbId)0);
    }

    // 跟随：查询队长位置，回包 QryLeadPos 后寻路
    private void onFollowLeader()
    {
        // This only sends the query; the pathing starts when the QryLeadPos reply reaches
        // onNetProtocol.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.QryLeadPos);
    }

    /// <summary>
    /// Left empty: this handler only reacts to server messages, and the method exists to satisfy
    /// IProtocolHandler.
    /// </summary>
    public void onLocalProtocol(ResultCode code, object[] args)
    {
    }
}
