/*
 * Maps platform-level actions onto in-game behaviour. Logout clears the stored credentials and
 * returns to the login page. exit asks for confirmation through the shared message box. Purchase,
 * recharge and store-link calls only write a log line, and the server and role selection hooks do
 * nothing.
 */
using UnityEngine;
using Game;
using App.Display;
using App.PetPlacement;
//===============================
// 平台接入（登录、支付、统计）的替身（stand-in）：本版本未接入任何平台，使用游戏自己的帐号登录，支付不成交
//===============================
// 日志用 Debug.Log：Log.LogInfo 的格式串（StringTable.GetString143）是隐藏串，为空
public class PlatformMng : MonoSingleton<PlatformMng>
{
    // 平台帐号登录时保存的密码占位
    public static string LOGIN_PSD = string.Empty;

    public bool m_isAccessPlatformLogin = false;
    public Gauge m_loginShowType = Gauge.Always;
    public string m_loginAccount = string.Empty;
    public string m_loginPassword = string.Empty;

    public void clear()
    {
        m_loginAccount = string.Empty;
        m_loginPassword = string.Empty;
    }

    // 平台登录界面（无平台）
    public void LoginIn()
    {
        Debug.Log("PlatformMng.LoginIn: no platform");
    }

    // 注销：回到登录界面
    public void LoginOut()
    {
        clear();
        UIManager.instance.returnLoginUI(UIMisc.PageTab.Login);
    }

    // 退出确认，确定后 Main.quit
    public void exit()
    {
        UIMsgbox.Instance.reset();
        UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
        // The confirm result goes to callBackQuit on Main's GameObject, not to this object.
        UIMsgbox.Instance.callbackObj = Main.instance.gameObject;
        UIMsgbox.Instance.callbackFun = "callBackQuit";
        IBaseUI<UIMsgbox>.simpleShow();
    }

    // 支付：无计费平台，不成交
    public void Buy(string productInfo)
    {
        Debug.Log("PlatformMng.Buy: no billing, not paid: " + productInfo);
    }

    public void EnterReplenishPage()
    {
        Debug.Log("PlatformMng.EnterReplenishPage: no platform");
    }

    public void gotoAppLink()
    {
        Debug.Log("PlatformMng.gotoAppLink: no platform");
    }

    public void showUpdateVersionUrl(string url)
    {
        // Application.OpenURL passes the URL to the operating system to open.
        Application.OpenURL(url);
    }

    // 平台统计（无平台）
    public void selectGameServer(uint serverIndex, string serverName)
    {
    }

    public void selectRole(uint roleIndex, string roleName, int roleLevel)
    {
    }
}
