/*
 * Extends Mover with a player's data and appearance. isSameEquips compares the model's stage and
 * per-slot item ids with incoming data. modelsChanged recollects the animation component and
 * bounds after a model swap, then forces idle. updateRoleInfo stores the data and registers this
 * role's name text.
 */
using UnityEngine;
using App.Codecs;
using Game;

//--------------------------------------
// 场景中的角色（本地玩家与其他玩家）：角色数据、身上的装备模型、宠物与天使
//--------------------------------------
public class Role : Mover
{
	public const int EquipModelCount = 6;

	public RoleData m_roleInfo;
	public Pet m_pet;
	public Angel m_angel;

	// 合并后的角色模型；为空时只显示名字
	public GameObject m_baseModel;
	public Pad m_modelSex;
	public Weight m_modelStage;
	public ushort[] m_modelEquips = new ushort[EquipModelCount];
	public GameObject[] m_modelEffects = new GameObject[EquipModelCount];

	public float m_createTime;

	public bool isEmpty
	{
		get { return m_baseModel == null; }
	}

	protected override void Awake()
	{
		base.Awake();
		m_createTime = GameTime.time;
	}

	// 模型的外观（阶段与各部位物品）与角色数据一致
	public bool isSameEquips(RoleData data)
	{
		// A missing model or a different stage always counts as a mismatch.
		if (m_baseModel == null || m_modelStage != data.amf.ako)
		{
			return false;
		}
		// Only the first min(6, data.ame.Length) slots are compared; an empty slot counts as item
		// 0, so a model slot holding 0 matches a null entry.
		for (int i = 0, n = Mathf.Min(m_modelEquips.Length, data.ame.Length); i < n; ++i)
		{
			ushort itemId = data.ame[i] != null ? data.ame[i].aaa : (ushort)0;
			if (m_modelEquips[i] != itemId)
			{
				return false;
			}
		}
		return true;
	}

	// 模型换过之后：重新收集动作组件、计算包围盒、接着播当前动作
	public void modelsChanged()
	{
		m_listModelSelectedEffect.Clear();
		m_listAnimations.Clear();
		if (m_baseModel != null)
		{
			Animation mainAnimation = m_baseModel.GetComponent<Animation>();
			if (mainAnimation != null)
			{
				m_listAnimations.Add(mainAnimation);
			}
		}
		// The default 0.5 by 1.8 by 0.5 box, scaled by the object, applies when the model's
		// renderers give no usable extents.
		reCalculateBound(0.5f, 1.8f, 0.5f);
		// Idle is forced so the new model starts animating even if idle was already the current
		// clip.
		idle(-1f, true);
	}

	public void updateRoleInfo(RoleData data)
	{
		m_roleInfo = data;
		MonoSingleton<Text3DMng>.Instance.addMoverText3D(data.name, this, true);
	}
}
