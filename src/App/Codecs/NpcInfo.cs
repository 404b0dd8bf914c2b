/*
 * A scene NPC's spawn record: its table row (Template, also read as Config), where it stands and
 * faces now, and its state from the server's refreshes.
 */
using UnityEngine;
using App.Net;

namespace App.Codecs
{
	public class NpcInfo
	{
		public MissionTemplate Template;
		public Vector3 Position;
		public float FaceAngle;
		public Tap State;

		public MissionTemplate Config
		{
			get { return Template; }
		}

		public MissionTemplate aki
		{
			get { return Template; }
		}

		public MissionTemplate npcInfo
		{
			get { return Template; }
		}

		public Vector3 fpos
		{
			get { return Position; }
		}

		public Vector3 akj
		{
			get { return Position; }
		}

		// 头顶显示的名字
		public string GetDisplayName()
		{
			return Template.Name;
		}

		// 有传送功能的NPC
		public bool isTransport()
		{
			return Template.transIds().Count > 0;
		}
	}
}
