/*
 * Throttled visibility refresh for scene roles and NPCs around the local player. On frames where
 * the local player is active and the half-second timing flag is set, Update passes the player's
 * role info, position and current server time to the role manager and then to the NPC manager.
 */
using UnityEngine;
using Game;
using App.Codecs;
using App.Net;

//===============================
public class AOIMng : MonoSingleton<AOIMng>
{
    //======================================
    public static float SightRange = 30f;
    public static float SightRangeInner = 15f;
    public static uint FullRefreshTicks = 600;
    public static uint MaxBatchSize = 8;
    public static uint ObserverLimit = 30;
    public static uint ObserverStep = 2;
    public static float UpdateDelay = 0.5f;
    public static float ReleaseDelay = 3.0f;
    public static float MinWeight = 1.0f;
    public static float MaxWeight = 600f;
    public static float CellSize = 4.0f;
    public static float CellPadding = 5.0f;

	public void checkShadows()
    {
        Game.Singleton<SceneRoleManager>.instance.AttachShadows();
        Game.Singleton<SceneNpcManager>.instance.AttachShadows();
    }
	//======================================
	void Update()
	{
        // Both flags are written by Main.Update. is05sTiming is true for a single frame about
        // every half second, so the refresh does not run every frame.
        if (SceneMng.instance.m_localPlayerActive && GameTime.is05sTiming)
        {
            uint curTime32 = NetMng.instance.CurServerTime32;
            Player owner = SceneMng.instance.m_localPlayer;
            // The position is read once so both managers test visibility against the same point.
            Vector3 curRolePos = owner.m_cachedTransform.position;
            //
            Game.Singleton<SceneRoleManager>.instance.RefreshVisibility(owner.m_roleInfo, curRolePos, curTime32);
            Game.Singleton<SceneNpcManager>.instance.UpdateNpcVisibility(owner.m_roleInfo, curRolePos, curTime32);
        }
	}
}
