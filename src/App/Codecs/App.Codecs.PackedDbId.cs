/*
 * Packs a 32-bit id into three fields: bits 0 to 11 (GetLocalId), bits 12 to 15 (GetKind) and bits
 * 16 to 31 (GetIndex). For kinds Stack.a and Stack.C, GetRootId and GetTailId look the id up
 * through SceneRoleManager and read the entry's data, falling back to GetIndex when no entry is
 * found. Implicit conversions to and from uint and int let raw ids pass through unchanged.
 */
using Game;

namespace App.Codecs
{
	public struct PackedDbId
	{
		// member
		private uint dbid;

		// construct
		private PackedDbId(uint value)
		{
			this.dbid = value;
		}

		public ushort GetLocalId()
		{
			// For example, 339975 (5 << 16 | 3 << 12 | 7) gives local id 7, kind 3 and index 5.
			return (ushort)(this.dbid & 4095U);
		}

		public Stack GetKind()
		{
			return (Stack)((byte)((this.dbid & 61440U) >> 12));
		}
		
		public ushort GetIndex()
		{
			return (ushort)((this.dbid & 4294901760U) >> 16);
		}

		public ushort GetRootId()
		{
			if (this.GetKind() == Stack.a || this.GetKind() == Stack.C)
			{
				RoleInfoSync entry = Singleton<SceneRoleManager>.Instance.GetRoleEntry(this, true);
				if (entry != null)
				{
					return entry.Data.amf.A();
				}
			}
			return this.GetIndex();
		}

		public ushort GetTailId()
		{
			if (this.GetKind() == Stack.a || this.GetKind() == Stack.C)
			{
				RoleInfoSync entry = Singleton<SceneRoleManager>.Instance.GetRoleEntry(this, true);
				if (entry != null)
				{
					return entry.Data.amf.b();
				}
			}
			return this.GetIndex();
		}

		public override bool Equals(object other)
		{
			return other is PackedDbId && this.dbid == ((PackedDbId)other).dbid;
		}

		public override int GetHashCode()
		{
			return this.dbid.GetHashCode();
		}

		public override string ToString()
		{
			return this.dbid.ToString();
		}

		// operator
		public static implicit operator uint(PackedDbId value)
		{
			return value.dbid;
		}
		public static implicit operator long(PackedDbId value)
		{
			return value.dbid;
		}
		public static implicit operator int(PackedDbId value)
		{
			// Keeps the bits as they are, so an id with bit 31 set comes out negative.
			return (int)value.dbid;
		}

		public static implicit operator PackedDbId(uint value)
		{
			return new PackedDbId(value);
		}

		public static implicit operator PackedDbId(int value)
		{
			return new PackedDbId((uint)value);
		}

		public static bool operator ==(PackedDbId left, PackedDbId right)
		{
			return left.dbid == right.dbid;
		}

		public static bool operator !=(PackedDbId left, PackedDbId right)
		{
			return left.dbid != right.dbid;
		}

		public Stack GetProtocol()
		{
			return this.GetKind();
		}

		public Stack getType()
		{
			return this.GetKind();
		}

		// 怪物、佣兵等表格行的ID
		public ushort GetRawID()
		{
			return this.GetIndex();
		}

		public ushort GetModelID()
		{
			return this.GetRootId();
		}
	}
}
