/*
 * Reports one mission row's state and progress text from the MissionConfig row for ConfigId. For
 * Tile.B the count is BagManager's GetComposedCount of config.d rather than Progress, and either
 * count is compared with config.E.
 */
using UnityEngine;
using StringResources;
using App.Net;
using Game;

namespace App.Codecs {
	public class RewardProgress {
		public ushort ConfigId;
		public ushort Progress;
		private Ring _state;

		public Ring GetState() {
			// A Ring.C set through SetState overrides the count check. Otherwise a count below E
			// gives Ring.B: with E 10 and Progress 7 the result is Ring.B.
			if (_state == Ring.C)
				return Ring.C;
			MissionConfig config = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(ConfigId);
			if (config.aqr == Tile.B) {
				if (Singleton<BagManager>.Instance.GetComposedCount(config.d) < config.E)
					return Ring.B;
			}
			else if (Progress < config.E)
				return Ring.B;

			return Ring.b;
		}

		public void SetState(Ring state) {
			_state = state;
		}

		public string GetRequirementText() {
			MissionConfig config = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(ConfigId);
			// Tile values not listed give an empty string here and in GetProgressLabel, while
			// GetState still compares Progress for them.
			switch (config.aqr) {
			    case Tile.B:
				    return string.Format(StringTable.ke(), config.aqo, Singleton<BagManager>.Instance.GetComposedCount(config.d), config.E);
			    case Tile.a:
			    case Tile.b:
			    case Tile.C:
			    case Tile.c:
			    case Tile.D:
			    case Tile.d:
			    case Tile.E:
			    case Tile.e:
			    case Tile.F:
			    case Tile.f:
			    case Tile.G:
			    case Tile.g:
				    return string.Format(StringTable.ke(), config.aqo, Progress, config.E);
				default:
					return string.Empty;
			}
		}

		public string GetProgressLabel() {
			MissionConfig config = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(ConfigId);
			switch (config.aqr) {
				case Tile.B:
					return string.Format(StringTable.kF(), Singleton<BagManager>.Instance.GetComposedCount(config.d), config.E);
				case Tile.a:
				case Tile.b:
				case Tile.C:
				case Tile.c:
				case Tile.D:
				case Tile.d:
				case Tile.E:
				case Tile.e:
				case Tile.F:
				case Tile.f:
				case Tile.G:
				case Tile.g:
					return string.Format(StringTable.kF(), Progress, config.E);
				default:
					return string.Empty;
			}
		}
	}
}
