/*
 * A window with no content of its own: it registers for scene release on Start, does nothing on
 * reset, and hides itself on close.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UIBlessing")]
public class UIBlessing : IBaseUI<UIBlessing>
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
