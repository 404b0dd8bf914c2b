/*
 * Keeps cached store stock current. RefreshStoreIfNeeded sends a refresh request when the interval
 * has passed or the day of month has changed, and clears StoreReady until the reply arrives.
 * onNetProtocol passes the RefsShp reply to recvRefreshSotre, which writes remaining counts into
 * the loaded StoreItemData rows, sets StoreReady and posts a local UI message. The lookup methods
 * scan that same table in a linear pass.
 */
using Game;
using App.Codecs;
using App.Net;

namespace App.PetPlacement {
    public class StoreController : Singleton<StoreController>, IProtocolHandler {
        /// <summary>
        /// Measured in the same units as GameTime.awh, which RefreshStoreIfNeeded compares against.
        /// </summary>
        const float RefreshStoreInterval = 60;

        public bool StoreReady = false;

        /// <summary>
        /// Starting at -999 makes the first check after construction or ResetState exceed the
        /// interval, so a request is sent.
        /// </summary>
        float m_lastRefreshStoreTime = -999;
        /// <summary>
        /// No day of month equals -1, so this alone also forces the first request.
        /// </summary>
        int m_lastRequestDay = -1;



        public StoreController() {
            MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
        }

        #region 销售相关

        public void ResetState() {
            m_lastRefreshStoreTime = -999;
            m_lastRequestDay = -1;
            StoreReady = false;
        }

        public bool RefreshStoreIfNeeded() {
            // Example: with the last refresh at 100 and the time now 150 on the same day, 50 is
            // not over 60, so nothing is sent and the current StoreReady is returned.
            if (GameTime.awh - m_lastRefreshStoreTime > StoreController.RefreshStoreInterval || m_lastRequestDay != System.DateTime.Today.Day) {
                m_lastRefreshStoreTime = GameTime.awh;
                m_lastRequestDay = System.DateTime.Today.Day;
                // Callers see false until recvRefreshSotre handles the reply.
                StoreReady = false;
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.agH, (byte)0, (ushort)0);
            }
            return StoreReady;
        }

        /// <summary>
        /// 通过商品ID获得商品剩余数量类型
        /// </summary>
        public Stride GetProductById(ushort productId) {
            var products = Singleton<TableLoader>.Instance.GetTable<StoreItemData>();
            foreach (var entry in products) {
                if (entry.Value.a == productId) {
                    return entry.Value.apt;
                }
            }
            // Returned when no row's a matches productId; otherwise the first match wins.
            return Stride.A;
        }

        /// <summary>
        /// 通过货币类型获取物品剩余数量类型
        /// 用在购买货币商品类型时的提示
        /// </summary>
        public Stride GetProductByTag(Frame frame) {
            var products = Singleton<TableLoader>.Instance.GetTable<StoreItemData>();
            foreach (var entry in products) {
                // Rows without an ItemTemplate are skipped; the first effect whose a() equals
                // frame decides the result.
                ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(entry.Value.a);
                if (template != null) {
                    foreach (var effect in template.aor) {
                        if (effect.a() == frame) {
                            return entry.Value.apt;
                        }
                    }

                }
            }
            return Stride.A;
        }

        #endregion

        public void onNetProtocol(int id, CommandCode code, object[] args) {
            var command = code;

            // Replies that arrive with no local player are dropped, so StoreReady stays false
            // until a later request succeeds.
            if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null) {
                return;
            }

            switch (command) {
                case CommandCode.RefsShp:
                    {
                        recvRefreshSotre(args);
                        break;
                    }
            }
        }

        public void onLocalProtocol(ResultCode code, object[] args) {
        }

        #region 刷新商店
        void recvRefreshSotre(object[] args) {
            // The two arrays are read as parallel: index i pairs an ID with its remaining count.
            // IDs with no table row are skipped.
            var invalidIDs = (ushort[])args[0];
            var remainSells = (ushort[])args[1];
            for (int i = 0, length = invalidIDs.Length; i < length; i++) {
                var info = Singleton<TableLoader>.Instance.GetRow<StoreItemData>(invalidIDs[i]);
                if (info != null) {
                    info.c = remainSells[i];
                }
            }
            StoreReady = true;

            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.L);
        }

        #endregion

    }
}
