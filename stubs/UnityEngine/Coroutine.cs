// Stand-in for Unity's coroutine types (UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, AssetBundleRequest): a coroutine is a stack of IEnumerators stepped by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get { return true; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
		public int priority;
		public bool allowSceneActivation = true;
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal string m_methodName;
		internal bool m_done;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		object m_wait;
		int m_waitFrame;
		float m_waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; m_stack.Push(routine); }

		internal bool Ready(bool endOfFrame)
		{
			object w = m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine c) return c.m_done;
			if (w is AsyncOperation a) return a.isDone;
			if (w is WWW www) return www.isDone;
			if (m_waitFrame >= Time.frameCount) return false;
			return !(w is WaitForSeconds) || Time.time >= m_waitUntil;
		}

		// Runs the routine up to its next yield; a yielded IEnumerator runs nested at once.
		internal void Step()
		{
			while (!m_done && m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); m_done = true; return; }
				if (m_done) return;
				if (!more) { m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
				m_wait = y;
				m_waitFrame = Time.frameCount;
				if (y is WaitForSeconds ws) m_waitUntil = Time.time + ws.m_seconds;
				return;
			}
			m_done = true;
			// A coroutine waiting on this one goes on at once, as in Unity.
			foreach (Coroutine co in PlayerLoop.s_coroutines.ToArray()) if (co.m_wait == this && !co.m_done) co.Step();
		}
	}
}
