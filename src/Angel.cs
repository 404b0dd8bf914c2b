/*
 * Makes a Mover that trails an owning Role: on Awake it moves to layer 13 with collider and shadow
 * off, and updateAngelInfo copies the owner's model ID and current speed.
 */
using UnityEngine;

public class Angel : Mover
{
    public Role m_owner;
    public ushort m_curModelID;
    protected override void Awake()
    {
        base.Awake();
        this.gameObject.layer = 13;
        this.m_enableCollider = false;
        this.m_enableShadow = false;
    }
    public void updateAngelInfo(Role owner)
    {
        this.m_owner = owner;
        this.m_curModelID = this.m_owner.m_roleInfo.amf.b();
        this.BaseMoveSpeed = 3f;
        this.CurMoveSpeed = this.m_owner.CurMoveSpeed;
    }
}
