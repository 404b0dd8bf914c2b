/*
 * Builds an NPC label from the SceneConfig row at NpcId. It appends custom text when that is set.
 * Otherwise it appends the level requirement, but only when MinLevel exceeds 1.
 */
using Game;
using StringResources;
using UnityEngine;

namespace App.Net
{
	public class SceneNpc
	{
		public ushort NpcId;
		public Vector3 Position;
		public string CustomText;

		public string DisplayText
		{
			get
			{
				SceneConfig scene = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(NpcId);
				string text = scene.Title;
				if (!string.IsNullOrEmpty(CustomText))
				{
					text += string.Format(StringTable.NpcCustomTextFormat(), CustomText);
				}
				else if (scene.MinLevel > 1)
				{
					text += string.Format(StringTable.NpcLevelFormat(), scene.PlayerLevelText, scene.MinLevel);
				}
				return text;
			}
		}
	}
}
