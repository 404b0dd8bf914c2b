/*
 * Runs a ten-prize wheel. The start button sends an Ernie request and locks itself; when the
 * result protocol arrives, ernieStart plans a spin that stops on the server's prize index. Update
 * replays that plan each frame, ticking a sound and swinging the cat's hand as slot boundaries
 * pass. When deceleration ends it shows the result panel, then asks for fresh info after five
 * seconds, whose reply calls reset to hide the panel and re-enable the button.
 */
using UnityEngine;
using Game;
using App.Net;
using App.Codecs;
using App.PetPlacement;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIErnie")]
public class UIErnie : IBaseUI<UIErnie> 
{
	#region constant
	private const float TwoPi = 2 * Mathf.PI;
	private const float RadianToDegreeUnit = 57.29578f;
	private const float DegreeToRadianUnit = 0.01745329f;
	private const float SpeedUpTime = 3.0f;
	private const float SpeedDownTime = 3.0f;
	private const float MaxRotateSpeed = (1.5f * TwoPi); // rad per second
	/// <summary>
	/// Full turns added to every spin. The two ramps cover 9π rad together while the planned total
	/// always exceeds 10π, so the constant-speed phase stays positive.
	/// </summary>
	private const int MinRotateCircleSum = 6;
	/// <summary>
	/// A frame advances the plan by at most 20 ms, so slow frames stretch the spin instead of
	/// skipping part of it.
	/// </summary>
	private const float FixedTimePiece = 20f / 1000f;
	private const float ItemRotateSpace = TwoPi / 10;
	#endregion

	#region variable
	public bool Clockwise = true;
	/// <summary>
	/// With the 3 s ramps, π rad/s² reaches exactly MaxRotateSpeed (3π rad/s), and m_fSpeedDown
	/// brings it back to zero.
	/// </summary>
	private float m_fSpeedUp = Mathf.PI;			// +
	private float m_fSpeedDown = -Mathf.PI;		// -
    public Transform m_rotator;
    public Transform m_catLeftHand;
	public UISprite[] m_prizeIcons;
	public UIButtonMessage m_btnStart;
	public UILabel m_labelDesc;
    public Transform m_resultRoot;
    public Transform m_resultWheel;
    public Transform m_resultScroll;
    public UILabel m_resultLabel;
    public UISprite m_resultIcon;
	private bool m_bWaitServer;
	// control
	private bool m_bStart;
	private float m_fSpeedUpTime;
	private float m_fSpeedKeepTime;
	private float m_fSpeedDownTime;
    /// <summary>
    /// Update shows the result only while this is above zero, so -999 marks that no result is
    /// active.
    /// </summary>
    private float m_resultStartTime = -999f;
	
	/// <summary>
	/// Spent in order up, keep, down; the spin ends when the down time reaches zero.
	/// </summary>
	private float m_fRemainUpTime;
	private float m_fRemainKeepTime;
	private float m_fRemainDownTime;
	private float m_fCurStartOffset;
	private float m_fCurRotateSum;
	/// <summary>
	/// -999 keeps the cat hand still until the first boundary tick of a spin.
	/// </summary>
	private float m_fLastSkipSum;
	#endregion
	
	#region system function
	protected override void Awake()
	{
		base.Awake();

		// Expects at least ten icons and ten reward names, one per slot; fewer would throw.
		for (int i = 0; i < 10; ++i)
		{
			m_prizeIcons[i].spriteName = Singleton<ActivityRewards>.Instance.rewardNames[i];
			m_prizeIcons[i].MakePixelPerfect();
		}
	}

	// Use this for initialization
	void Start() 
	{
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);
		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}

    public override void reset(params object[] arg)
    {
		m_bStart = false;
        m_resultStartTime = -999f;
        m_resultRoot.gameObject.SetActive(false);
		m_btnStart.setButtonDisable(!Singleton<ActivityRewards>.Instance.IsErnieAvailable());
    }

    public override void hide(params object[] arg)
    {
		base.hide(arg);

		// Leaving mid-spin or while the result shows requests fresh info so the activity state
		// gets refreshed.
		if (m_bStart || m_resultStartTime > 0)
        {
            Singleton<ActivityRewards>.Instance.RequestErnieInfo();
        }
    }

    private void resetDesc()
    {
		m_labelDesc.text = string.Format(StringTable.GetString323(), Singleton<LinkTextFormatter>.Instance.FormatClock(Singleton<ActivityRewards>.Instance.ErnieRemainingSeconds(), 0), (int)Singleton<ActivityRewards>.Instance.ernieState);
    }

	void Update()
	{
		if (GameTime.IsSecondTick)
            resetDesc();

		if (m_bStart && !m_bWaitServer)
		{
			// The step is clamped to what remains in the current phase, so a boundary is never
			// overshot; leftover frame time is dropped.
			float fd = Mathf.Min(FixedTimePiece, Time.deltaTime);
			
			if (0f < m_fRemainUpTime)
			{
				fd = Mathf.Min(fd, m_fRemainUpTime);
				m_fRemainUpTime -= fd;
			}
			else if (0f < m_fRemainKeepTime)
			{
				fd = Mathf.Min(fd, m_fRemainKeepTime);
				m_fRemainKeepTime -= fd;
			}
			else if (0f < m_fRemainDownTime)
			{
				fd = Mathf.Min(fd, m_fRemainDownTime);
				m_fRemainDownTime -= fd;
			}
			
			float fTimeCost = 0f;
			
			// The angle is rebuilt from elapsed phase times rather than accumulated: ½·a·t² up,
			// v·t at full speed, v·t + ½·d·t² down. Later phases add zero until earlier ones
			// finish.
			m_fCurRotateSum = m_fCurStartOffset;
			
			fTimeCost = m_fSpeedUpTime - m_fRemainUpTime;
			m_fCurRotateSum += 0.5f * m_fSpeedUp * Mathf.Pow(fTimeCost, 2);
			
			fTimeCost = m_fSpeedKeepTime - m_fRemainKeepTime;
			m_fCurRotateSum += MaxRotateSpeed * fTimeCost;
			
			fTimeCost = m_fSpeedDownTime - m_fRemainDownTime;
			m_fCurRotateSum += MaxRotateSpeed * fTimeCost + 0.5f * m_fSpeedDown * Mathf.Pow(fTimeCost, 2);
			
			float fLastAngleZ = m_rotator.localRotation.eulerAngles.z;
			m_rotator.localRotation = Quaternion.AngleAxis(m_fCurRotateSum * RadianToDegreeUnit, Clockwise ? Vector3.back : Vector3.forward);
			float fAngleZ = m_rotator.localRotation.eulerAngles.z;
			// A jump of 180° or more means the Euler angle wrapped past 0/360, so no tick is
			// checked that frame. Otherwise one tick plays if any boundary at 28°, 64°, … 352°
			// lies strictly between old and new angle.
			if (Mathf.Abs(fLastAngleZ - fAngleZ) < 180f)
			{
				for (int i = 0; i < 10; ++i)
				{
					float fItemAngle = 28 + i * 36;
					if ((fLastAngleZ > fItemAngle && fItemAngle > fAngleZ) || (fLastAngleZ < fItemAngle && fItemAngle < fAngleZ))
					{
						MonoSingleton<AudioMng>.Instance.playUISE(MonoSingleton<AudioMng>.Instance.m_acDefaultTab);
						m_fLastSkipSum = m_fCurRotateSum;
						break;
					}
				}
			}
			// Degrees since the last tick swing the hand out to 15° over 9° and back over the next
			// 9°. For example, 4.5° gives 7.5° going out and 13.5° gives 7.5° coming back; past
			// 18° it stays put.
			float fRate = (m_fCurRotateSum - m_fLastSkipSum) * RadianToDegreeUnit;
			if (fRate < 9)
			{
				m_catLeftHand.localRotation = Quaternion.Euler(0, 0, 15 * fRate / 9);
			}
			else if (fRate < 18)
			{
				m_catLeftHand.localRotation = Quaternion.Euler(0, 0, 15 * (1 - (fRate - 9) / 9));
			}
			// Starting the result timer switches Update to the result branch on the next frame.
			if (0f >= m_fRemainDownTime)
			{
				m_bStart = false;
				m_resultStartTime = GameTime.RealTime;
			}
		}
        else if (m_resultStartTime > 0)
        {
            // Panel contents are filled once, on the first result frame, from the prize stored in
            // ActivityRewards.
            if (!m_resultRoot.gameObject.activeSelf)
            {
                m_resultRoot.gameObject.SetActive(true);
                m_resultIcon.spriteName = Singleton<ActivityRewards>.Instance.rewardNames[Singleton<ActivityRewards>.Instance.ernieResultType];
                m_resultIcon.MakePixelPerfect();
                switch (Singleton<ActivityRewards>.Instance.ernieResultPrize)
                {
                case Frame.Cash:
	                m_resultLabel.text = string.Format(StringTable.GetString324(), Singleton<BagManager>.Instance.BuildItemName(null, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>((ushort)Singleton<ActivityRewards>.Instance.ernieResultValue), true), Singleton<ActivityRewards>.Instance.ernieResultCount);
	                break;
                case Frame.Item:
	                m_resultLabel.text = string.Format(StringTable.GetString325(), Singleton<ActivityRewards>.Instance.ernieResultValue);
	                break;
                case Frame.Ticket:
                    m_resultLabel.text = string.Format(StringTable.GetString326(), Singleton<LinkTextFormatter>.Instance.FormatDate(Singleton<ActivityRewards>.Instance.ernieResultValue, false));
	                break;
                case Frame.Coin:
                    m_resultLabel.text = string.Format(StringTable.GetString326(), Singleton<LinkTextFormatter>.Instance.FormatRank(Singleton<ActivityRewards>.Instance.ernieResultValue));
	                break;
                default:
                    break;
                }
            }
			
            float fScrollPassTime = GameTime.RealTime - m_resultStartTime;
			
            // The scroll unrolls over one second (0.5 s gives half height) and stays full until
            // five seconds. After that, info is requested every frame until the reply's reset
            // clears the timer.
            if (fScrollPassTime < 1.0f)
			{
                m_resultScroll.localScale = new Vector3(1.0f, fScrollPassTime / 1.0f, 1.0f);
			}
            else if (fScrollPassTime < 5.0f)
			{
                m_resultScroll.localScale = Vector3.one;
			}
            else
			{
                Singleton<ActivityRewards>.Instance.RequestErnieInfo();
            }
			
            m_resultWheel.Rotate(0, 0, 90 * Time.deltaTime, Space.Self);
		}
	}
	#endregion
	
	#region normal function
	/// <summary>
	/// Plans the spin for slot iIndex so the final cumulative angle equals fItemOffset plus six
	/// turns, wherever the wheel now rests.
	/// </summary>
	private void ernieStart(int iIndex)
	{
		// 纯数值计算转盘停止位置
		m_bWaitServer = false;
		m_bStart = true;
		m_fCurRotateSum = 0;
		m_fLastSkipSum = -999f;
		
		m_fSpeedUpTime = SpeedUpTime;
		m_fSpeedDownTime = SpeedDownTime;
		
		// ½·π·3² = 4.5π up, plus 3π·3 − ½·π·3² = 4.5π down, 9π in all.
		float fUpDownRotateSum = 0f;
		fUpDownRotateSum += 0.5f * m_fSpeedUp * Mathf.Pow(m_fSpeedUpTime, 2);
		fUpDownRotateSum += MaxRotateSpeed * m_fSpeedDownTime + 0.5f * m_fSpeedDown * Mathf.Pow(m_fSpeedDownTime, 2);
		
		// Rotating about Vector3.back reads as z = 360° minus the angle. Hence the 2π − z offset,
		// which leaves the first frame's rotation unchanged.
		m_fCurStartOffset = Clockwise ? TwoPi - m_rotator.localRotation.eulerAngles.z * DegreeToRadianUnit : m_rotator.localRotation.eulerAngles.z * DegreeToRadianUnit;
		float fItemOffset = Clockwise ? TwoPi - iIndex * TwoPi / 10 : iIndex * TwoPi / 10;
		
		// Example, clockwise at z = 0 with iIndex 2: offset 2π, fItemOffset 1.6π, total 11.6π.
		// That leaves 2.6π at 3π rad/s, about 0.87 s of full speed, ending at 13.6π, which is 1.6π
		// mod 2π.
		float fToRotateSum = -m_fCurStartOffset + fItemOffset + MinRotateCircleSum * TwoPi;
		float fMaxKeepRotateSum = fToRotateSum - fUpDownRotateSum;
		m_fSpeedKeepTime = fMaxKeepRotateSum / MaxRotateSpeed;
		m_fRemainUpTime = m_fSpeedUpTime;
		m_fRemainKeepTime = m_fSpeedKeepTime;
		m_fRemainDownTime = m_fSpeedDownTime;
	}
	#endregion
	
	#region overridable function
	/// <summary>
	/// Ignored while hidden; an info reply resets the panel, and a result reply starts the spin.
	/// </summary>
	public override void onLocalProtocol(ResultCode protocol, object[] param)
	{
		if (!isShow())
			return;
		
		switch (protocol)
		{
		case ResultCode.NormalActivity_ErnieInfo:
		{
			reset();
			break;
		}
		case ResultCode.NormalActivity_ErnieResult:
		{
			ernieStart(Singleton<ActivityRewards>.Instance.ernieResultType);
			break;
		}
		default:
			break;
		}
	}
	#endregion
	
	#region local message
	private void onClose()
	{
		hide();
	}

	/// <summary>
	/// Does nothing if the activity is unavailable or the cost check fails. Otherwise it sends the
	/// request and locks the button until reset runs.
	/// </summary>
	private void onStart()
	{
		if (!Singleton<ActivityRewards>.Instance.IsErnieAvailable())
		{
			return;
		}
		if (!Singleton<BagManager>.Instance.HasEnoughCost(Route.Default, (ushort)0, true))
        {
			return;
		}

		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.Ernie);
		m_bWaitServer = true;
		m_btnStart.setButtonDisable(true);
	}

	#endregion
}
