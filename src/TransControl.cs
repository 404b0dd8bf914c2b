using System;

// 传送表的一行：传送目标
public class TransControl
{
	public ushort target_id;
}
