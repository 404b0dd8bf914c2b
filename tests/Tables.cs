// Table rows as the program makes them: TableLoader.loadTable (whose file names are hidden strings) splits each line at commas,
// takes the first field as the id and hands the fields to the table's own row loader, which is what these helpers call.
using System.Reflection;
using App.Net;
using App.PetPlacement;
using Game;

public static class Tables
{
    public static T Load<T>(string rowLoader, string line)
    {
        TableLoader tables = Singleton<TableLoader>.instance;
        string[] fields = line.Split(',');
        ushort id = (ushort)GameTime.ToInt(fields[0]);
        tables.GetTable<T>().Remove(id);   // a table file is loaded into an emptied table
        typeof(TableLoader).GetMethod(rowLoader, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tables, new object[] { fields, id, tables.GetTable<T>() });
        return tables.GetRow<T>(id);
    }

    /// <summary>An item table row: type, quality (Width), career (Flags), use state (Layer), part, effects ("code:flags:amount:extra;..."),
    /// usage (1 out of battle, 2 in battle, 3 both) and price.</summary>
    public static ItemTemplate Item(ushort id, Stage type, string effects = "", byte part = 0, byte subType = 0, byte career = 0, Layer layer = Layer.Locked, byte usage = 1, uint price = 0)
    {
        return Load<ItemTemplate>("loadItemTable", $"{id},item{id},{id},{(byte)type},{subType},{(byte)layer},{career},0,0,0,0,0,{usage},99,,{price},0,{part},{effects},0,0,,");
    }

    /// <summary>A skill table row: level, series (column 20), cast type (Hatch), target side (Sort), area (Band), targets,
    /// cost ("money type:amount"), vocation (Flags), passive effects ("code:flags:amount:extra") and the role's
    /// level it needs (column 4).</summary>
    public static SkillConfig Skill(ushort id, byte level, ushort series, byte cast = 1, byte side = 2, byte area = 0,
        string cost = "", byte vocation = 1, string passive = "", byte requiredLevel = 0)
    {
        return Load<SkillConfig>("loadSkillTable", $"{id},skill{id},{level},5,{requiredLevel},skill{id},,0,,,0,0,{cast},0,,{side},0,{area},1,0,{series},{cost},{vocation},,{passive},,");
    }

    /// <summary>A scene table row (its file name, StringTable 1425, is hidden): name and resource "Scene{id}", side 100 (the
    /// minimap's scale) and the minimap's sprite.</summary>
    public static SceneConfig Scene(ushort id, string minimap = "")
    {
        return Load<SceneConfig>("loadSceneTable", $"{id},Scene{id},Scene{id},,0,100,0,,{minimap},,,,0,,0,0,0,0,,,,,,,,0");
    }

    /// <summary>A state table row: icon and effect.</summary>
    public static BuffData Buff(ushort id, string icon, string effect = "")
    {
        return Load<BuffData>("loadStateTable", $"{id},buff{id},{icon},{effect},0,1,,,,,");
    }

    /// <summary>A card table row: part, quality (Width), stage (Weight) and the inlay holes' gem types ("2:0:0").</summary>
    public static ItemTemplate Card(ushort id, byte part, byte subType = 0, byte stage = 1, string holes = "")
    {
        return Load<ItemTemplate>("loadCardTable", $"{id},card{id},{id},{part},{subType},0,0,{stage},0,1,0,0,0,{holes},,0,0,");
    }
}
