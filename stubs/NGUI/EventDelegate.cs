// Stand-in for NGUI's EventDelegate: a call kept as a target and a method name (run by reflection, with
// parameters read from a field of an object at call time) or as a plain C# callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		// The bound value: field (or property) `field` of `obj`, or `obj` itself when no field is named.
		public object value
		{
			get
			{
				if ((object)obj == null || string.IsNullOrEmpty(this.field)) return obj;
				Type t = obj.GetType();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
				FieldInfo fi = t.GetField(this.field, flags);
				if (fi != null) return fi.GetValue(obj);
				PropertyInfo pi = t.GetProperty(this.field, flags);
				return pi != null ? pi.GetValue(obj) : null;
			}
		}
	}

	UnityEngine.MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	Callback mCallback;
	public bool oneShot = false;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(UnityEngine.MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	// Prefab files set these two as "target" and "method".
	public UnityEngine.MonoBehaviour target { set { mTarget = value; } }
	public string method { set { mMethodName = value; } }

	MethodInfo FindMethod()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(flags | BindingFlags.DeclaredOnly))
				if (mi.Name == mMethodName) return mi;
		}
		return null;
	}

	// One entry per parameter of the target method, made on first use.
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo mi = FindMethod();
				mParameters = new Parameter[mi != null ? mi.GetParameters().Length : 0];
				for (int i = 0; i < mParameters.Length; ++i) mParameters[i] = new Parameter();
			}
			return mParameters;
		}
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		MethodInfo mi = FindMethod();
		if (mi == null)
		{
			if (mTarget != null) UnityEngine.Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}
		ParameterInfo[] infos = mi.GetParameters();
		object[] args = new object[infos.Length];
		Parameter[] ps = parameters;
		for (int i = 0; i < infos.Length; ++i)
		{
			object v = i < ps.Length && ps[i] != null ? ps[i].value : null;
			Type pt = infos[i].ParameterType;
			if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
			args[i] = v;
		}
		try
		{
			mi.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	bool Same(EventDelegate other)
	{
		if (other == null) return false;
		if (mCallback != null || other.mCallback != null) return mCallback == other.mCallback;
		return mTarget == other.mTarget && mMethodName == other.mMethodName;
	}

	// Runs every delegate of the list; one-shot ones leave it once run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null || !list.Contains(del)) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		return Add(list, new EventDelegate(callback), oneShot);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return null;
		foreach (EventDelegate old in list)
			if (old != null && old.Same(ev)) return old;
		ev.oneShot = oneShot;
		list.Add(ev);
		return ev;
	}
}
