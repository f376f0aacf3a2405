// Stand-in for the Unity player's internals (no public API): runs coroutines and resumes them per what they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Scheduler
	{
		private static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			if (routine == null)
			{
				co.done = true;
				return co;
			}
			if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if ((object)co.owner == owner)
				{
					Finish(co);
				}
			}
		}

		internal static void Clear()
		{
			running.Clear();
		}

		private static void Finish(Coroutine co)
		{
			co.done = true;
			co.waitingFor = null;
			co.stack.Clear();
			running.Remove(co);
		}

		// Resumes every routine whose wait is over (not those already stepped this frame); end-of-frame waits are left.
		internal static void StepAll()
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done || co.steppedFrame == Time.frames || co.waitingFor is WaitForEndOfFrame)
				{
					continue;
				}
				if (!OwnerAlive(co))
				{
					Finish(co);
					continue;
				}
				if (Ready(co))
				{
					Step(co);
				}
			}
		}

		internal static void EndOfFrame()
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done || !(co.waitingFor is WaitForEndOfFrame))
				{
					continue;
				}
				if (!OwnerAlive(co))
				{
					Finish(co);
					continue;
				}
				co.waitingFor = null;
				Step(co);
			}
		}

		private static bool OwnerAlive(Coroutine co)
		{
			GameObject go = co.owner.gameObject;
			if ((object)go == null)
			{
				return !co.owner.destroyed;
			}
			return !co.owner.destroyed && !go.destroyed && go.activeInHierarchy;
		}

		private static bool Ready(Coroutine co)
		{
			object w = co.waitingFor;
			if (w == null)
			{
				return true;
			}
			if (w is WaitForSeconds)
			{
				return Time.gameTime >= co.resumeTime - 0.0001f;
			}
			AsyncOperation op = w as AsyncOperation;
			if (op != null)
			{
				return op.isDone;
			}
			WWW www = w as WWW;
			if (www != null)
			{
				return www.isDone;
			}
			Coroutine inner = w as Coroutine;
			if (inner != null)
			{
				return inner.done;
			}
			// Any other yielded value resumes on the next frame, including WaitForFixedUpdate,
			// which Unity holds until after a physics step.
			return true;
		}

		// Runs the routine (and any nested enumerator it yields) up to its next wait.
		private static void Step(Coroutine co)
		{
			co.steppedFrame = Time.frames;
			co.waitingFor = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Messages.Log(e);
					Finish(co);
					return;
				}
				if (co.done)
				{
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingFor = y;
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null)
				{
					co.resumeTime = Time.gameTime + wait.seconds;
				}
				return;
			}
			Finish(co);
			ResumeWaiters(co);
		}

		// Unity resumes a routine waiting on a nested one as soon as that one ends.
		private static void ResumeWaiters(Coroutine ended)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (!co.done && co.waitingFor == (object)ended && OwnerAlive(co))
				{
					Step(co);
				}
			}
		}
	}
}
