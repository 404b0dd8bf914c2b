/*
 * Loads the game's comma-separated configuration files from one asset bundle into per-type
 * dictionaries keyed by ushort id, and answers lookups from those dictionaries. LoadAllTables
 * fetches the bundle and feeds each file through loadTable. loadTable splits each line, checks the
 * first-column id and hands the fields to a row handler, which builds one row object and adds it
 * to the table. Some other files are passed as StringReaders directly to other singletons and UI
 * classes. The order of loading matters, because some handlers read rows loaded earlier: NPCs look
 * up scenes, shops and transport points, and missions attach themselves to NPCs. GetTable, GetRow,
 * HasTable and HasRow only read the shared dictionary set.
 */
using App.Display;
using Game;
using UnityEngine;
using StringResources;
using System.Collections.Generic;
using pb;
using App.PetPlacement;
using System.IO;
using System;
using Object = UnityEngine.Object;

namespace App.Net
{
    // 数据表管理器
    public class TableLoader : global::Game.Singleton<TableLoader>
    {
        // 数据表集合
        Dictionary<Type, object> m_resTableSet;

        // 构造函数
        public TableLoader()
        {
            // Each supported row type is registered here once, with an empty Dictionary<ushort, T>
            // stored as object. GetTable gets it back by casting with the same T, so a type not in
            // this list has no table and GetTable returns null for it. The dictionary objects are
            // never replaced, only cleared and refilled, so a reference returned by GetTable also
            // sees rows from later loads.
            m_resTableSet = new Dictionary<Type, object>
            {
                { typeof(IconAnimRow) , new Dictionary<ushort, IconAnimRow>() },
		        { typeof(AniRow) , new Dictionary<ushort, AniRow>() },
		        { typeof(ModelData) , new Dictionary<ushort, ModelData>() },
		        { typeof(SceneConfig) , new Dictionary<ushort, SceneConfig>() },
		        { typeof(PetRow) , new Dictionary<ushort, PetRow>() },
		        { typeof(AngelRow) , new Dictionary<ushort, AngelRow>() },
		        { typeof(MissionTemplate) , new Dictionary<ushort, MissionTemplate>() },
		        { typeof(MonsterRow) , new Dictionary<ushort, MonsterRow>() },
		        { typeof(MercenaryRow) , new Dictionary<ushort, MercenaryRow>() },
		        { typeof(ItemTemplate) , new Dictionary<ushort, ItemTemplate>() },
		        { typeof(AffixConfig) , new Dictionary<ushort, AffixConfig>() },
		        { typeof(GemData) , new Dictionary<ushort, GemData>() },
		        { typeof(ShopInfo) , new Dictionary<ushort, ShopInfo>() },
		        { typeof(StoreItemData) , new Dictionary<ushort, StoreItemData>() },
		        { typeof(ExchangeConfig) , new Dictionary<ushort, ExchangeConfig>() },
		        { typeof(TransportPoint) , new Dictionary<ushort, TransportPoint>() },
		        { typeof(MissionConfig) , new Dictionary<ushort, MissionConfig>() },
		        { typeof(SkillConfig) , new Dictionary<ushort, SkillConfig>() },
		        { typeof(BuffData) , new Dictionary<ushort, BuffData>() },
		        { typeof(ActivityConfig) , new Dictionary<ushort, ActivityConfig>() },
		        { typeof(DialogueData) , new Dictionary<ushort, DialogueData>() },
		        { typeof(ItemGroupData) , new Dictionary<ushort, ItemGroupData>() },
            };
        }


        // 获取数据表
        public Dictionary<ushort, T> GetTable<T>() 
        {
            // The lookup uses the exact type T as the key, so a base or derived type of a
            // registered row type is not found.
            Type type = typeof(T);
            if ( m_resTableSet.ContainsKey(type) )
            {
                // For a registered type this cast always succeeds, because the constructor pairs
                // each key with a dictionary whose value type is that same type.
                return m_resTableSet[type] as Dictionary<ushort, T>;
            }
            else 
            {
                // An unregistered type is logged at info level and null is returned, so callers
                // must check the result before they use it.
                Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1420(), typeof(T)));    
            }
            return null;
        }


        // 获取资源
        public T GetRow<T>(ushort id)
        {
            // GetRow goes through GetTable, so for an unregistered type the miss is logged there
            // and the method falls through to default(T).
            Dictionary<ushort, T> dic = this.GetTable<T>();
            if (null != dic)
            {
                // A missing id is logged with the row type and the id. The row is then read with a
                // second dictionary lookup through the indexer.
                if ( dic.ContainsKey(id) )
                {
                    return dic[id];
                }
                else 
                {
                    Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1421(), typeof(T), id));    
                }
            }
            // default(T) is null for class row types and a zeroed value for struct types, so a
            // null check can only detect a miss when the row type is a class.
            return default(T);
        }
     

        // 包含表
        public bool HasTable<T>()
        {
            // This checks only that the type is registered. A registered table can still be empty
            // if its file was never loaded.
            return m_resTableSet.ContainsKey(typeof(T));
        }


        // 包含内容
        public bool HasRow<T>(ushort id)
        {
            // Unlike GetRow, this method does not log a missing id. Only a missing table is
            // logged, inside GetTable.
            Dictionary<ushort, T> dic = this.GetTable<T>();
            if (null != dic)
            {
                return dic.ContainsKey(id);
            }
            return false;
        }


        // 加载表格
        public void LoadAllTables()
        {
            // The loads below run in dependency order. Scenes, shops and transport points come
            // before NPCs, and NPCs come before missions, because loadNpcTable and
            // loadMissionTable read those tables while they parse. If you reorder the calls, those
            // links are skipped or fail.
            LoadedResource data = MonoSingleton<WWWResourceMng>.Instance.getRes(WWWResourceMng.ConfigBundle);
            // Cards and fashion are loaded after items with clearFirst false, so all three files
            // fill the one ItemTemplate table. The state and activity-help tables pass
            // rejectZeroId false, so id 0 is a valid row in those two tables.
            AssetBundle assetBundle = data.Bundle;
            // With no bundle the method returns silently. Every table keeps its previous contents,
            // and the bundle is not released.
            if (null == assetBundle)
            {
                return;
            }

            // 导入图标动画
            loadTable<IconAnimRow>(assetBundle, StringTable.GetString1422(), loadIconAniTable);
            
            // 导入动画
            loadTable<AniRow>(assetBundle, StringTable.GetString1423(), loadAniTable);

            // 导入模型
            loadTable<ModelData>(assetBundle, StringTable.GetString1424(), loadModelTable);

            // 导入景物
            loadTable<SceneConfig>(assetBundle, StringTable.GetString1425(), loadSceneTable);

            // 导入宠物
            loadTable<PetRow>(assetBundle, StringTable.GetString1426(), loadPetTable);

            // 导入天使
            loadTable<AngelRow>(assetBundle, StringTable.GetString1427(), loadAngelTable);
            
            // 导入商店
            loadTable<ShopInfo>(assetBundle, StringTable.GetString1428(), loadShopTable);

            // 导入传送点
            loadTable<TransportPoint>(assetBundle, StringTable.GetString1429(), loadTransDestTable);

            // 导入NPC
            loadTable<MissionTemplate>(assetBundle, StringTable.GetString1430(), loadNpcTable);

            // 导入怪物
            loadTable<MonsterRow>(assetBundle, StringTable.GetString1431(), loadMonsterTable);

            // 导入佣兵
            loadTable<MercenaryRow>(assetBundle, StringTable.GetString1432(), loadMercenaryTable);
            
            // 导入物品
            loadTable<ItemTemplate>(assetBundle, StringTable.GetString1433(), loadItemTable);

            // 导入卡片
            loadTable<ItemTemplate>(assetBundle, StringTable.GetString1434(), loadCardTable, true, false);

            // 导入时装
            loadTable<ItemTemplate>(assetBundle, StringTable.GetString1435(), loadFashionTable, true, false);

            // 导入装备装饰品词缀表
            loadTable<AffixConfig>(assetBundle, StringTable.GetString1436(), loadPrefixTable);

            // 导入装备装饰品属性表
            loadTable<GemData>(assetBundle, StringTable.GetString1437(), loadSuffixTable);

            // 导入出售商品表
            loadTable<StoreItemData>(assetBundle, StringTable.GetString1438(), loadStoreTable);

            // 导入兑换表
            loadTable<ExchangeConfig>(assetBundle, StringTable.GetString1439(), loadExchangeTable);

            // 导入任务
            loadTable<MissionConfig>(assetBundle, StringTable.GetString1440(), loadMissionTable);

            // 导入技能
            loadTable<SkillConfig>(assetBundle, StringTable.GetString1441(), loadSkillTable);

            // 导入状态
            loadTable<BuffData>(assetBundle, StringTable.GetString1442(), loadStateTable, false);

            // 导入活动帮助表
            loadTable<ActivityConfig>(assetBundle, StringTable.GetString1443(), loadActivityHelpTable, false);

            // 导入对话
            loadTable<DialogueData>(assetBundle, StringTable.GetString1444(), loadDialogueTable);

            // 导入物品组
            loadTable<ItemGroupData>(assetBundle, StringTable.GetString1445(), loadItemGroupTable);

            // 导入全局次色参数
            global::Game.Singleton<RoleEquipTable>.Instance.LoadEquipTable(getStringReader(assetBundle, StringTable.GetString1446()));

            // 导入兑换类型描述表
            global::Game.Singleton<RoleEquipTable>.Instance.LoadStatTable(getStringReader(assetBundle, StringTable.GetString1447()));

            // 导入关卡难度加成
            global::Game.Singleton<IconResolver>.Instance.LoadLevelBonus(getStringReader(assetBundle, StringTable.GetString1448()));

            // 导入武将培养难度加成
            global::Game.Singleton<IconResolver>.Instance.LoadTrainingBonus(getStringReader(assetBundle, StringTable.GetString1449()));

            // 导入过场动画
            global::Game.Singleton<IconResolver>.Instance.LoadCutscenes(getStringReader(assetBundle, StringTable.GetString1450()));

            // 导入装备装饰品类型表
            global::Game.Singleton<EquipRecord>.Instance.LoadEquipTypes(getStringReader(assetBundle, StringTable.GetString1451()));

            // 导入装备装饰品先天格数限制
            global::Game.Singleton<EquipRecord>.Instance.LoadInnateSlotLimits(getStringReader(assetBundle, StringTable.GetString1452()));

            // 导入装备装饰品后天格数限制
            global::Game.Singleton<ActivityRewards>.Instance.LoadRewardNames(getStringReader(assetBundle, StringTable.GetString1453()));

            // 导入消耗品效果
            global::Game.Singleton<ActivityRewards>.Instance.LoadActivityLevels(getStringReader(assetBundle, StringTable.GetString1454()));

            // 导入强化相关
            global::Game.Singleton<ActivityRewards>.Instance.LoadBannerInfo(getStringReader(assetBundle, StringTable.GetString1455()));

            // 导入租金参数
            global::Game.Singleton<ActivityRewards>.Instance.LoadVipLevels(getStringReader(assetBundle, StringTable.GetString1456()));

            // 导入PK相关参数
            global::Game.Singleton<ActivityRewards>.Instance.LoadFailedTips(getStringReader(assetBundle, StringTable.GetString1457()));

            // 导入市场相关参数
            global::Game.Singleton<Stash>.Instance.LoadRates(getStringReader(assetBundle, StringTable.GetString1458()));

            // 卡片融合相关
            UICardForge.loadCardForgeTable(getStringReader(assetBundle, StringTable.GetString1459()));

            // Like the other direct loaders, this receives null from getStringReader when its file
            // is missing from the bundle.
            UILoading.loadLoadingTipTable(getStringReader(assetBundle, StringTable.GetString1460()));

            // GameTime's parsing helpers (ToInt, ToFloat, ParseField and others) are already used
            // by every loadTable call above, before this LoadConfig call runs.
            GameTime.LoadConfig(getStringReader(assetBundle, StringTable.GetString1461()));

            // 新人物表.csv
            UIRecruit.loadRecruitTable(getStringReader(assetBundle, StringTable.GetString1462()));

            // 通知表格中的物品建立连接关系
            global::Game.Singleton<PlayerSkills>.Instance.RefreshSkillLists();
            
            // 释放表格资源
            MonoSingleton<WWWResourceMng>.Instance.releaseRes(WWWResourceMng.ConfigBundle, true);
            // By this point RefreshSkillLists has run over the loaded data and the bundle has been
            // released. data.Name is still read from the LoadedResource obtained at the start of
            // the method.
            Log.LogDebug(Rate.Config, string.Format( StringTable.GetString1463(), data.Name ));
        }



        /// <summary>
        /// Loads the named asset from the bundle as a TextAsset and wraps its whole text in a
        /// StringReader. A missing or non-text asset is logged with the bundle and file names, and
        /// the method returns null. loadTable checks for that null, but the direct loader calls in
        /// LoadAllTables pass the reader on unchecked.
        /// </summary>
        StringReader getStringReader(AssetBundle bundle, string fileName)
        {
            TextAsset textAsset = bundle.Load(fileName) as TextAsset;
            if (null == textAsset)
            {
                Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1464(), bundle.name, fileName));
                return null;
            }
            return new StringReader(textAsset.text);
        }

        // 加载表格
        void loadTable<T>(AssetBundle bundle, string fileName, RowLoadHandler handler, bool rejectZeroId = true, bool clearFirst = true)
        {
            // If the file is missing, nothing else happens: the table is neither cleared nor
            // refilled, so its earlier rows stay.
            StringReader sr = getStringReader(bundle, fileName);
            if (null != sr)
            {
                // The table comes from the shared set, so the rows added here are the ones
                // GetTable and GetRow later return.
                Dictionary<ushort, T> dic = this.GetTable<T>();
                // With clearFirst false, rows are added to whatever the table already holds. The
                // card and fashion files use this to add to the rows loaded from the item file.
                if (clearFirst)
                {
                    dic.Clear();
                }
                
                string line;
                // lineIndex counts every physical line, including blank and '#' lines. The numbers
                // in the logs are therefore 1-based positions in the file.
                int lineIndex = 0;
                while((line = sr.ReadLine()) != null)
                {
                    lineIndex++;
                    // Blank lines and lines whose first character is '#' are skipped. A '#' after
                    // leading spaces is not treated as a comment.
                    if (!string.IsNullOrEmpty(line) && line[0] != '#')
                    {
                        try
                        {
                            // This is a plain split on commas with no quoting, so no field can
                            // contain a comma. Every handler indexes this array by column number,
                            // with the id in column 0.
                            string[] strSplits = line.Split(new char[] { ',' });
                            // The id is parsed as int and then cast to ushort, keeping only the
                            // low 16 bits. For example, 70000 becomes 4464 and -1 becomes 65535.
                            int rawIndex = GameTime.ToInt(strSplits[0].Trim());
                            ushort index = (ushort)rawIndex;
                            // The zero check uses the truncated value. With rejectZeroId true, an
                            // id of 65536 (truncated to 0) is reported as a zero id, not as out of
                            // range.
                            if (rejectZeroId && index == 0)
                            {
                                Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1465(), fileName, lineIndex, line));
                                continue;
                            }
                            else if (rawIndex > 65000 || index > 65000)
                            {
                                // The row is rejected if either the raw value or the truncated
                                // value is above 65000. This catches both large ids such as 70000
                                // and negative ones such as -1, which wraps to 65535.
                                Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1466(), fileName, lineIndex, line));
                                continue;
                            }
                            // The first row with a given id wins. Later duplicates are logged and
                            // skipped, and with clearFirst false this includes ids already added
                            // from an earlier file.
                            if (dic.ContainsKey(index))
                            {
                                Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1467(), fileName, index, lineIndex));
                                continue;
                            }
                            else 
                            {
                                // The handler receives the typed table as object and must add the
                                // row to it itself.
                                handler(strSplits, index, dic);
                            }                            
                        }
                        catch (System.Exception ex)
                        {
                            // Any exception from the split, the id parse or the handler is logged
                            // with the file, line number, text and exception, and the loop moves
                            // on to the next line. A common cause is a row too short for the
                            // columns a handler reads. If a handler throws before its Add, the row
                            // is not stored.
                            Log.LogWarning(Rate.Config, string.Format( StringTable.GetString1468(), fileName, lineIndex, line, ex ));
                        }
                    }
                }
                
                // The reader is closed once every line has been read.
                sr.Close();
            }
        }


        // 图标动画表
        void loadIconAniTable(string[] fields, ushort id, object rows)
        {
            // Every row handler follows this pattern: cast rows back to its typed dictionary,
            // build one row from fields by column index, then Add it under id. loadTable has
            // already rejected duplicate ids, so the Add never meets an existing key.
            Dictionary<ushort, IconAnimRow> dic = rows as Dictionary<ushort, IconAnimRow>;
            IconAnimRow res = new IconAnimRow();
            res.AtlasName = fields[1].Trim();
            res.SpriteName = fields[2].Trim();
            dic.Add(id, res);
        }



        // 动画表
        void loadAniTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, AniRow> dic = rows as Dictionary<ushort, AniRow>;
            AniRow res = new AniRow();
            res.Name = fields[1].Trim();
            // The clip list is parsed by GameTime.ParseField, not split here.
            res.Clips = GameTime.ParseField(fields[2].Trim());
            res.Speed = GameTime.ToFloat(fields[3].Trim());
            // The next-animation id is truncated to ushort like the row ids, but without the range
            // check that loadTable applies.
            res.NextId = (ushort)GameTime.ToInt(fields[4].Trim());
            dic.Add(id, res);
        }


        // 模型表
        void loadModelTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, ModelData> dic = rows as Dictionary<ushort, ModelData>;
            ModelData res = new ModelData();
            // Model columns 1 to 5 give the type and the asset names, followed by the scale and
            // five level lists.
            res.ModelType = GameTime.ToInt(fields[1].Trim());
            res.Prefab = fields[2].Trim();
            res.MeshName = fields[3].Trim();
            res.TextureName = fields[4].Trim();
            res.MaterialName = fields[5].Trim();

            res.Scale = GameTime.ToFloat(fields[6].Trim());
            // Each level column is a ';'-separated list, turned into a ushort array of the same
            // length. For example, "1;3;5" gives three entries. An empty column still gives a
            // one-element array, because Split returns one empty string. The four columns that
            // follow use the same format.
            string[] breastLevelString = fields[7].Trim().Split(new char[] { ';' });
            res.BreastLevels = new ushort[breastLevelString.Length];
            for (int i = 0; i < breastLevelString.Length; ++i)
            {
                res.BreastLevels[i] = (ushort)GameTime.ToInt(breastLevelString[i].Trim());
            }

            string[] hairLevelString = fields[8].Trim().Split(new char[] { ';' });
            res.HairLevels = new ushort[hairLevelString.Length];
            for (int i = 0; i < hairLevelString.Length; ++i)
            {
                res.HairLevels[i] = (ushort)GameTime.ToInt(hairLevelString[i].Trim());
            }

            string[] clothLevelString = fields[9].Trim().Split(new char[] { ';' });
            res.ClothLevels = new ushort[clothLevelString.Length];
            for (int i = 0; i < clothLevelString.Length; ++i)
            {
                res.ClothLevels[i] = (ushort)GameTime.ToInt(clothLevelString[i].Trim());
            }

            string[] capLevelString = fields[10].Trim().Split(new char[] { ';' });
            res.CapLevels = new ushort[capLevelString.Length];
            for (int i = 0; i < capLevelString.Length; ++i)
            {
                res.CapLevels[i] = (ushort)GameTime.ToInt(capLevelString[i].Trim());
            }

            string[] weaponLevelString = fields[11].Trim().Split(new char[] { ';' });
            res.WeaponLevels = new ushort[weaponLevelString.Length];
            for (int i = 0; i < weaponLevelString.Length; ++i)
            {
                res.WeaponLevels[i] = (ushort)GameTime.ToInt(weaponLevelString[i].Trim());
            }

            // Columns 12 to 16 are read as floats. A model row therefore needs at least 17
            // columns, or the index throws and loadTable drops the row.
            res.Radius = GameTime.ToFloat(fields[12].Trim());
            res.Height = GameTime.ToFloat(fields[13].Trim());
            res.WalkSpeed = GameTime.ToFloat(fields[14].Trim());
            res.RunSpeed = GameTime.ToFloat(fields[15].Trim());
            res.TurnSpeed = GameTime.ToFloat(fields[16].Trim());

            dic.Add(id, res);
        }


        // 宠物
        void loadPetTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, PetRow> dic = rows as Dictionary<ushort, PetRow>;
            PetRow res = new PetRow();
            res.Name = fields[1].Trim();
            res.Icon = fields[2].Trim();
            res.ModelId = (ushort)GameTime.ToInt(fields[3].Trim());
            // The byte and ushort casts keep only the low bits. For example, a level of 300 stored
            // as a byte becomes 44.
            res.Level = (byte)GameTime.ToInt(fields[4].Trim());
            res.Element = (Flags)GameTime.ToInt(fields[5].Trim());
            res.Rarity = (byte)GameTime.ToInt(fields[6].Trim());

            res.GrowthType = (byte)GameTime.ToInt(fields[7].Trim());
            res.Stat1Type = (byte)GameTime.ToInt(fields[8].Trim());
            res.Stat1Value = GameTime.ToFloat(fields[9].Trim());

            res.Stat2Type = (byte)GameTime.ToInt(fields[10].Trim());
            res.Stat2Value = GameTime.ToFloat(fields[11].Trim());

            res.Stat3Type = (byte)GameTime.ToInt(fields[12].Trim());
            res.Stat3Value = GameTime.ToFloat(fields[13].Trim());

            res.Stat4Type = (byte)GameTime.ToInt(fields[14].Trim());
            res.Stat4Value = GameTime.ToFloat(fields[15].Trim());

            res.Stat5Type = (byte)GameTime.ToInt(fields[16].Trim());
            res.Stat5Value = GameTime.ToFloat(fields[17].Trim());

            // Columns 18 to 22, 24 and 25 are not read, and column 23 is read after 26 and 27. A
            // pet row needs at least 28 columns.
            res.SkillId = (ushort)GameTime.ToInt(fields[26].Trim());
            res.PassiveSkillId = (ushort)GameTime.ToInt(fields[27].Trim());
            res.EggItemId = (ushort)GameTime.ToInt(fields[23].Trim());
            dic.Add(id, res);
        }


        // 天使 
        void loadAngelTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, AngelRow> dic = rows as Dictionary<ushort, AngelRow>;
            AngelRow res = new AngelRow();
            res.Name = fields[1].Trim();
            res.ModelId = (ushort)GameTime.ToInt(fields[2].Trim());
         
            // The icon column is optional. When it is present it must be "category:id", otherwise
            // catAndIcon[1] throws and the row is dropped.
            string strIcon = fields[3].Trim();
            if (!string.IsNullOrEmpty(strIcon))
            {
                string[] catAndIcon = strIcon.Split(new char[] { ':' });
                res.IconCategory = (ushort)GameTime.ToInt(catAndIcon[0].Trim());
                res.IconId = (ushort)GameTime.ToInt(catAndIcon[1].Trim());
            }

            // The cost column is also optional, in the form "group:packed". Both parts are written
            // into res.Cost.
            string itemWithCount = fields[4].Trim();
            if (!string.IsNullOrEmpty(itemWithCount))
            {
                string[] itemAndCount = itemWithCount.Split(new char[] { ':' });
                res.Cost.Group = (Priority2)GameTime.ToInt(itemAndCount[0].Trim());
                res.Cost.Packed = (uint)GameTime.ToInt(itemAndCount[1].Trim());
            }

            // The description is stored untrimmed, so any surrounding whitespace in the file
            // stays.
            res.Description = fields[5];
            // AttributeParser fills res.Attributes in place through ref.
            AttributeParser.Parse(fields[6].Trim(), ref res.Attributes);
            dic.Add(id, res);
        }
        

        // NPC
        void loadNpcTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, MissionTemplate> dic = rows as Dictionary<ushort, MissionTemplate>;
            MissionTemplate res = new MissionTemplate();
            // The id is also stored on the row itself, because the same object is shared with
            // other lists such as a scene's Npcs.
            res.Id = id;
            // One string-table value is replaced by another in the name. Monster names and
            // dialogue lines get the same replacement.
            res.Name = fields[1].Trim().Replace(StringTable.GetString32(), StringTable.GetString33());
            res.Title = fields[2].Trim();
            res.ModelId = (ushort)GameTime.ToInt(fields[3].Trim());
            res.NpcType = (global::App.Codecs.Count2)GameTime.ToInt(fields[4].Trim());
            res.SpawnMode = GameTime.ToInt(fields[5].Trim());
            string strPosValid = fields[6].Trim();
            // Position is read only for spawn mode 0, from "scene:x:y:z:direction". Only in that
            // case is the NPC added to that scene's Npcs list, which relies on the scene table
            // loaded earlier.
            if (!string.IsNullOrEmpty(strPosValid) && res.SpawnMode == 0)
            {
                string[] splitString = strPosValid.Split(new char[] { ':' });
                res.SceneId = (ushort)GameTime.ToInt(splitString[0].Trim());
                res.Position.x = GameTime.ToFloat(splitString[1].Trim());
                res.Position.y = GameTime.ToFloat(splitString[2].Trim());
                res.Position.z = GameTime.ToFloat(splitString[3].Trim());
                res.Direction = GameTime.ToFloat(splitString[4].Trim());
                SceneConfig fres = GetRow<SceneConfig>(res.SceneId);
                fres.Npcs.Add(res);
            }
            
            res.Scale = GameTime.ToFloat(fields[7].Trim());
            string strSpeeches = fields[8].Trim();
            if (!string.IsNullOrEmpty(strSpeeches))
            {
                string[] speeches = strSpeeches.Split(new char[] { ';' });
                foreach (string speech in speeches)
                {
                    // Each ';' entry is parsed by GameTime.ParseSpeech into one speech, in file
                    // order.
                    res.Speeches.Add(GameTime.ParseSpeech(speech.Trim()));
                }
            }

            string strShops = fields[9].Trim();
            if (!string.IsNullOrEmpty(strShops))
            {
                string[] shops = strShops.Split(new char[] { ';' });
                foreach (string shop in shops)
                {
                    // Each shop id is looked up in the shop table. An id with no row is skipped,
                    // apart from GetRow's own log. Each shop that is found adds one function,
                    // built from its name, this NPC's id and the shop id.
                    ushort shopID = (ushort)GameTime.ToInt(shop.Trim());
                    ShopInfo tableShop = global::Game.Singleton<TableLoader>.Instance.GetRow<ShopInfo>(shopID);
                    if (tableShop == null) continue;
                    res.Functions.Add(ConditionFactory.Create(StringTable.GetString88(), tableShop.Name, id, shopID));
                }
            }

            string strTransDests = fields[10].Trim();
            if (!string.IsNullOrEmpty(strTransDests))
            {
                string[] transDests = strTransDests.Split(new char[] { ';' });
                foreach (string transDest in transDests)
                {
                    // Transport ids are handled the same way. The function is built from the
                    // point's label and its id.
                    ushort destID = (ushort)GameTime.ToInt(transDest.Trim());
                    TransportPoint table = global::Game.Singleton<TableLoader>.Instance.GetRow<TransportPoint>(destID);
                    if (table == null) continue;
                    res.Functions.Add(ConditionFactory.Create(StringTable.GetString86(), table.GetLabel(), destID));
                }
            }

            res.Camp = (Weight)GameTime.ToInt(fields[11].Trim());
            string strFunctions = fields[12].Trim();
            if (!string.IsNullOrEmpty(strFunctions))
            {
                string[] functions = strFunctions.Split(new char[] { ';' });
                foreach (string function in functions)
                {
                    // Free-form functions are created from each ';' entry as written, after the
                    // shop and transport functions.
                    res.Functions.Add(ConditionFactory.Create(function));
                }
            }
            string strNpcTalks = fields[13].Trim();
            // Only whether this column has text matters: any non-empty value adds one talk
            // function, and the text itself is not stored.
            if ( !string.IsNullOrEmpty(strNpcTalks))
            {
                res.Functions.Add(ConditionFactory.Create(StringTable.GetString89(), StringTable.GetString1469(), id));
            }
            res.Category = (global::App.Codecs.Axis)GameTime.ToInt(fields[14].Trim());
            res.LinkedId = (ushort)GameTime.ToInt(fields[15].Trim());
            string strDailyDialogue = fields[16].Trim();
            if (!string.IsNullOrEmpty(strDailyDialogue))
            {
                // A non-Daily NPC that has daily dialogue ids is only logged. The ids are still
                // kept on the row.
                res.DailyDialogues = GameTime.ParseInts(fields[16].Trim());
                if (res.NpcType != global::App.Codecs.Count2.Daily)
                {
                    Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1470(), id));
                }
            }
            // Rank is stored as untrimmed text, unlike the numeric rank in the monster and
            // mercenary tables.
            res.Rank = fields[17];
            // Mercenary NPCs should have a LinkedId and other NPCs should not. A mismatch in
            // either direction is only logged, and the row is still added.
            if (res.NpcType == global::App.Codecs.Count2.Mercenary)
            {
                if (res.LinkedId == 0)
                {
                    Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1471(), id));
                }
            }
            else 
            {
                if (res.LinkedId != 0)
                {
                    Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1472(), id));
                }
            }
            dic.Add(id, res);
        }


        /// <summary>
        /// Monster rows read columns 1 to 5 and 7; column 6 is not read. The name gets the same
        /// string replacement as NPC names.
        /// </summary>
        void loadMonsterTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, MonsterRow> dic = rows as Dictionary<ushort, MonsterRow>;
            MonsterRow res = new MonsterRow();
            res.Id = id;
            res.Name = fields[1].Trim().Replace(StringTable.GetString32(), StringTable.GetString33());
            res.Title = fields[2].Trim();
            res.ModelId = (ushort)GameTime.ToInt(fields[3].Trim());
            res.Level = (byte)GameTime.ToInt(fields[4].Trim());
            res.Category = (global::App.Codecs.Axis)GameTime.ToInt(fields[5].Trim());
            res.Rank = (byte)GameTime.ToInt(fields[7].Trim());

            dic.Add(id, res);
        }


        /// <summary>
        /// Mercenary rows skip columns 6 and 7 and read the rank from column 8.
        /// </summary>
        void loadMercenaryTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, MercenaryRow> dic = rows as Dictionary<ushort, MercenaryRow>;
            MercenaryRow res = new MercenaryRow();
            res.Id = id;
            res.Name = fields[1].Trim();
            res.Description = fields[2].Trim();
            res.ModelId = (ushort)GameTime.ToInt(fields[3].Trim());
            res.Element = (global::Game.Flags)GameTime.ToInt(fields[4].Trim());
            res.Category = (global::App.Codecs.Axis)GameTime.ToInt(fields[5].Trim());
            res.Rank = (byte)GameTime.ToInt(fields[8].Trim());
            dic.Add(id, res);
        }


        /// <summary>
        /// This builds a general item row with the default pad type. Column 21 is not read, and the
        /// tip comes untrimmed from column 22. An item row therefore needs at least 23 columns.
        /// </summary>
        void loadItemTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, ItemTemplate> dic = rows as Dictionary<ushort, ItemTemplate>;
            ItemTemplate res = new ItemTemplate();
            res.PadType = global::App.Codecs.Pad.Default;
            res.Id = id;
            res.Name = fields[1].Trim();
            res.IconId = (ushort)GameTime.ToInt(fields[2].Trim());
            res.ItemType = (Stage)GameTime.ToInt(fields[3].Trim());
            res.SubType = (Width)GameTime.ToInt(fields[4].Trim());
            res.LayerType = (Layer)GameTime.ToInt(fields[5].Trim());
            res.Element = (Flags)GameTime.ToInt(fields[6].Trim());
            res.RequiredLevel = (ushort)GameTime.ToInt(fields[7].Trim());
            res.Quality = (Weight)GameTime.ToInt(fields[8].Trim());
            // The duration column is multiplied by 60 before it is stored. For example, 30 becomes
            // 1800.
            res.Duration = (uint)(GameTime.ToInt(fields[9].Trim()) * 60);
            res.Grade = (byte)GameTime.ToInt(fields[10].Trim());
            res.BindType = (Depth)GameTime.ToInt(fields[11].Trim());
            res.Usage = GameTime.ParseField(fields[12].Trim());
            res.MaxStack = (ushort)GameTime.ToInt(fields[13].Trim());
            AttributeParser.Parse(fields[14].Trim(), ref res.SubAttributes);
            res.Price = (uint)GameTime.ToInt(fields[15].Trim());
            res.SortType = (Sort)GameTime.ToInt(fields[16].Trim());
            res.Effect = GameTime.ParseField(fields[17].Trim());
            AttributeParser.Parse(fields[18].Trim(), ref res.Attributes);
            res.SetId = (ushort)GameTime.ToInt(fields[19].Trim());
            res.Star = (byte)GameTime.ToInt(fields[20].Trim());
            res.Tip = fields[22];
            dic.Add(id, res);
        }


        /// <summary>
        /// Card rows go into the same ItemTemplate table as items, with ItemType fixed to Card and
        /// default binding and pad type. The card file has its own column layout: it has a category
        /// column instead of the item type column, and adds model and effect ids.
        /// </summary>
        void loadCardTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, ItemTemplate> dic = rows as Dictionary<ushort, ItemTemplate>;
            ItemTemplate res = new ItemTemplate();
            res.ItemType = Stage.Card;
            res.BindType = global::Game.Depth.Default;
            res.PadType = global::App.Codecs.Pad.Default;
            res.Id = id;
            res.Name = fields[1].Trim();
            res.IconId = (ushort)GameTime.ToInt(fields[2].Trim());
            res.Category = (Group)GameTime.ToInt(fields[3].Trim());
            res.SubType = (Width)GameTime.ToInt(fields[4].Trim());
            res.LayerType = (Layer)GameTime.ToInt(fields[5].Trim());
            res.Element = (Flags)GameTime.ToInt(fields[6].Trim());
            res.Quality = (Weight)GameTime.ToInt(fields[7].Trim());
            res.Duration = (uint)(GameTime.ToInt(fields[8].Trim()) * 60);
            res.MaxStack = (ushort)GameTime.ToInt(fields[9].Trim());
            res.Price = (uint)GameTime.ToInt(fields[10].Trim());
            res.ModelId = (ushort)GameTime.ToInt(fields[11].Trim());
            res.EffectId = (ushort)GameTime.ToInt(fields[12].Trim());
            string strTransform = fields[13].Trim();
            // The transform column is optional. When present it is "stage1:stage2:stage3", and all
            // three parts are required.
            if (!string.IsNullOrEmpty(strTransform))
            {
                string[] transform = strTransform.Split(new char[] { ':' });
                res.TransformStage1 = (byte)GameTime.ToInt(transform[0].Trim());
                res.TransformStage2 = (byte)GameTime.ToInt(transform[1].Trim());
                res.TransformStage3 = (byte)GameTime.ToInt(transform[2].Trim());
                // Stages must be filled from the left. Values such as "0:2:0" (stage 1 empty, a
                // later stage set) or "1:0:3" (stage 2 empty, stage 3 set) are logged, but the row
                // is still added with those values.
                if (((res.TransformStage1 == 0) && (res.TransformStage2 != 0 || res.TransformStage3 != 0)) || (res.TransformStage2 == 0 && res.TransformStage3 != 0))
                {
                    Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1473(), id, strTransform));
                }
                
            }
            AttributeParser.Parse(fields[14].Trim(), ref res.Attributes);
            res.SetId = (ushort)GameTime.ToInt(fields[15].Trim());
            res.Star = (byte)GameTime.ToInt(fields[16].Trim());
            res.Tip = fields[17];

            dic.Add(id, res);
        }


        /// <summary>
        /// Fashion rows also go into the ItemTemplate table. ItemType Fashion, default binding and
        /// a max stack of 1 are fixed here. Unlike cards, the pad type is read from column 3.
        /// </summary>
        void loadFashionTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, ItemTemplate> dic = rows as Dictionary<ushort, ItemTemplate>;
            ItemTemplate res = new ItemTemplate();
            res.ItemType = Stage.Fashion;
            res.BindType = global::Game.Depth.Default;
            res.MaxStack = 1;
            res.Id = id;
            res.Name = fields[1].Trim();
            res.IconId = (ushort)GameTime.ToInt(fields[2].Trim());
            res.PadType = (global::App.Codecs.Pad)GameTime.ToInt(fields[3].Trim());
            res.Category = (Group)GameTime.ToInt(fields[4].Trim());
            res.SubType = (Width)GameTime.ToInt(fields[5].Trim());
            res.LayerType = (Layer)GameTime.ToInt(fields[6].Trim());
            res.RequiredLevel = (ushort)GameTime.ToInt(fields[7].Trim());
            res.Quality = (Weight)GameTime.ToInt(fields[8].Trim());
            AttributeParser.Parse(fields[9].Trim(), ref res.Attributes);
            // As for items and cards, the duration is the column value times 60.
            res.Duration = (uint)(GameTime.ToInt(fields[10].Trim()) * 60);
            res.Price = (uint)GameTime.ToInt(fields[11].Trim());
            res.ModelId = (ushort)GameTime.ToInt(fields[12].Trim());
            // The appearance text is stored as given, apart from trimming.
            res.Appearance = fields[13].Trim();
            res.EffectId = (ushort)GameTime.ToInt(fields[14].Trim());

            res.Tip = fields[15];

            dic.Add(id, res);
        }


        // 装备装饰品词缀表导入
        void loadPrefixTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, AffixConfig> dic = rows as Dictionary<ushort, AffixConfig>;
            AffixConfig res = new AffixConfig();
            // Weights 1 to 10 map to columns 3 to 12 (column 3 + i - 1). For example, weight 4
            // reads column 6. Columns 1 and 2 are not read.
            for (int i = 1; i <= 10; ++i)
            {
                AttributeParser.Parse(fields[3 + i - 1].Trim(),ref res.Entry((Weight)i).Attributes);
                // After each parse, the kind of the first parsed attribute is passed back to Entry
                // for the same weight. This reads Attributes[0], so it depends on the parse
                // producing at least one attribute for every one of the ten columns.
                res.Entry((Weight)i, res.Entry((Weight)i).Attributes[0].Kind);
            }

            dic.Add(id, res);
        }



        /// <summary>
        /// 导入装备装饰品属性字典
        /// </summary>
        void loadSuffixTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, GemData> dic = rows as Dictionary<ushort, GemData>;
            GemData res = new GemData();
            // Attributes come from column 1, followed by a byte level range from columns 2 and 3.
            AttributeParser.Parse(fields[1].Trim(),ref res.Attributes);
            res.MinLevel = (byte)GameTime.ToInt(fields[2].Trim());
            res.MaxLevel = (byte)GameTime.ToInt(fields[3].Trim());
            dic.Add(id, res);
        }


        /// <summary>
        /// 商店表格
        /// </summary>
        void loadShopTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, ShopInfo> dic = rows as Dictionary<ushort, ShopInfo>;
            ShopInfo res = new ShopInfo();
            res.Name = fields[1].Trim();
            string resString = fields[2].Trim();
            // The goods column holds ';' entries of "item:currency:price". For example,
            // "101:1:500;102:2:30" adds two values to each of the three parallel lists, where
            // index i describes one good. Every entry needs all three parts.
            if (resString.Length > 0)
            {
                string[] resStrArr = resString.Split(new char[] { ';' });
                foreach (var resStr in resStrArr)
                {
                    string[] tempArr = resStr.Split(new char[] { ':' });
                    res.ItemIds.Add((ushort)GameTime.ToInt(tempArr[0].Trim()));
                    res.Currencies.Add((Priority2)GameTime.ToInt(tempArr[1].Trim()));
                    res.Prices.Add((uint)GameTime.ToInt(tempArr[2].Trim()));
                }
            }
            dic.Add(id, res);
        }


        /// <summary>
        /// 出售商品表
        /// </summary>
        void loadStoreTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, StoreItemData> dic = rows as Dictionary<ushort, StoreItemData>;
            StoreItemData res = new StoreItemData();
            res.Id = id;
            res.Category = (Stride)GameTime.ToInt(fields[1].Trim());
            res.ItemId = (ushort)GameTime.ToInt(fields[2].Trim());
            res.Count = (ushort)GameTime.ToInt(fields[3].Trim());
            res.Currency = (Priority2)GameTime.ToInt(fields[4].Trim());
            res.Price = (uint)GameTime.ToInt(fields[5].Trim());
            // Start and end times are optional and left unset when blank. When present, the
            // network manager converts them to seconds using a format string from the string
            // table.
            if (!string.IsNullOrEmpty(fields[6]))
            {
                res.StartTime = MonoSingleton<NetMng>.Instance.dateToSeconds(fields[6],StringTable.GetString1474());
            }
            if (!string.IsNullOrEmpty(fields[7]))
            {
                res.EndTime = MonoSingleton<NetMng>.Instance.dateToSeconds(fields[7], StringTable.GetString1474());
            }
            res.Title = fields[8].Trim();
            res.Limit = (ushort)GameTime.ToInt(fields[9].Trim());
            res.Description = fields[10].Trim();
            // Badge and highlight are parsed by GameTime.ParseField. Discount and sort order
            // follow as plain integers.
            res.Badge = GameTime.ParseField(fields[11].Trim());
            res.Highlight = GameTime.ParseField(fields[12].Trim());
            res.Discount = (byte)GameTime.ToInt(fields[13].Trim());

            res.SortOrder = (ushort)GameTime.ToInt(fields[14].Trim());
            dic.Add(id, res);
        }


        void loadExchangeTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, ExchangeConfig> dic = rows as Dictionary<ushort, ExchangeConfig>;
            ExchangeConfig res = new ExchangeConfig();
            res.Name = fields[1].Trim();
            // Column 2 must be "item:count". Column 3 is an optional cost in the form
            // "type:value".
            string[] itemIDAndNum = fields[2].Split(new char[] { ':' });
            res.ItemId = (ushort)GameTime.ToInt(itemIDAndNum[0].Trim());
            res.Count = (ushort)GameTime.ToInt(itemIDAndNum[1].Trim());
            if (!string.IsNullOrEmpty(fields[3]))
            {
                itemIDAndNum = fields[3].Split(new char[] { ':' });
                res.CostType = (Priority2)GameTime.ToInt(itemIDAndNum[0].Trim());
                res.CostValue = (uint)GameTime.ToInt(itemIDAndNum[1].Trim());
            }
            // Column 4 has no empty check and must hold at least one "material:series" pair. Each
            // pair fills the two parallel lists, and a pair without ':' throws, so the row is
            // dropped.
            itemIDAndNum = fields[4].Split(new char[] { ';' });
            foreach (var itemIDAndSeriesID in itemIDAndNum)
            {
                var IDAndSeries = itemIDAndSeriesID.Split(new char[] { ':' });
                res.MaterialIds.Add((ushort)GameTime.ToInt(IDAndSeries[0].Trim()));
                res.SeriesIds.Add((ushort)GameTime.ToInt(IDAndSeries[1].Trim()));
            }
            res.Description = fields[5].Trim();
            dic.Add(id, res);
        }



        /// <summary>
        /// 传送点表格
        /// </summary>
        void loadTransDestTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, TransportPoint> dic = rows as Dictionary<ushort, TransportPoint>;
            TransportPoint res = new TransportPoint();
            string strScenePos = fields[1].Trim();
            // The position is optional. When present it is "scene:x:y:z", with all four parts.
            if (strScenePos.Length > 0)
            {
                string[] arrScenePos = strScenePos.Split(new char[] { ':' });
                res.SceneId = (ushort)GameTime.ToInt(arrScenePos[0].Trim());
                res.Position.x = GameTime.ToFloat(arrScenePos[1].Trim());
                res.Position.y = GameTime.ToFloat(arrScenePos[2].Trim());
                res.Position.z = GameTime.ToFloat(arrScenePos[3].Trim());
            }
            res.Name = fields[2].Trim();
            dic.Add(id, res);
        }



        /// <summary>
        /// 任务表
        /// </summary>
        void loadMissionTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, MissionConfig> dic = rows as Dictionary<ushort, MissionConfig>;
            MissionConfig res = new MissionConfig();
            res.Id = id;
            res.Name = fields[1].Trim();
            // The type column is a bit index stored as a flag. For example, a value of 3 becomes 1
            // << 3 = 8.
            res.MissionType = (global::App.Codecs.Bit)(1 << GameTime.ToInt(fields[2].Trim()));
            res.NpcId = (ushort)GameTime.ToInt(fields[3].Trim());
            res.SubmitNpcId = (ushort)GameTime.ToInt(fields[4].Trim());
            res.SceneId = (ushort)GameTime.ToInt(fields[5].Trim());
            res.Chapter = (ushort)GameTime.ToInt(fields[6].Trim());
            res.MinLevel = (ushort)GameTime.ToInt(fields[7].Trim());
            res.MaxLevel = (ushort)GameTime.ToInt(fields[8].Trim());
            // An inverted level range is only logged; the row is kept.
            if (res.MinLevel > res.MaxLevel)
            {
                Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1475(),id));
            }
            // Column 9 has no empty check and must always be "type:id:count".
            string[] preMissionInfo = fields[9].Trim().Split(new char[] { ':' });
            res.PrerequisiteType = (global::App.Codecs.Tile)GameTime.ToInt(preMissionInfo[0].Trim());
            res.PrerequisiteId = (ushort)GameTime.ToInt(preMissionInfo[1].Trim());
            res.PrerequisiteCount = (ushort)GameTime.ToInt(preMissionInfo[2].Trim());
            res.Target = fields[10].Trim();
            // Target is kept as raw text and only its part count is checked. One or four
            // ':'-separated parts are accepted; any other count is logged but still stored.
            int arrLen = res.Target.Split(new char[] { ':' }).Length;
            if (arrLen != 1 && arrLen != 4)
            {
                Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1476(), id, res.Target));
            }
            // Column 11 is not read. The rewards in column 12 are ';' entries of "flag:id:num",
            // each needing all three parts.
            string strReward = fields[12].Trim();
            if (!string.IsNullOrEmpty(strReward))
            {
                string[] rewardInfo = strReward.Split(';');
                foreach (var reward in rewardInfo)
                {
                    string[] rewardItem = reward.Split(':');
                    MissionConfig.RewardEntry data = new MissionConfig.RewardEntry();
                    data.rewardFlag = (Priority2)GameTime.ToInt(rewardItem[0].Trim());
                    data.rewardID = (ushort)GameTime.ToInt(rewardItem[1].Trim());
                    data.rewardNum = (ushort)GameTime.ToInt(rewardItem[2].Trim());
                    res.Rewards.Add(data);
                }
            }
            res.AcceptText = fields[13];
            res.ProgressText = fields[14];
            res.CompleteText = fields[15];
            res.Extra = GameTime.ParseField(fields[16].Trim());
            // The mission is stored before the NPC link, so it stays in the table even when its
            // NPC id has no row.
            dic.Add(id, res);

            if (res.NpcId != 0)
            {
                // The mission id is added to its NPC's Missions list. This works only because the
                // NPC table is loaded before the mission table in LoadAllTables.
                MissionTemplate xres = GetRow<MissionTemplate>(res.NpcId);
                if (null != xres)
                {
                    xres.Missions.Add(id);
                }
            }
        }


        void loadSkillTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, SkillConfig> dic = rows as Dictionary<ushort, SkillConfig>;
            SkillConfig res = new SkillConfig();
            res.Id = id;
            res.Name = fields[1].Trim();
            res.Level = fields[2].Trim();
            // Level stays as text. NextLevel is its integer value plus one, turned back into text.
            // For example, "4" gives "5".
            res.NextLevel = (GameTime.ToInt(res.Level) + 1).ToString();
            res.MaxLevel = (byte)GameTime.ToInt(fields[3].Trim());
            res.RequiredLevel = (ushort)GameTime.ToInt(fields[4].Trim());
            res.Icon = fields[5].Trim();
            res.Effect = fields[6].Trim();
            res.TargetType = (byte)GameTime.ToInt(fields[7].Trim());
            res.Animation = fields[8].Trim();
            res.Sound = fields[9].Trim();
            res.Range = GameTime.ToFloat(fields[10].Trim());
            res.Cooldown = (ushort)GameTime.ToInt(fields[11].Trim());
            res.CastType = (global::App.Codecs.Hatch)GameTime.ToInt(fields[12].Trim());
            res.Element = (byte)GameTime.ToInt(fields[13].Trim());
            // Column 14 is not read.
            res.SortType = (Sort)GameTime.ToInt(fields[15].Trim());
            res.Flag = GameTime.ParseField(fields[16].Trim());
            res.AreaType = (global::App.Codecs.Band)GameTime.ToInt(fields[17].Trim());
            res.MaxTargets = (byte)GameTime.ToInt(fields[18].Trim());
            res.HitCount = (byte)GameTime.ToInt(fields[19].Trim());
            res.BuffId = (ushort)GameTime.ToInt(fields[20].Trim());
            // The cost is parsed by Endpoint.ParseRaw rather than split here.
            res.Cost = Endpoint.ParseRaw(fields[21].Trim());
            res.Vocation = (Flags)GameTime.ToInt(fields[22].Trim());
            // Two attribute sets are filled in place from columns 23 and 24. The two description
            // texts that follow are kept untrimmed.
            AttributeParser.Parse(fields[23].Trim(),ref res.Attributes);
            AttributeParser.Parse(fields[24].Trim(), ref res.SubAttributes);
            res.Description = fields[25];
            res.UpgradeDescription = fields[26];
            dic.Add(id, res);
        }


        /// <summary>
        /// State rows are loaded with rejectZeroId false, so id 0 is a valid buff. Text columns 6
        /// to 10 are stored untrimmed.
        /// </summary>
        void loadStateTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, BuffData> dic = rows as Dictionary<ushort, BuffData>;
            BuffData res = new BuffData();
            res.Id = id;
            res.Name = fields[1].Trim();
            res.Icon = fields[2].Trim();
            res.Effect = fields[3].Trim();

            // The attach part is a plain integer cast to the BuffData enum.
            res.AttachPart = (BuffData.BuffAttachPart)GameTime.ToInt(fields[4].Trim());
            res.Stacking = GameTime.ParseField(fields[5].Trim());

            res.Description = fields[6];
            res.StartText = fields[7];
            res.EndText = fields[8];
            res.Sound = fields[9];
            res.Tip = fields[10];

            dic.Add(id, res);
        }


        // 地图
        void loadSceneTable(string[] fields, ushort id, object rows)
        {
            // Columns 9, 13 and 18 to 24 are not read, and ViewDistance comes from column 25, so a
            // scene row needs at least 26 columns. This table must be loaded before the NPC table,
            // which adds NPCs to a scene's Npcs list.
            Dictionary<ushort, SceneConfig> dic = rows as Dictionary<ushort, SceneConfig>;
            SceneConfig res = new SceneConfig();
            res.Name = fields[1].Trim();
            res.ResourceName = fields[2].Trim();
            res.Layers = GameTime.ParseInts(fields[3].Trim());
            res.OffsetX = GameTime.ToFloat(fields[4].Trim());
            res.OffsetY = GameTime.ToFloat(fields[5].Trim());
            res.OffsetZ = GameTime.ToFloat(fields[6].Trim());
            res.Music = fields[7].Trim();
            res.MiniMap = fields[8].Trim();
            res.Background = fields[10].Trim();
            res.Ambient = fields[11].Trim();
            res.SceneType = (global::App.Codecs.Nudge)GameTime.ToInt(fields[12].Trim());
            res.ReviveSceneId = (ushort)GameTime.ToInt(fields[14].Trim());
            res.MinLevel = (byte)GameTime.ToInt(fields[15].Trim());
            res.MaxPlayers = (byte)GameTime.ToInt(fields[16].Trim());
            res.ParentSceneId = (ushort)GameTime.ToInt(fields[17].Trim());
            res.ViewDistance = GameTime.ToFloat(fields[25].Trim());
            dic.Add(id, res);
        }


        // 活动帮助
        void loadActivityHelpTable(string[] fields, ushort id, object rows)
        {
            // This table is loaded with rejectZeroId false, so id 0 is accepted.
            Dictionary<ushort, ActivityConfig> dic = rows as Dictionary<ushort, ActivityConfig>;
            ActivityConfig res = new ActivityConfig();
            res.Id = id;
            res.Name = fields[1].Trim();
            res.OpenDays = GameTime.ParseField(fields[2].Trim());
            res.TimeText = fields[3];
            res.Description = fields[4];
            res.MinLevel = (byte)GameTime.ToInt(fields[5]);
            res.MaxCount = (byte)GameTime.ToInt(fields[6]);
            // A new Endpoint is created for the reward, with the group from column 7 and the
            // packed value from column 8.
            res.Reward = new Endpoint();
            res.Reward.Group = (Priority2)GameTime.ToInt(fields[7]);
            res.Reward.Packed = (uint)GameTime.ToInt(fields[8]);
            res.Icon = fields[9].Trim();
            res.Location = fields[10].Trim();
            // Condition stays unset when column 11 is blank; otherwise it is created from the text
            // as written.
            string strCondition = fields[11].Trim();
            if (!string.IsNullOrEmpty(strCondition))
            {
                res.Condition = ConditionFactory.Create(strCondition);
            }
            
            dic.Add(id, res);
        }


        // 对话
        void loadDialogueTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, DialogueData> dic = rows as Dictionary<ushort, DialogueData>;
            DialogueData res = new DialogueData();
            // Column 1 holds ';'-separated lines, each either "text" or "speaker:portrait:text".
            string strs = fields[1].Trim();
            if (!string.IsNullOrEmpty(strs))
            {
                string[] dialogues = strs.Split(new char[] { ';' });
                for ( int i = 0, n = dialogues.Length; i < n; ++i)
                {
                    string[] temp = dialogues[i].Split(new char[] { ':' });
                    int tempLen = temp.Length;
                    // One part gives a line with an empty speaker and portrait 0; three parts fill
                    // all three values. Any other count, such as text that itself contains ':', is
                    // logged and that line is skipped. This keeps Speakers, Portraits and Lines
                    // the same length.
                    if (tempLen == 1)
                    {
                        res.Speakers.Add(string.Empty);
                        res.Portraits.Add((ushort)0);
                        res.Lines.Add(temp[0].Replace(StringTable.GetString32(), StringTable.GetString33()));
                    }
                    else if (tempLen == 3)
                    {
                        res.Speakers.Add(temp[0]);
                        res.Portraits.Add((ushort)GameTime.ToInt(temp[1]));
                        res.Lines.Add(temp[2].Replace(StringTable.GetString32(), StringTable.GetString33()));
                    }
                    else 
                    {
                        Log.LogInfo(Rate.Config, string.Format(StringTable.GetString1477(), id, strs));    
                    }
                }
            }
            // A row whose column 1 is empty is still added, with no lines.
            dic.Add(id, res);
        }

        
        void loadItemGroupTable(string[] fields, ushort id, object rows)
        {
            Dictionary<ushort, ItemGroupData> dic = rows as Dictionary<ushort, ItemGroupData>;
            ItemGroupData res = new ItemGroupData();
            // The kind is a plain integer cast to the ItemGroupKind enum. The drop count follows
            // in column 2.
            res.Kind = (ItemGroupData.ItemGroupKind)GameTime.ToInt(fields[1].Trim());
            res.DropCount = (ushort)GameTime.ToInt(fields[2].Trim());
            string strItem = fields[3].Trim();
            if (!string.IsNullOrEmpty(strItem))
            {
                // Entries are ';'-separated "item:count:mission:weight", and each needs all four
                // parts, for example "201:1:0:50". The entries are kept in file order.
                string[] items = strItem.Split(new char[] { ';' });
                for (int i = 0, n = items.Length; i < n; ++i)
                {
                    string[] item = items[i].Split(new char[] { ':' });
                    
                    ItemGroupData.ItemGroupEntry d = new ItemGroupData.ItemGroupEntry();
                    d.itemID = (ushort)GameTime.ToInt(item[0].Trim());
                    d.count = (ushort)GameTime.ToInt(item[1].Trim());
                    d.missionID = (ushort)GameTime.ToInt(item[2].Trim());
                    d.weight = (ushort)GameTime.ToInt(item[3].Trim());
                    res.Entries.Add(d);
                }
            }
            dic.Add(id, res);
        }

        // 添加表格的接口
        delegate void RowLoadHandler(string[] fields, ushort id, object rows);
    }
}
