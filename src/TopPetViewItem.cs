/*
 * One ranking slot that shows a model and reports clicks with its entry. setModelID swaps the
 * model, loaded through CompanionSpawner and parented under m_modelRoot or this object. OnClick
 * sends memberInfo to m_target.
 */
using System;
using UnityEngine;
using App.Codecs;
using App.PetPlacement;

// 排行界面的一个名次位：名次、名字与模型
[AddComponentMenu("Scripts/GUI/Widget/TopPetViewItem")]
public class TopPetViewItem : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelRank;
	public Transform m_modelRoot;

	public TopEntry memberInfo;
	// 点击时向 m_target 发送 m_clickFun(memberInfo)
	public GameObject m_target;
	public string m_clickFun = string.Empty;

	int m_modelID;
	GameObject m_model;

	// 模型 0 为空位
	public void setModelID(int modelID)
	{
		// Skips the work when the same model is already shown or the slot stays empty. A failed
		// earlier load with the same id is retried.
		if (modelID == m_modelID && (m_model != null || modelID == 0)) return;
		m_modelID = modelID;
		if (m_model != null)
		{
			UnityEngine.Object.Destroy(m_model);
			m_model = null;
		}
		if (modelID == 0) return;
		m_model = Game.Singleton<CompanionSpawner>.Instance.LoadModelPrefab((ushort)modelID);
		if (m_model != null)
		{
			m_model.transform.parent = (m_modelRoot != null) ? m_modelRoot : transform;
			m_model.transform.localPosition = Vector3.zero;
			m_model.transform.localRotation = Quaternion.identity;
		}
	}

	void OnClick()
	{
		// Unlike the team slot, there is no empty-entry check here: memberInfo is sent whatever it
		// holds.
		if (m_target != null && !m_target.Equals(null) && !string.IsNullOrEmpty(m_clickFun))
		{
			m_target.SendMessage(m_clickFun, memberInfo, SendMessageOptions.DontRequireReceiver);
		}
	}
}
