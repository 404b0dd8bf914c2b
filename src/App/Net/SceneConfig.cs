/*
 * Scene row that answers three UI questions for the local player: a difficulty label, why entry is
 * refused, and which NPCs to list. BlockedText checks level, then team leadership, then a required
 * item, and it stops at the first failure. SortedNpcs filters and sorts Npcs once and then keeps
 * the result.
 */
using System.Collections.Generic;
using App.Codecs;
using App.PetPlacement;
using Game;
using StringResources;
using UnityEngine;

namespace App.Net
{
	public class SceneConfig
	{
		public ushort Id;
		public string Name;
		public string Title;
		public Vector3 Offset;
		public float Range;
		public float Radius;
		public float Height;
		public string Label;
		public string Description;
		public string Hint;
		public string Note;
		public Nudge Mode;
		public ushort Level;
		public byte MinLevel;
		public byte Stars;
		public ushort RequiredMission;
		public float Distance;
		private List<MissionTemplate> _sortSceneNpcForUI;
		public List<MissionTemplate> Npcs = new List<MissionTemplate>();

		public string PlayerLevelText
		{
			get
			{
				Player player = MonoSingleton<SceneMng>.Instance.m_localPlayer;
				if (player != null)
				{
					// Level 30 against MinLevel 25 passes 5; a lower level passes a negative int.
					return Singleton<LinkTextFormatter>.Instance.GetDifficultyText(player.m_roleInfo.Attributes.Level - MinLevel, 3);
				}
				return string.Empty;
			}
		}

		public string BlockedText
		{
			get
			{
				Player player = MonoSingleton<SceneMng>.Instance.m_localPlayer;
				if (player == null)
				{
					return StringTable.NoPlayerText();
				}
				if (player.m_roleInfo.Attributes.Level < MinLevel)
				{
					return string.Format(StringTable.LevelTooLowFormat(), MinLevel);
				}
				// Only a team member who is not the leader is refused; a player outside a team
				// passes.
				if (Mode == Nudge.TeamLeader && player.m_roleInfo.IsInTeam() && !player.m_roleInfo.IsTeamLeader())
				{
					return StringTable.TeamLeaderOnlyText();
				}
				// RequiredMission is used as an item id for both the bag count and the item table;
				// a count of zero or less blocks entry.
				if (RequiredMission != 0 && Singleton<BagManager>.Instance.GetItemCount(RequiredMission) <= 0)
				{
					ItemTemplate item = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(RequiredMission);
					if (item == null)
					{
						return StringTable.MissingItemText();
					}
					return StringTable.RequiredItemPrefix() + Singleton<BagManager>.Instance.BuildItemName((ItemInstance)null, item, true);
				}
				// Null means that no check failed.
				return null;
			}
		}

		public List<MissionTemplate> SortedNpcs
		{
			get
			{
				// Built on the first read only, so later changes to Npcs are not reflected.
				if (_sortSceneNpcForUI == null)
				{
					_sortSceneNpcForUI = new List<MissionTemplate>();
					for (int i = 0, count = Npcs.Count; i < count; i++)
					{
						MissionTemplate npc = Npcs[i];
						if (npc.Kind == Count2.Primary || npc.Kind == Count2.Secondary)
						{
							_sortSceneNpcForUI.Add(npc);
						}
					}
					// Orders by the numeric value of Kind, then by ascending SortIndex. List.Sort
					// is unstable, so fully equal entries may swap places.
					_sortSceneNpcForUI.Sort((left, right) =>
					{
						if ((int)left.Kind < (int)right.Kind)
						{
							return -1;
						}
						if ((int)left.Kind > (int)right.Kind)
						{
							return 1;
						}
						if (left.SortIndex < right.SortIndex)
						{
							return -1;
						}
						if (left.SortIndex > right.SortIndex)
						{
							return 1;
						}
						return 0;
					});
				}
				return _sortSceneNpcForUI;
			}
		}

		public int[] Layers;

		// 表格各列与界面读取的字段是同一份数据
		public string ResourceName
		{
			get { return Title; }
			set { Title = value; }
		}

		public float OffsetX
		{
			get { return Offset.x; }
			set { Offset.x = value; }
		}

		public float OffsetY
		{
			get { return Offset.y; }
			set { Offset.y = value; }
		}

		public float OffsetZ
		{
			get { return Offset.z; }
			set { Offset.z = value; }
		}

		public string Music
		{
			get { return Label; }
			set { Label = value; }
		}

		public string MiniMap
		{
			get { return Description; }
			set { Description = value; }
		}

		public string Background
		{
			get { return Hint; }
			set { Hint = value; }
		}

		public string Ambient
		{
			get { return Note; }
			set { Note = value; }
		}

		public Nudge SceneType
		{
			get { return Mode; }
			set { Mode = value; }
		}

		public ushort ReviveSceneId
		{
			get { return Level; }
			set { Level = value; }
		}

		public byte MaxPlayers
		{
			get { return Stars; }
			set { Stars = value; }
		}

		public ushort ParentSceneId
		{
			get { return RequiredMission; }
			set { RequiredMission = value; }
		}

		public float ViewDistance
		{
			get { return Distance; }
			set { Distance = value; }
		}

		public string name
		{
			get { return Name; }
		}

		public string arv
		{
			get { return Name; }
		}

		public string m_sceneName
		{
			get { return Name; }
		}

		// 小地图图片
		public string b
		{
			get { return Description; }
		}

		public string m_smallMap
		{
			get { return Description; }
		}

		// 背景音乐
		public string c
		{
			get { return Label; }
		}

		public string m_sceneBg
		{
			get { return Label; }
		}

		public List<MissionTemplate> m_transNpcs
		{
			get { return Npcs; }
		}

		public List<MissionTemplate> B()
		{
			return SortedNpcs;
		}

		public List<MissionTemplate> GetNpc()
		{
			return SortedNpcs;
		}
	}
}
