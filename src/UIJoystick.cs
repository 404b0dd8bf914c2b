/*
 * Virtual joystick that adds up drag deltas relayed from the compass into one offset and forwards
 * its direction to SceneMng's local player by SendMessage. Start registers the object with
 * UIManager for scene release.
 */
using System;
using UnityEngine;

// 虚拟摇杆：在罗盘上按下后拖动，把拖动方向（屏幕坐标的单位向量）交给本地玩家；松开时停下
[AddComponentMenu("Scripts/GUI/Single/UIJoystick")]
public class UIJoystick : IBaseUI<UIJoystick>
{
	public Transform m_groupJoystickRoot;
	public UISprite m_compass;

	Vector2 m_dragOffset;	// 从按下点起的拖动偏移

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] param)
	{
	}

	// 罗盘转来的按下与拖动
	private void OnPress(bool pressed)
	{
		// The offset is zeroed on both press and release, so each drag is measured from its own
		// press point.
		m_dragOffset = Vector2.zero;
		if (!pressed && MonoSingleton<SceneMng>.Instance.m_localPlayer != null)
		{
			MonoSingleton<SceneMng>.Instance.m_localPlayer.SendMessage("onJoystickRelease", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		m_dragOffset += delta;
		// A zero offset is skipped, so the player is never sent a zero direction.
		if (m_dragOffset.sqrMagnitude > 0f && MonoSingleton<SceneMng>.Instance.m_localPlayer != null)
		{
			MonoSingleton<SceneMng>.Instance.m_localPlayer.SendMessage("onJoystickChange", m_dragOffset.normalized, SendMessageOptions.DontRequireReceiver);
		}
	}
}
