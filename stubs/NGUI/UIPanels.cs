// Stand-in for NGUI's UIPanel, UIDraggablePanel, UIRoot and UICamera (NGUI 2.x UI toolkit,
// customised fork). Panels keep their clip range and drag amount; UICamera keeps the static touch
// state the game reads, which the host sets before it delivers OnPress/OnClick/OnDrag by SendMessage.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;

	public Transform cachedTransform { get { return transform; } }
}

public class UIDraggablePanel : MonoBehaviour
{
	Vector2 mDragAmount;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public void SetDragAmount(float x, float y, bool updateScrollbars) { mDragAmount = new Vector2(x, y); }

	// Project extension: NGUI defers this to the next frame; nothing moves here, so it applies now.
	public void SetDragAmountLate(float x, float y, bool updateScrollbars) { SetDragAmount(x, y, updateScrollbars); }

	public void ResetPosition() { SetDragAmount(0f, 0f, false); }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// Screen pixels per virtual UI pixel, as NGUI computes it.
	public float pixelSizeAdjustment
	{
		get
		{
			float height = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize) return manualHeight / height;
			if (height < minimumHeight) return minimumHeight / height;
			if (height > maximumHeight) return maximumHeight / height;
			return 1f;
		}
	}
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
	}

	// The touch being handled: its id (mouse buttons are -1, -2, -3) and its state.
	public static int se = -1;
	public static MouseOrTouch sf = new MouseOrTouch();
	public static Camera mainCamera;

	// Project extension: forgets every touch in progress.
	public static void clearInputs(bool all)
	{
		se = -1;
		sf = new MouseOrTouch();
	}

	void Awake() { if (mainCamera == null) mainCamera = GetComponent<Camera>(); }
}
