using System;
using UnityEngine;

// 虚拟摇杆
[AddComponentMenu("Scripts/GUI/Single/UIJoystick")]
public class UIJoystick : IBaseUI<UIJoystick>
{
	public Transform m_groupJoystickRoot;
	public UISprite m_compass;

	private void Start()
	{
		MonoSingleton<UIManager>.A.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] param)
	{
	}
}
