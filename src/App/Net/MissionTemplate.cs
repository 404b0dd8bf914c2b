/*
 * NPC table row: who the NPC is (name, title, model, kind), where it stands (scene, position,
 * facing), what it offers (functions run on talk, missions it gives) and how it behaves in the
 * scene (collider, speed, guard radius, roam points). Scene NPCs use the row as their Config.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Codecs;
using App.Display;
using Game;
using StringResources;

namespace App.Net
{
	public class MissionTemplate
	{
		public ushort Id;
		public string Name;
		public string Title;
		public ushort ModelId;
		public Count2 NpcType;
		// 0：位置写在表中；其他：由服务器刷新
		public int SpawnMode;
		public ushort SceneId;
		public Vector3 Position;
		public float Direction;
		public float Scale;
		public List<string> Speeches = new List<string>();
		public List<ConditionFactory> Functions = new List<ConditionFactory>();
		public Weight Camp;
		public Axis Category;
		public ushort LinkedId;
		public int[] DailyDialogues;
		public string Rank;
		// 这个NPC发布的任务
		public List<ushort> Missions = new List<ushort>();

		// 场景中的表现
		public Vector3 ColliderSize = Vector3.zero;
		public float MoveSpeed = 3f;
		public float GuardRadius = 0f;
		public List<Vector4> RoamPoints = new List<Vector4>();
		// 自带特效在 SceneNpcManager.StateLabels 中的序号，0 为没有
		public byte ParticleType = 0;

		public Count2 Type
		{
			get { return NpcType; }
		}

		public Count2 Kind
		{
			get { return NpcType; }
		}

		public ushort SortIndex
		{
			get { return Id; }
		}

		public float FaceAngle
		{
			get { return Direction; }
		}

		public ushort npcId
		{
			get { return Id; }
		}

		public ushort anl
		{
			get { return Id; }
		}

		public ushort m_monsterId
		{
			get { return Id; }
		}

		public ushort mapId
		{
			get { return SceneId; }
		}

		public Vector3 playerPos
		{
			get { return Position; }
		}

		public Vector3 m_position
		{
			get { return Position; }
		}

		public Vector3 ant
		{
			get { return Position; }
		}

		public List<ushort> aoc
		{
			get { return Missions; }
		}

		public string name()
		{
			return Name;
		}

		// 目标面板：名字与头像
		public string A()
		{
			return Name;
		}

		public string B()
		{
			return ModelId.ToString();
		}

		public bool HasParticle()
		{
			return ParticleType != 0;
		}

		// 不巡逻、位置由表给出的NPC站着不动
		public bool IsStatic()
		{
			return SpawnMode == 0 && RoamPoints.Count == 0;
		}

		// 传送功能指向的传送点(TransportPoint)
		public List<ushort> transIds()
		{
			List<ushort> ids = new List<ushort>();
			foreach (ConditionFactory function in Functions)
			{
				if (function.Action == StringTable.GetString86() && function.ArgCount() == 1)
				{
					ids.Add((ushort)GameTime.ToInt(function.Args[0]));
				}
			}
			return ids;
		}
	}
}
