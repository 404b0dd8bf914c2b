/*
 * Help window that hands its game object to UIManager's scene-release registration at Start and
 * hides itself when onClose fires.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UIHelp")]
public class UIHelp : IBaseUI<UIHelp>
{
	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] param)
	{
	}

	private void onClose()
	{
		base.hide(new object[0]);
	}
}
