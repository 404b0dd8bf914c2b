// BagManager 按物品词缀的 Id 取 ItemEffect：它就是词缀表的行（loadPrefixTable 读入的 AffixConfig，每个星级一档属性）
global using ItemEffect = App.Net.AffixConfig;
