/*
 * Drives an owner object through states of T by reflection. SetState runs the old state's End_
 * method and then the new state's Begin_, and Update runs Update_ for the current state. A
 * method's name is the prefix plus the state's text, so an enum state Idle maps to Begin_Idle.
 * Each lookup, found or not, is cached by that name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WelbeVel.ClockStone
{
  /// <summary>
  /// Calls the owner's private Begin_, Update_ and End_ methods named after each state; any of them
  /// may be absent.
  /// </summary>
  public class StateMachine<T>
  {
    private readonly object owner;
    private readonly Dictionary<string, Action> methods = new Dictionary<string, Action>();
    /// <summary>
    /// Tells the first SetState that there is no earlier state to end, since default(T) may itself
    /// be a real state.
    /// </summary>
    private bool hasState;
    private T current;

    public StateMachine(object owner)
    {
      this.owner = owner;
    }

    public void SetState(T state)
    {
      if (hasState)
      {
        Call("End_", current);
      }

      current = state;
      hasState = true;
      Call("Begin_", state);
    }

    public void Update()
    {
      if (hasState)
      {
        Call("Update_", current);
      }
    }

    private void Call(string prefix, T state)
    {
      string name = prefix + state;
      if (!methods.TryGetValue(name, out Action method))
      {
        MethodInfo info = owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // A method that is not found is cached as null, so the reflection lookup runs only once
        // per name.
        method = info != null ? (Action)Delegate.CreateDelegate(typeof(Action), owner, info) : null;
        methods[name] = method;
      }

      if (method != null)
      {
        method();
      }
    }
  }
}
