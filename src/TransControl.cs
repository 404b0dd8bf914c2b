// 传送表的一行：Player 的跨场景寻路按 TransControl 取 NPC 传送功能指向的行（loadTransDestTable 读入的 TransportPoint），
// target_id 是它的目标场景
global using TransControl = App.Net.TransportPoint;
