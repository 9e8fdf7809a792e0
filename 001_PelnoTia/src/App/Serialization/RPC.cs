using System;
using System.Collections.Generic;
using System.Reflection;

namespace App.Serialization
{
	/// <summary>
	/// Calls the [MunRPC] methods named MethodName on every behaviour of Source whose parameters
	/// take MethodParams: the same count with assignable types (null for reference types), or a
	/// trailing params array that takes the rest. The marked methods of each type are looked up
	/// once and kept in MethodsCache.
	/// </summary>
	internal class RPC : IDisposable
	{
		public UnityEngine.MonoBehaviour[] Source;

		public Type[] Args;

		public object[] MethodParams;

		public string MethodName;

		public Dictionary<Type, List<MethodInfo>> MethodsCache;

		/// <summary>
		/// Returns how many methods were called.
		/// </summary>
		public int Execute()
		{
			int called = 0;
			if (Source == null)
			{
				return called;
			}
			foreach (UnityEngine.MonoBehaviour behaviour in Source)
			{
				if (behaviour == null)
				{
					continue;
				}
				Type type = behaviour.GetType();
				List<MethodInfo> methods;
				if (MethodsCache == null || !MethodsCache.TryGetValue(type, out methods))
				{
					methods = NetworkCore.GetMarkedMethods(type, typeof(MunRPC));
					if (MethodsCache != null)
					{
						MethodsCache[type] = methods;
					}
				}
				foreach (MethodInfo method in methods)
				{
					object[] arguments;
					if (method.Name == MethodName && TryBind(method.GetParameters(), out arguments))
					{
						method.Invoke(behaviour, arguments);
						called++;
						break;
					}
				}
			}
			return called;
		}

		private bool TryBind(ParameterInfo[] parameters, out object[] arguments)
		{
			object[] given = MethodParams ?? new object[0];
			arguments = null;
			bool hasParamArray = parameters.Length > 0 && parameters[parameters.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
			int fixedCount = hasParamArray ? parameters.Length - 1 : parameters.Length;
			if (given.Length < fixedCount || (!hasParamArray && given.Length != fixedCount))
			{
				return false;
			}
			object[] bound = new object[parameters.Length];
			for (int i = 0; i < fixedCount; i++)
			{
				if (!Fits(parameters[i].ParameterType, given[i]))
				{
					return false;
				}
				bound[i] = given[i];
			}
			if (hasParamArray)
			{
				Type elementType = parameters[fixedCount].ParameterType.GetElementType();
				if (given.Length == parameters.Length && given[fixedCount] != null && parameters[fixedCount].ParameterType.IsInstanceOfType(given[fixedCount]))
				{
					bound[fixedCount] = given[fixedCount];
				}
				else
				{
					Array rest = Array.CreateInstance(elementType, given.Length - fixedCount);
					for (int i = fixedCount; i < given.Length; i++)
					{
						if (!Fits(elementType, given[i]))
						{
							return false;
						}
						rest.SetValue(given[i], i - fixedCount);
					}
					bound[fixedCount] = rest;
				}
			}
			arguments = bound;
			return true;
		}

		private static bool Fits(Type parameterType, object value)
		{
			return value == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(value);
		}

		public void Dispose()
		{
			Source = null;
			MethodParams = null;
		}
	}
}
