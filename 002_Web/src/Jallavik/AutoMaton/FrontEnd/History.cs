/*
 * Describes which events a machine's history reacts to and whether this reaches nested machines.
 * The private constructor leaves the static create methods as the only way to build one. create()
 * gives no events and shallow history, and the others list one to four event types. The back end
 * hands a deep description to the machine and its direct sub-machines, and a shallow one to the
 * machine alone.
 */
namespace Jallavik.AutoMaton.FrontEnd
{

  using System;
  public class History
  {
    Type[] events_;

    bool deep_;

    History() { }

    /// <summary>
    /// The event types given at creation, in type-argument order.
    /// </summary>
    public Type[] hooks
    {
      get { return events_; }
    }

    public bool deep
    {
      get { return deep_; }
    }

    public static History create()
    {
      return new History() { deep_ = false, events_ = new Type[] { } };
    }

    public static History create<T0>(bool deep) where T0 : IEvent
    {
      return new History() { deep_ = deep, events_ = new Type[] { typeof(T0) } };
    }

    public static History create<T0, T1>(bool deep) where T0 : IEvent where T1 : IEvent
    {
      return new History() { deep_ = deep, events_ = new Type[] { typeof(T0), typeof(T1) } };
    }

    public static History create<T0, T1, T2>(bool deep) where T0 : IEvent where T1 : IEvent where T2 : IEvent
    {
      return new History() { deep_ = deep, events_ = new Type[] { typeof(T0), typeof(T1), typeof(T2) } };
    }

    public static History create<T0, T1, T2, T3>(bool deep) where T0 : IEvent where T1 : IEvent where T2 : IEvent where T3 : IEvent
    {
      return new History() { deep_ = deep, events_ = new Type[] { typeof(T0), typeof(T1), typeof(T2), typeof(T3) } };
    }

  }

}
