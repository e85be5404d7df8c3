// Stands in for the Unity 4 engine (UnityEngine): MonoBehaviour, coroutines, yield instructions, Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, false);
			if (m == null) { Debug.Log("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, Engine.Call(this, m, null) as IEnumerator, methodName);
		}

		// As in Unity 4, this stops only coroutines that were started by name.
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.name == methodName) Engine.Stop(c);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray()) Engine.Stop(c);
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		/// <summary>
		/// Unity also has CancelInvoke with no argument, which cancels every pending call; this
		/// stub has only the named form.
		/// </summary>
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(e => ReferenceEquals(e.mb, this) && e.name == methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal Engine.Wait kind;
		internal object target;
		internal double until;
		internal int seq, frame;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
