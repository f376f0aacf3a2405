// Stand-in for the Unity player's internals (no public API): finds message methods by name on the runtime type and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		// The most-derived declaration of the message: walking up from the runtime type, the first method so named.
		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo found;
			if (cache.TryGetValue((type, name), out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			cache[(type, name)] = found;
			return found;
		}

		// Calls the message if the behaviour has it; an exception is logged and swallowed. Coroutine messages are started.
		internal static void Send(MonoBehaviour target, string name, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				return;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs;
			if (ps.Length == 0)
			{
				callArgs = null;
			}
			else if (args != null && args.Length == ps.Length)
			{
				callArgs = args;
			}
			else
			{
				callArgs = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					callArgs[i] = args != null && i < args.Length ? args[i] : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
				}
			}
			object result;
			try
			{
				result = m.Invoke(target, callArgs);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException ?? e);
				return;
			}
			catch (Exception e)
			{
				Log(e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && target.gameObject != null)
			{
				Scheduler.Start(target, routine);
			}
		}

		// "EXCEPTION: <type>: <message>".
		internal static void Log(Exception e)
		{
			Console.Out.WriteLine("EXCEPTION: " + e.GetType().FullName + ": " + e.Message);
		}
	}
}
