// Stand-in for NGUI's EventDelegate: a target MonoBehaviour and a method name, called by reflection.
// This is how NGUI binds a button, toggle, input or tween to its handler.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    private MonoBehaviour target;
    private string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool isValid { get { return target != null && !string.IsNullOrEmpty(methodName); } }

    /// <summary>
    /// Calls the target's method of that name (public or not, declared on the target's class or a base),
    /// preferring the one without parameters; a method with parameters gets their default values.
    /// Returns false when the target is gone or has no such method.
    /// </summary>
    public bool Execute()
    {
        if (!isValid)
        {
            return false;
        }
        MethodInfo method = null;
        for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == methodName && (method == null || m.GetParameters().Length == 0))
                {
                    method = m;
                }
            }
        }
        if (method == null)
        {
            Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
            return false;
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] args = new object[parameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type p = parameters[i].ParameterType;
            args[i] = p.IsValueType ? Activator.CreateInstance(p) : null;
        }
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    public void Clear()
    {
        target = null;
        methodName = null;
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        return other != null && ReferenceEquals(target, other.target) && methodName == other.methodName;
    }

    public override int GetHashCode()
    {
        return methodName == null ? 0 : methodName.GetHashCode();
    }

    /// <summary>
    /// Runs each delegate of the list in order; a delegate may remove itself or others while running.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count || list[i] != del)
                {
                    continue;
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Adds the delegate unless an equal one (same target and method) is already in the list.
    /// </summary>
    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (!list.Contains(del))
        {
            list.Add(del);
        }
    }
}
