// Stand-in for NGUI's button scripts UIButtonMessage, UIImageButton, UIButtonScale, UIButtonSound and UIForwardEvents
// (NGUI 2.x UI toolkit, with this project's functionParam and setButtonDisable). Nothing animates.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;
	// Project extension: the argument sent with the message (the button's own object when unset).
	public object functionParam;
	bool mDisabled;

	// Project extension: a disabled button sends nothing.
	public void setButtonDisable(bool disable) { mDisabled = disable; }

	void OnHover(bool isOver) { if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send(); }
	void OnPress(bool isPressed) { if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send(); }
	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send()
	{
		if (mDisabled || string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		object arg = functionParam ?? gameObject;
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
		else target.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnEnable() { SetSprite(normalSprite); }
	void OnHover(bool isOver) { if (enabled) SetSprite(isOver ? hoverSprite : normalSprite); }
	void OnPress(bool pressed) { if (enabled) SetSprite(pressed ? pressedSprite : normalSprite); }
	void SetSprite(string name) { if (target != null && !string.IsNullOrEmpty(name)) target.spriteName = name; }
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
}

public class UIButtonSound : MonoBehaviour
{
	public float volume = 1f;
}

// Passes the press and drag its object gets on to target.
public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onPress;
	public bool onDrag;

	void OnPress(bool isPressed) { if (onPress && target != null) target.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver); }
	void OnDrag(Vector2 delta) { if (onDrag && target != null) target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver); }
}
