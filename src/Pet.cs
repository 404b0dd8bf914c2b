/*
 * A Mover bound to an owning Role, with its model ID and speeds set from that owner.
 */
using UnityEngine;

public class Pet : Mover
{
    public Role m_owner;
    public ushort m_curModelID;

    public Pet()
    {
    }
    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        base.gameObject.layer = 13;
        m_enableCollider = false;
    }

    public void updatePetInfo(Role role)
    {
        m_owner = role;
        m_curModelID = m_owner.m_roleInfo.amf.b();
        BaseMoveSpeed = 3f;
        // The speed is copied once, so later changes to the owner's speed need another call.
        CurMoveSpeed = m_owner.CurMoveSpeed;
    }
}
