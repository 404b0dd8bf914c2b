// BagManager.GetComposedCount 按收集任务（MissionConfig）的物品组号取 ItemComposition：它就是物品组表的行（loadItemGroupTable
// 读入的 ItemGroupData），Materials 是其中的 Entries（物品、数量、任务、权重）
global using ItemComposition = App.Net.ItemGroupData;
