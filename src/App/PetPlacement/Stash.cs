/*
 * Client cache of the player's stash: up to 100 item slots in pages of 25, of which only
 * unlockedSlotCount are usable. GetSlot calls RequestStashData, so reading any slot starts
 * loading. The request is re-sent at most every 10 seconds until the full stash has arrived.
 * GET_STASH_VOL replaces every slot and the unlocked count, while REFRESH_STASH replaces one slot,
 * and each posts a UI message. Two four-entry rate tables are filled from text by LoadRates, and
 * helpers convert between page-local and flat slot indices.
 */
using System.IO;
using App.Net;
using Game;

namespace App.PetPlacement
{
    /// <summary>
    /// 仓库系统
    /// </summary>
    public class Stash : Singleton<Stash>, IProtocolHandler
    {
        /// <summary>
        /// With 100 slots at 25 per page there are four pages, numbered 0 to 3 in flat-index terms.
        /// </summary>
        public const int MaxSlots = 100;
        public const int SlotsPerPage = 25;

        /// <summary>
        /// 是否已经接收过数据，用于一定时间再请求数据
        /// </summary>
        private bool m_hasRecvData;

        /// <summary>
        /// 份页的价格表
        /// </summary>
        public Endpoint[] PrimaryRates = new Endpoint[]{
            new Endpoint(), new Endpoint(), new Endpoint(), new Endpoint(),
        };

        /// <summary>
        /// 份页的价格表
        /// </summary>
        public Endpoint[] SecondaryRates = new Endpoint[]{
            new Endpoint(), new Endpoint(), new Endpoint(), new Endpoint(),
        };

        /// <summary>
        /// 已解锁的格子数
        /// </summary>
        public int unlockedSlotCount = SlotsPerPage;

        /// <summary>
        /// 所有的物品信息
        /// </summary>
        public ItemInstance[] stashSlots = new ItemInstance[MaxSlots];

        /// <summary>
        /// 缓存发送请求的时间
        /// </summary>
        private float m_lastRequestTime = -999f;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Stash()
        {
            // Registers once, when the singleton is built, to receive stash commands.
            MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
        }

        /// <summary>
        /// 读取分页的价格表
        /// </summary>
        public void LoadRates(StringReader sr)
        {
            if (sr == null)
            {
                return;
            }

            // The first line is skipped as a header. Only entries 1 to 3 are read, so entry 0 of
            // both tables keeps its default Endpoint.
            sr.ReadLine();
            for (int i = 1; i < 4; i++)
            {
                // Column 0 is ignored; columns 1 and 2 each hold "group:packed". Example:
                // "x,2:500,3:800" sets PrimaryRates Group 2 and Packed 500, and SecondaryRates
                // Group 3 and Packed 800.
                string[] arr = sr.ReadLine().Split(',');

                string[] arr1 = arr[1].Split(':');
                PrimaryRates[i].Group = (Priority2)(byte)GameTime.ParseInt(arr1[0]);
                PrimaryRates[i].Packed = (uint)GameTime.ParseInt(arr1[1]);

                string[] arr2 = arr[2].Split(':');
                SecondaryRates[i].Group = (Priority2)(byte)GameTime.ParseInt(arr2[0]);
                SecondaryRates[i].Packed = (uint)GameTime.ParseInt(arr2[1]);
            }

            // The reader is closed here, so the caller cannot use it afterwards.
            sr.Close();
        }

        /// <summary>
        /// 清理
        /// </summary>
        public void ResetStash()
        {
            // All 100 slots are cleared, not just the unlocked ones, and the stash drops back to
            // one page.
            for (int i = 0; i < MaxSlots; i++)
            {
                stashSlots[i] = null;
            }

            unlockedSlotCount = SlotsPerPage;
            m_hasRecvData = false;
            // Resetting the time to -999 makes the next RequestStashData send at once, because the
            // elapsed time is certain to exceed 10 seconds.
            m_lastRequestTime = -999f;
        }

        /// <summary>
        /// 确保有了数据
        /// </summary>
        public void RequestStashData()
        {
            // Once a full stash has been received, no further requests are sent until ResetStash
            // runs.
            if (m_hasRecvData)
            {
                return;
            }

            // Throttled on unscaled time. Example: a request sent at t=5 blocks every later call
            // until t=15.
            if (GameTime.unscaledTime - m_lastRequestTime < 10f)
            {
                return;
            }

            m_lastRequestTime = GameTime.unscaledTime;
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.GET_STASH_VOL);
        }

        /// <summary>
        /// 最大格子数
        /// </summary>
        public int GetUnlockedSlotCount()
        {
            return unlockedSlotCount;
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int GetPageCount()
        {
            // Integer division drops a partial page. Example: 60 unlocked slots give 2 pages.
            return unlockedSlotCount / SlotsPerPage;
        }

        /// <summary>
        /// 已使用数
        /// </summary>
        public int GetUsedSlotCount()
        {
            int count = 0;
            // Only the unlocked range is counted. A slot holding an item with count 0 counts as
            // free.
            for (int i = 0; i < unlockedSlotCount; i++)
            {
                ItemInstance item = stashSlots[i];
                if (item != null && item.getCount() > 0)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 空闲数
        /// </summary>
        public int GetFreeSlotCount()
        {
            return this.GetUnlockedSlotCount() - this.GetUsedSlotCount();
        }

        /// <summary>
        /// 把分页内的index转换为通用index
        /// </summary>
        public int ToSlotIndex(int index, Tag stashPage)
        {
            if (index >= 0 && index < SlotsPerPage)
            {
                // Example: index 7 on page 2 gives 57. The page itself is not range-checked, so
                // the result can exceed 99; GetSlot then returns null.
                return index + (int)stashPage * SlotsPerPage;
            }
            // -1 marks an index outside one page and is rejected by both GetSlot and IsValidSlot.
            return -1;
        }

        /// <summary>
        /// 把通用index转换
        /// </summary>
        public bool FromSlotIndex(int index, out int nowIndex, out Tag nowPage)
        {
            if (index >= 0 && index < MaxSlots)
            {
                // Inverse of ToSlotIndex. Example: 57 gives index 7 on page 2.
                nowIndex = index % SlotsPerPage;
                nowPage = (Tag)(byte)(index / SlotsPerPage);
                return true;
            }

            nowIndex = -1;
            nowPage = Tag.NONE;
            return false;
        }

        /// <summary>
        /// 找到某个格子
        /// </summary>
        public ItemInstance GetSlot(int index)
        {
            // Every read may send a request, but the value returned is the current cache, which
            // can still be null while loading.
            RequestStashData();

            // The bound here is MaxSlots, not the unlocked count; IsValidSlot applies the unlocked
            // limit.
            if (index >= 0 && index < MaxSlots)
            {
                return stashSlots[index];
            }
            return null;
        }

        /// <summary>
        /// 找到某个格子
        /// </summary>
        public ItemInstance GetSlotByPage(int index, Tag stashPage)
        {
            return GetSlot(ToSlotIndex(index, stashPage));
        }

        /// <summary>
        /// 格子是否可用
        /// </summary>
        public bool IsValidSlot(int index)
        {
            return index >= 0 && index < unlockedSlotCount;
        }

        /// <summary>
        /// 格子是否可用
        /// </summary>
        public bool IsValidPageSlot(int index, Tag stashPage)
        {
            return IsValidSlot(ToSlotIndex(index, stashPage));
        }

        /// <summary>
        /// 协议监听
        /// </summary>
        public void onNetProtocol(int flag, CommandCode type, object[] values)
        {
            // Messages are ignored while there is no local player.
            if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
            {
                return;
            }

            switch (type)
            {
                case CommandCode.GET_STASH_VOL:
                    recvRefreshStash(values);
                    break;
                case CommandCode.REFRESH_STASH:
                    recvRefreshStashSlot(values);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 本地监听器
        /// </summary>
        public void onLocalProtocol(ResultCode type, object[] values)
        {
        }

        /// <summary>
        /// 服务端全部格子的刷新到客户端
        /// </summary>
        void recvRefreshStash(object[] recvData)
        {
            // The reset has to come before the flag is set, because ResetStash clears
            // m_hasRecvData.
            ResetStash();

            m_hasRecvData = true;
            // recvData[0] is a byte with the unlocked slot count, and recvData[1] is the item
            // array.
            unlockedSlotCount = (byte)recvData[0];

            ItemInstance[] invArr = (ItemInstance[])recvData[1];
            foreach (ItemInstance item in invArr)
            {
                // Items with type 0 are skipped, leaving their slot null. Each item lands at its
                // own slotIndex.
                if (item.itemTypeID != 0)
                {
                    stashSlots[item.slotIndex] = item;
                }
            }

            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_STASH);
        }

        /// <summary>
        /// 服务端指定格子的刷新到客户端
        /// </summary>
        void recvRefreshStashSlot(object[] recvData)
        {
            ItemInstance item = (ItemInstance)recvData[0];

            // Clearing the slot first means an update with type 0 empties it.
            stashSlots[item.slotIndex] = null;

            if (item.itemTypeID != 0)
            {
                stashSlots[item.slotIndex] = item;
            }

            // The slot index is passed along so the UI can redraw just that slot.
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_STASH_SLOT, item.slotIndex);
        }
    }
}
