/*
 * Plays looping background music on one lazily created AudioSource, overlapping UI sounds on a
 * second one, and positioned effects on short-lived GameObjects, loading named clips from a
 * resource bundle. The SE and BG switches gate playback: turning SE off skips new effects and
 * deactivates the registered environment objects, while turning BG off only mutes the music
 * volume. The music and UI sources are parented under this object's cached transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using App.Net;
using App.Display;
using StringResources;

public class AudioMng : MonoSingleton<AudioMng>
{
	public AudioSource m_curBGSource;
	public AudioSource m_curUISE;

	public AudioClip m_acDefaultButton;
	public AudioClip m_acDefaultTab;
	public AudioClip m_acDefaultTip;
	public AudioClip m_acDefaultUpgrade;
	public AudioClip m_acDefaultStartUp;
	public AudioClip m_acDefaultSynthesis;

	public float m_volumeSE = 1.0f;
	bool enableSE = true;
	public float m_volumeBG = 1.0f;
	bool enableBG = true;

	public List<GameObject> m_listEnvironmentSE = new List<GameObject>();

	/// <summary>
	/// The setter goes through both property setters so that their side effects run; the getter is
	/// true only when both are on.
	/// </summary>
	public bool EnableBGSE
	{
		set
		{
			m_enableSE = value;
			m_enableBG = value;
		}
		get
		{
			return enableBG && enableSE;
		}
	}

	public bool m_enableSE
	{
		get
		{
			return enableSE;
		}
		set
		{
			enableSE = value;

			// Sets each registered environment sound object active or inactive to match, skipping
			// entries that are null or destroyed.
			foreach(GameObject it in m_listEnvironmentSE)
			{
				if (it != null && !it.Equals(null))
				{
					it.SetActive(enableSE);
				}
			}
		}
	}

	public bool m_enableBG
	{
		get
		{
			return enableBG;
		}

		set
		{
			enableBG = value;

			if (m_curBGSource != null)
			{
				// Muting sets the volume to zero but leaves the track playing, so turning BG back
				// on resumes from the current position.
				m_curBGSource.volume = enableBG ? m_volumeBG : 0.0f;
			}
		}
	}

	public void clear()
	{
		m_listEnvironmentSE.Clear();
	}	
	


	/// <summary>
	/// Returns null for an empty name, when no bundle is loaded under WWWResourceMng.D, or when
	/// that bundle holds no AudioClip of this name; only the last case is logged. A null name
	/// throws on Length, so callers must check it first.
	/// </summary>
	private AudioClip getAudioClip(string sClipName)
	{
		if (sClipName.Length <= 0)
		{
			return null;
		}

		if(!MonoSingleton<WWWResourceMng>.Instance.hasResByKey(WWWResourceMng.D))
		{
			return null;
		}

		var pBundleRes = MonoSingleton<WWWResourceMng>.Instance.getRes(WWWResourceMng.D);
		if (pBundleRes != null)
		{
			UnityEngine.Object objTmp = pBundleRes.A.Load(sClipName, typeof(AudioClip));

			if(objTmp == null)
			{
				Log.LogInfo(Rate.f, string.Format(StringTable.Ig(), WWWResourceMng.D, sClipName));
				return null;
			}

			return objTmp as AudioClip;
		}

		return null;
	}



	public void playSE(string sName, Vector3 vPos, float delay = -1.0f)
	{
		if (string.IsNullOrEmpty(sName))
			return;
		
		if (m_enableSE)
		{
			AudioClip curClip = getAudioClip(sName);
			if (curClip != null)
			{
				// Each effect gets its own GameObject at vPos, so effects that play at once do not
				// cut each other off. The volume is read now, so later changes to m_volumeSE do
				// not affect this effect.
				GameObject goSE = new GameObject(StringTable.IH() + sName);
				goSE.transform.position = vPos;

				AudioSource source = goSE.AddComponent<AudioSource>();
				source.clip = curClip;
				source.volume = m_volumeSE;
				source.loop = false;
				source.minDistance = 20;

				// A delay of zero or less is passed on as 0.
				if (delay > 0.0f)
				{
					StartCoroutine(playSEDelay(source, delay));
				}
				else
				{
					StartCoroutine(playSEDelay(source, 0.0f));
				}
			}
		}
	}

	/// <summary>
	/// Checks the source again after the wait because its object may have been destroyed meanwhile.
	/// It then schedules the object's destruction after the clip's length, so each effect cleans up
	/// after itself.
	/// </summary>
	IEnumerator playSEDelay(AudioSource audioSource, float delay)
	{
		yield return new WaitForSeconds(delay);

		if (audioSource != null && !audioSource.Equals(null))
		{
			audioSource.Play();
			Destroy(audioSource.gameObject, audioSource.clip.length);
		}
	}

	public void playBG(string sName)
	{
		if (m_curBGSource == null || m_curBGSource.Equals(null))
		{
			GameObject objSrc = new GameObject(StringTable.Ih());
			m_curBGSource = objSrc.AddComponent<AudioSource>();

			m_curBGSource.transform.parent = m_cachedTransform;
		}

		// Asking for the clip that is already playing does nothing, so the track does not restart;
		// a different playing clip is stopped first.
		if (m_curBGSource.isPlaying)
		{
			if (m_curBGSource.clip.name.Equals(sName))
			{
				return;
			}
			else
			{
				m_curBGSource.Stop();
			}
		}

		// If the load fails, the clip stays null and nothing plays, so any earlier music remains
		// stopped.
		m_curBGSource.clip = getAudioClip(sName);
		if (m_curBGSource.clip != null)
		{
			m_curBGSource.volume = m_enableBG ? m_volumeBG : 0.0f;
			m_curBGSource.loop = true;
			m_curBGSource.Play();
		}
	}

	public void playBGDirect(AudioClip pClip)
	{
		// A null clip is ignored, and the current music keeps playing.
		if (pClip != null)
		{
			if (m_curBGSource == null || m_curBGSource.Equals(null))
			{
				GameObject objSrc = new GameObject(StringTable.Ih());
				m_curBGSource = objSrc.AddComponent<AudioSource>();

				m_curBGSource.transform.parent = m_cachedTransform;
			}

			if (m_curBGSource.isPlaying)
			{
				if (m_curBGSource.clip.name.Equals(pClip.name))
				{
					return;
				}
				else
				{
					m_curBGSource.Stop();
				}
			}

			m_curBGSource.clip = pClip;
			m_curBGSource.volume = m_enableBG ? m_volumeBG : 0.0f;
			m_curBGSource.loop = true;
			m_curBGSource.Play();
		}
	}

	public void playUISE(AudioClip pClip)
	{
		if (m_enableSE)
		{
			if (m_curUISE == null || m_curUISE.Equals(null))
			{
				GameObject objSrc = new GameObject(StringTable.GetString34());
				m_curUISE = objSrc.AddComponent<AudioSource>();

				m_curUISE.transform.parent = m_cachedTransform;
			}

			m_curUISE.pitch = 1.0f;
			// PlayOneShot lets repeated UI sounds overlap on this single source instead of
			// replacing each other.
			m_curUISE.PlayOneShot(pClip, m_volumeSE);
		}
	}
}
