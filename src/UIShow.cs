/*
 * Shows a floating tip panel, with an optional grid of menu buttons and a second text panel,
 * placed next to a target widget. reset reads the static Options. It lays out the main panel with
 * the Options menus, then lays out the second panel with no menus, attached to the main panel's
 * image. resetSubShow sizes each panel from its label and builds or reuses MenuEntry buttons three
 * per row. It then places the panel beside its target within 0..GameTime.axd horizontally and
 * minY..GameTime.axe vertically. Update hides the window five frames after GameTime.awt turns
 * true.
 */
using System;
using System.Collections.Generic;
using App.Display;
using App.Levels;
using App.Net;
using StringResources;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UIShow")]
public class UIShow : IBaseUI<UIShow>
{
    public Transform m_mainTrans;
    public UISlicedSprite m_mainImg;
    public UILabel m_mainLabel;
    public Transform m_secondTrans;
    public UISlicedSprite m_secondImg;
    public UILabel m_secondLabel;
    public Transform m_secondFlag;
    public bool m_sameHeight = true;
    /// <summary>
    /// -1 means no hide is pending. A positive value counts frames down to a hide in Update.
    /// </summary>
    private int m_delayFrameHide = -1;
    /// <summary>
    /// Pool of main-panel buttons. It grows when needed and never shrinks; extra entries are only
    /// deactivated.
    /// </summary>
    public List<MenuEntry> m_listMenu = new List<MenuEntry>();
    /// <summary>
    /// One static option set is shared by every use of the window, so settings persist until reset
    /// clears them.
    /// </summary>
    public static ShowOptions Options = new ShowOptions();

    // 有的调用者在窗口实例上设置选项：与 Options 是同一份
    public static new UIShow Instance { get { return UIShow.created(); } }
    public static new UIShow instance { get { return UIShow.created(); } }

    static UIShow created()
    {
        // Equals(null) also catches a destroyed Unity object whose reference is still set. In
        // either case the UI is created through UIManager before the singleton is read again.
        if (MonoSingleton<UIShow>.instance == null || MonoSingleton<UIShow>.instance.Equals(null))
        {
            MonoSingleton<UIManager>.instance.createUI(typeof(UIShow).ToString());
        }
        return MonoSingleton<UIShow>.instance;
    }

    public string strContent { get { return UIShow.Options.strContent; } set { UIShow.Options.strContent = value; } }
    public string strContent2 { get { return UIShow.Options.strContent2; } set { UIShow.Options.strContent2 = value; } }
    public object attachTarget { get { return UIShow.Options.attachTarget; } set { UIShow.Options.attachTarget = value; } }
    public UIWidget.WidgetPivot contentPivot2 { get { return UIShow.Options.contentPivot2; } set { UIShow.Options.contentPivot2 = value; } }

    public void addOption(string menuName, GameObject callbackObj, string callbackFun, object callbackParam, bool enable)
    {
        UIShow.Options.addOption(menuName, callbackObj, callbackFun, callbackParam, enable);
    }

    // 清空选项（调用者在设置前调用）
    public void reset()
    {
        UIShow.Options.reset();
    }

    public Transform get_m_cachedTransform()
    {
        return this.m_cachedTransform;
    }

    public override void reset(params object[] args)
    {
        // Cancels any delayed hide left over from an earlier showing.
        this.m_delayFrameHide = -1;
        this.resetSubShow(this.m_mainTrans, this.m_mainImg, this.m_mainLabel, UIShow.Options.strContent, UIShow.Options.attachTarget, UIShow.Options.listMenuName, UIShow.Options.listCallbackObj, UIShow.Options.listCallbackFun, UIShow.Options.listCallbackParam, UIShow.Options.listEnable, this.m_listMenu, UIShow.Options.contentPivot, 0f, UIShow.Options.contentWidth);
        // The second panel has no menus and uses the main image as its target, so it is laid out
        // only after the main panel has been sized and moved.
        this.resetSubShow(this.m_secondTrans, this.m_secondImg, this.m_secondLabel, UIShow.Options.strContent2, this.m_mainImg, null, null, null, null, null, null, UIShow.Options.contentPivot2, 0f, UIShow.Options.contentWidth2);
        Vector3 scale = this.m_secondImg.cachedTransform.localScale;
        // Puts the flag at the second image's corner, one unit in from half its scale. A 200 × 80
        // image gives (99, 39).
        this.m_secondFlag.localPosition = new Vector3((scale.x * 0.5f) - 1f, (scale.y * 0.5f) - 1f, 0f);
    }

    public void resetSubShow(Transform root, UISprite background, UILabel label, string content, object attachTarget, List<string> menuNames, List<GameObject> callbackObjs, List<string> callbackFuns, List<object> callbackParams, List<bool> enables, List<MenuEntry> menuEntries, UIWidget.WidgetPivot pivot, float minY, int lineWidth)
    {
        // An empty content string hides the whole panel and skips all layout, menus included.
        if (content.Length <= 0)
        {
            root.gameObject.SetActive(false);
        }
        else
        {
            root.gameObject.SetActive(true);
            label.text = content;
            label.lineWidth = lineWidth;
            UISprite targetSprite = null;
            UILabel targetLabel = null;
            if (attachTarget != null)
            {
                Type type = attachTarget.GetType();
                // The target type is matched exactly, so only these four sprite types count as
                // sprites. Any other type leaves both targets null, and the panel is then placed
                // by the no-target branch.
                if ((type.Equals(typeof(UISprite)) || type.Equals(typeof(UISlicedSprite))) || (type.Equals(typeof(UIFilledSprite)) || type.Equals(typeof(UITiledSprite))))
                {
                    targetSprite = (UISprite) attachTarget;
                }
                else if (type.Equals(typeof(UILabel)))
                {
                    targetLabel = (UILabel) attachTarget;
                }
            }
            int menuCount = (menuNames != null) ? menuNames.Count : 0;
            // Label size in panel units: relativeSize scaled on both axes by the label's x scale.
            Vector2 textSize = label.relativeSize * label.cachedTransform.localScale.x;
            float width = textSize.x + 15f;
            // Menus fill rows of three, and rowCount rounds up. For example, 7 menus give 3 rows.
            int rowCount = menuCount / 3;
            if ((menuCount % 3) != 0)
            {
                rowCount++;
            }
            float rowGap = 0f;
            float menuHeight = 0f;
            if (rowCount > 0)
            {
                rowGap = 4f * (rowCount - 1);
                // Each row is 36 high, with 4 between rows and 10 of padding. Three rows give 36×3
                // + 8 + 10 = 126.
                menuHeight = ((36f * rowCount) + rowGap) + 10f;
            }
            float height = textSize.y + menuHeight;
            label.cachedTransform.localPosition = new Vector3((textSize.x * -0.5f), height * 0.5f, 0f);
            // Three buttons share the text width. A 210-wide label gives 66-wide buttons spaced 72
            // apart.
            float buttonWidth = (textSize.x / 3f) - 4f;
            // The first row's y is set so that, after the 40-per-row step, the last row's centre
            // always ends 14 above -height/2, whatever the row count.
            Vector3 firstPos = new Vector3(textSize.x * -0.5f, (height * -0.5f) + ((36f * rowCount) - 18f) + rowGap - 4f, 0f);
            // New buttons are instantiated from the prefab only for the shortfall. menuEntries
            // must be non-null whenever there are more menus than entries.
            int missing = menuCount - ((menuEntries != null) ? menuEntries.Count : 0);
            if (missing > 0)
            {
                UnityEngine.Object prefab = Resources.Load(StringTable.fk());
                for (int j = 0; j < missing; j++)
                {
                    MenuEntry entry = new MenuEntry();
                    entry.Root = UnityEngine.Object.Instantiate(prefab) as GameObject;
                    entry.Anchor = entry.Root.transform;
                    entry.Anchor.parent = root;
                    entry.Anchor.localPosition = Vector3.zero;
                    entry.Anchor.localScale = Vector3.one;
                    entry.Background = entry.Root.GetComponentInChildren<UISlicedSprite>();
                    entry.Label = entry.Root.GetComponentInChildren<UILabel>();
                    entry.ButtonMessage = entry.Root.GetComponentInChildren<UIButtonMessage>();
                    // Button parts are drawn one and two depth steps above the panel background.
                    entry.Background.depth = background.depth + 1;
                    entry.Label.depth = background.depth + 2;
                    entry.Background.cachedTransform.localScale = new Vector3(buttonWidth, 36f, 1f);
                    menuEntries.Add(entry);
                }
            }
            int entryCount = (menuEntries != null) ? menuEntries.Count : 0;
            for (int i = 0; i < entryCount; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                // Entries past the menu count are hidden rather than destroyed, so they can be
                // reused.
                if (i < menuCount)
                {
                    menuEntry.Root.SetActive(true);
                    menuEntry.Label.text = menuNames[i];
                    // Longer names get a smaller label: 4 or more characters use 18, 3 use 22, and
                    // shorter names use 24.
                    if (menuNames[i].Length >= 4)
                    {
                        menuEntry.Label.cachedTransform.localScale = new Vector3(18f, 18f, 1f);
                    }
                    else if (menuNames[i].Length >= 3)
                    {
                        menuEntry.Label.cachedTransform.localScale = new Vector3(22f, 22f, 1f);
                    }
                    else
                    {
                        menuEntry.Label.cachedTransform.localScale = new Vector3(24f, 24f, 1f);
                    }
                    // The callback lists are read at the same index as the names, so all five
                    // Options lists must stay the same length, as addOption keeps them.
                    menuEntry.ButtonMessage.target = callbackObjs[i];
                    menuEntry.ButtonMessage.functionName = callbackFuns[i];
                    menuEntry.ButtonMessage.functionParam = callbackParams[i];
                    menuEntry.ButtonMessage.setButtonDisable(!enables[i]);
                    int row = i / 3;
                    int column = i % 3;
                    // Button i sits at column i % 3 and row i / 3, with rows 40 apart (36 height
                    // plus a 4 gap). Index 4 is row 1, column 1.
                    menuEntry.Anchor.localPosition = new Vector3(firstPos.x + ((buttonWidth + 6f) * column), firstPos.y - (40f * row), 0f);
                    menuEntry.Background.cachedTransform.localScale = new Vector3(buttonWidth, 36f, 1f);
                    ColorUtil.a(menuEntry.Root);
                }
                else
                {
                    menuEntry.Root.SetActive(false);
                }
            }
            // The background is scaled to text width + 15 by total height + 15. This size drives
            // all placement below.
            Vector3 panelSize = new Vector3(width, height + 15f, 1f);
            background.cachedTransform.localScale = panelSize;
            Vector2 targetSize = Vector2.zero;
            Vector2 targetPos = Vector2.zero;
            if (targetSprite != null)
            {
                // For a sprite target, the y from GameTime.A is re-expressed as GameTime.axe minus
                // that value. Both axes are then shifted by the size scaled by pivotOffset, with x
                // added and y subtracted.
                targetSize = (Vector2) GameTime.A(targetSprite.cachedTransform, this.m_cachedTransform.parent, true, false);
                targetPos = GameTime.A(targetSprite.cachedTransform.position, UICamera.mainCamera);
                targetPos.y = GameTime.axe - targetPos.y;
                Vector2 spriteOffset = Vector2.Scale(targetSize, targetSprite.pivotOffset);
                targetPos.x += spriteOffset.x;
                targetPos.y -= spriteOffset.y;
            }
            else if (targetLabel != null)
            {
                // A label target contributes its width only. Its y comes from GameTime.A(true).
                targetSize.x = targetLabel.relativeSize.x * targetLabel.cachedTransform.localScale.x;
                targetPos = GameTime.A(targetLabel.cachedTransform.position, UICamera.mainCamera);
                targetPos.y = GameTime.A(true).y;
                Vector2 labelOffset = Vector2.Scale(targetSize, targetLabel.pivotOffset);
                targetPos.x += labelOffset.x;
            }
            else
            {
                // With no target the size is zero and the position is GameTime.A(true).
                targetSize = Vector2.zero;
                targetPos = GameTime.A(true);
            }
            Vector2 panelPos = Vector2.zero;
            if ((((pivot == UIWidget.WidgetPivot.Top) || (pivot == UIWidget.WidgetPivot.Center)) || (pivot == UIWidget.WidgetPivot.Bottom)))
            {
                // Centre pivots centre the panel on the target. A 100-wide target at x 300 with a
                // 220-wide panel gives x = 300 + (100 − 220)/2 = 240.
                panelPos.x = targetPos.x + ((targetSize.x - panelSize.x) * 0.5f);
            }
            else if ((((pivot == UIWidget.WidgetPivot.TopRight) || (pivot == UIWidget.WidgetPivot.Right)) || (pivot == UIWidget.WidgetPivot.BottomRight)))
            {
                // Right pivots place the panel after the target, and flip it before the target
                // when it would pass GameTime.axd.
                if ((targetPos.x + targetSize.x) + panelSize.x > GameTime.axd)
                {
                    panelPos.x = targetPos.x - panelSize.x;
                }
                else
                {
                    panelPos.x = targetPos.x + targetSize.x;
                }
            }
            else if ((targetPos.x - panelSize.x) < 0f)
            {
                // The remaining, left-side pivots place the panel before the target, and flip it
                // after the target when it would go below 0.
                panelPos.x = targetPos.x + targetSize.x;
            }
            else
            {
                panelPos.x = targetPos.x - panelSize.x;
            }
            if (panelPos.x < 0f)
            {
                panelPos.x = 0f;
            }
            else if ((panelPos.x + panelSize.x) > GameTime.axd)
            {
                panelPos.x = GameTime.axd - panelSize.x;
            }
            // Top pivots set y to targetY minus the panel height, or to targetY plus the target
            // height if that is negative. Bottom pivots do the reverse, checked against
            // GameTime.axe. All other pivots use targetY.
            if((((pivot == UIWidget.WidgetPivot.Top) || (pivot == UIWidget.WidgetPivot.TopLeft)) || (pivot == UIWidget.WidgetPivot.TopRight)))
            {
                if ((targetPos.y - panelSize.y) < 0f)
                {
                    panelPos.y = targetPos.y + targetSize.y;
                }
                else
                {
                    panelPos.y = targetPos.y - panelSize.y;
                }
            }
            else if ((((pivot == UIWidget.WidgetPivot.Bottom) || (pivot == UIWidget.WidgetPivot.BottomLeft)) || (pivot == UIWidget.WidgetPivot.BottomRight)))
            {
                if (((targetPos.y + targetSize.y) + panelSize.y) > GameTime.axe)
                {
                    panelPos.y = targetPos.y - panelSize.y;
                }
                else
                {
                    panelPos.y = targetPos.y + targetSize.y;
                }
            }
            else
            {
                panelPos.y = targetPos.y;
            }
            // y is clamped to minY..GameTime.axe minus the panel height. Both calls from reset
            // pass 0 for minY.
            if (panelPos.y < minY)
            {
                panelPos.y = minY;
            }
            else if ((panelPos.y + panelSize.y) > GameTime.axe)
            {
                panelPos.y = GameTime.axe - panelSize.y;
            }
            // Converts the panel's corner to its centre and then to a local position around the
            // half-ranges, with y flipped. With axd 960 and axe 640, a centre at (480, 320) maps
            // to (0, 0).
            Vector2 uiPos = new Vector2(panelPos.x + (panelSize.x * 0.5f), panelPos.y + (panelSize.y * 0.5f));
            float localX = uiPos.x - (GameTime.axd * 0.5f);
            float localY = (GameTime.axe * 0.5f) - uiPos.y;
            root.localPosition = new Vector3(localX, localY, 0f);
        }
    }

    private void Update()
    {
        // Once 5 is set, the hide happens on the fifth Update after that.
        if (this.m_delayFrameHide > 0)
        {
            this.m_delayFrameHide--;
            if (this.m_delayFrameHide == 0)
            {
                this.hide(new object[0]);
            }
        }
        else if (GameTime.awt)
        {
            // GameTime.awt starts a countdown only when none is running. reset sets -1, so showing
            // again cancels a pending hide.
            this.m_delayFrameHide = 5;
        }
    }

    public class ShowOptions
    {
        public object attachTarget;
        public List<string> listMenuName = new List<string>();
        public List<GameObject> listCallbackObj = new List<GameObject>();
        public List<string> listCallbackFun = new List<string>();
        public List<object> listCallbackParam = new List<object>();
        public List<bool> listEnable = new List<bool>();
        public string strContent = string.Empty;
        public string strContent2 = string.Empty;
        public UIWidget.WidgetPivot contentPivot = UIWidget.WidgetPivot.Right;
        public UIWidget.WidgetPivot contentPivot2 = UIWidget.WidgetPivot.Right;
        /// <summary>
        /// Both label widths default to 205, and reset restores that value.
        /// </summary>
        public int contentWidth = 0xcd;
        public int contentWidth2 = 0xcd;

        public void addOption(string menuName, GameObject callbackObj, string callbackFun, object callbackParam, bool enable)
        {
            this.listMenuName.Add(menuName);
            this.listCallbackObj.Add(callbackObj);
            this.listCallbackFun.Add(callbackFun);
            // A null callbackParam is replaced by the menu name, so the callback still receives a
            // value.
            this.listCallbackParam.Add((callbackParam != null) ? callbackParam : menuName);
            this.listEnable.Add(enable);
        }

        /// <summary>
        /// Restores every field to its initial value, including the pivots and widths, not just the
        /// menu lists.
        /// </summary>
        public void reset()
        {
            this.attachTarget = null;
            this.listMenuName.Clear();
            this.listCallbackObj.Clear();
            this.listCallbackFun.Clear();
            this.listCallbackParam.Clear();
            this.listEnable.Clear();
            this.strContent = string.Empty;
            this.strContent2 = string.Empty;
            this.contentPivot = UIWidget.WidgetPivot.Right;
            this.contentPivot2 = UIWidget.WidgetPivot.Right;
            this.contentWidth = 0xcd;
            this.contentWidth2 = 0xcd;
        }
    }
}
