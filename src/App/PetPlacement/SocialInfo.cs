/*
 * Plain data record for one player in a social list; SocialMng copies it into the role cache.
 */
using App.Codecs;
using Game;

namespace App.PetPlacement
{
    /// <summary>
    /// 社交列表中的玩家信息
    /// </summary>
    public class SocialInfo
    {
        public string PlayerName;
        public PackedDbId Player;
        public Flags Vocation;
        public Weight Rank;
        public byte Level;
        public bool Online;
        public byte Note;
    }
}
