// Stand-in for NGUI's value controls UICheckbox, UIInput, UIPopupList and UISlider (NGUI 2.x UI
// toolkit, customised fork): each keeps its value and tells its eventReceiver through SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked;
	bool mStarted;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value, true); }
	}

	// Project extension: sets the state, telling the receiver only when notify is set.
	public void setChecked(bool state, bool notify) { Set(state, notify); }

	// As NGUI 2.x: the starting state is applied (and reported) at Start.
	void Start()
	{
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked, true);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state, bool notify)
	{
		if (!mStarted)
		{
			mChecked = startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state) return;
		// Checking one box of a radio group unchecks the others.
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false, notify);
		}
		mChecked = state;
		// The check sprite's alpha is set at once here, whereas NGUI fades it with a short tween
		// unless it is told to switch instantly.
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (notify && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	// Returns the character to add (0 to refuse it) given the text so far.
	public delegate char InputValidator(string currentText, char nextChar);

	public UILabel label;
	public int maxChars;
	public string defaultText = "";
	public InputType type;
	public bool isPassword;
	public InputValidator validator;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = mText.Length == 0 ? defaultText : (isPassword ? new string('*', mText.Length) : mText);
		}
	}

	// Typed characters as UICamera delivers them: backspace deletes, Enter submits.
	void OnInput(string input)
	{
		string t = mText;
		foreach (char c in input)
		{
			if (c == '\b') { if (t.Length > 0) t = t.Substring(0, t.Length - 1); }
			else if (c == '\r' || c == '\n') { text = t; Submit(); return; }
			else if (c >= ' ')
			{
				char ch = validator != null ? validator(t, c) : c;
				if (ch != 0 && (maxChars <= 0 || t.Length < maxChars)) t += ch;
			}
		}
		text = t;
	}

	void Submit()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (eventReceiver == null) eventReceiver = gameObject;
		eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[SerializeField] string mSelectedItem;

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps;
	public Vector2 fullSize = Vector2.zero;
	[SerializeField] float rawValue = 1f;

	public Transform cachedTransform { get { return transform; } }

	public float sliderValue
	{
		get { return numberOfSteps > 1 ? Mathf.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : rawValue; }
		set
		{
			float before = sliderValue;
			// Changing the value leaves foreground and fullSize untouched, whereas NGUI resizes
			// the foreground to show the new value.
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (before == after) return;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
		}
	}
}
