/*
 * Transport destination table row: the scene and position to go to and the destination's name.
 */
using UnityEngine;

namespace App.Net
{
	public class TransportPoint
	{
		public ushort SceneId;
		public Vector3 Position;
		public string Name;

		// 寻路按传送目标的场景继续找（Player.scenePathFind）
		public ushort target_id
		{
			get { return SceneId; }
		}

		// 传送菜单上显示的文字
		public string GetLabel()
		{
			return Name;
		}
	}
}
