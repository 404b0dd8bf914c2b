/// <summary>
/// Creates a kinematic trigger sphere and forwards its trigger enter, exit and stay events to an
/// owner transform by SendMessage, each delayed until the end of the frame. Awake adds the
/// rigidbody and collider, so setOwner has to run after Awake because it sets the collider radius.
/// If the owner is gone, the guard destroys itself, either in Update or when a delayed callback
/// finds it missing.
/// </summary>
public class Guard : UnityEngine.MonoBehaviour
{
    private UnityEngine.Transform mTrans;

    public UnityEngine.Transform m_cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    public UnityEngine.Transform m_owner;

    private UnityEngine.Rigidbody m_rigidBody;
    private UnityEngine.SphereCollider m_collider;

    public void setOwner(UnityEngine.Transform owner, float radius)
    {
        m_owner = owner;
        if (m_owner != null)
        {
            gameObject.layer = m_owner.gameObject.layer;
            // Parents the guard to the owner's parent, not to the owner, and copies the owner's
            // local position once, so the guard does not follow the owner's later movement.
            m_cachedTransform.parent = owner.parent;
            m_cachedTransform.localPosition = m_owner.localPosition;
            m_cachedTransform.localRotation = UnityEngine.Quaternion.identity;
            m_cachedTransform.localScale = UnityEngine.Vector3.one;
            m_collider.radius = radius;
        }
    }

    void Awake()
    {
        // A kinematic rigidbody with gravity off lets trigger events fire without physics moving
        // the guard.
        m_rigidBody = gameObject.AddComponent<UnityEngine.Rigidbody>();
        m_rigidBody.useGravity = false;
        m_rigidBody.isKinematic = true;
        m_collider = gameObject.AddComponent<UnityEngine.SphereCollider>();
        m_collider.isTrigger = true;
    }

    void Update()
    {
        if (m_owner == null || m_owner.Equals(null))
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
    }

    void OnTriggerEnter(UnityEngine.Collider other)
    {
        // A coroutine is started for every callback, and stay fires each physics step, so one
        // coroutine is queued per overlapping collider per step.
        StartCoroutine(triggerEnterDelay(other));
    }

    System.Collections.IEnumerator triggerEnterDelay(UnityEngine.Collider trigger)
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        // The owner is checked again after the wait because it may have been destroyed during the
        // frame; DontRequireReceiver keeps an owner with no matching handler from raising an
        // error.
        if (m_owner != null && !m_owner.Equals(null))
            m_owner.SendMessage(StringResources.StringTable.GetTriggerEnterMessage(), trigger, UnityEngine.SendMessageOptions.DontRequireReceiver);
        else
            UnityEngine.Object.Destroy(gameObject);
    }

    void OnTriggerExit(UnityEngine.Collider other)
    {
        StartCoroutine(triggerExitDelay(other));
    }

    System.Collections.IEnumerator triggerExitDelay(UnityEngine.Collider trigger)
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        if (m_owner != null && !m_owner.Equals(null))
            m_owner.SendMessage(StringResources.StringTable.GetTriggerExitMessage(), trigger, UnityEngine.SendMessageOptions.DontRequireReceiver);
        else
            UnityEngine.Object.Destroy(gameObject);
    }

    void OnTriggerStay(UnityEngine.Collider other)
    {
        StartCoroutine(triggerStayDelay(other));
    }

    System.Collections.IEnumerator triggerStayDelay(UnityEngine.Collider trigger)
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        if (m_owner != null && !m_owner.Equals(null))
            m_owner.SendMessage(StringResources.StringTable.GetTriggerStayMessage(), trigger, UnityEngine.SendMessageOptions.DontRequireReceiver);
        else
            UnityEngine.Object.Destroy(gameObject);
    }
}
