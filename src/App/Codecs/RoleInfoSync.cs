/*
 * Wraps a role's data and pushes changes to the owning role through updateRoleInfo, but only when
 * a flag or level change actually alters the data and an Owner is set.
 */
using App.PetPlacement;

namespace App.Codecs
{
    public class RoleInfoSync
    {
        public RoleData Data;
        public Role Owner;
        public bool needsRefresh;
        /// <summary>
        /// Set from the server clock when the object is constructed.
        /// </summary>
        public uint lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
        public float lastEventTime = -999f;

        /// <summary>
        /// Clears the remove bits before setting the add bits, so a flag in both masks ends up set.
        /// For example, status 0011 with remove 0010 and add 0100 gives 0101.
        /// </summary>
        public void SetFlags(Mode2 add, Mode2 remove)
        {
            Mode2 oldFlags = Data.status;
            Data.status &= ~remove;
            Data.status |= add;
            if (Data.status != oldFlags && Owner != null)
            {
                Owner.updateRoleInfo(Data);
            }
        }

        public void SetLevel(byte level)
        {
            if (Data.level != level)
            {
                Data.level = level;
                if (Owner != null)
                {
                    Owner.updateRoleInfo(Data);
                }
            }
        }

        public RoleData roleAttribute
        {
            get { return Data; }
        }

        /// <summary>
        /// Delegates to SetFlags unchanged.
        /// </summary>
        public void UpdateFlags(Mode2 add, Mode2 remove)
        {
            SetFlags(add, remove);
        }
    }
}
