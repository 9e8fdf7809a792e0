/*
 * Base classes for entry pseudo states of a front-end machine Front. The four classes are
 * identical apart from the `index` constant, 0 to 3, which the back end receives when it builds
 * the matching pseudo state. Every hook is an empty virtual method, flags are an empty list and
 * deferred events are null, so a subclass overrides only what it needs.
 */
using Jallavik.AutoMaton.BackEnd;

namespace Jallavik.AutoMaton.FrontEnd
{

  public abstract class EntryPseudoState0<Front> : IEntryPseudoState, IState<Front>, ISource, IState
  {
    /// <summary>
    /// The index passed into the back-end EntryPseudoState; picking the base class fixes it.
    /// </summary>
    public const int index = 0;

    /// <summary>
    /// Protected, so only a subclass can be instantiated.
    /// </summary>
    protected EntryPseudoState0()
    {
    }

    public virtual System.Type[] flags()
    {
      return TypeList.make();
    }

    public virtual System.Type[] deferredEvents()
    {
      // Null by default; a subclass returns the event types it defers.
      return null;
    }

    public virtual void Update(Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }
  }

  public abstract class EntryPseudoState1<Front> : IEntryPseudoState, IState<Front>, ISource, IState
  {
    /// <summary>
    /// Same as EntryPseudoState0, with index 1.
    /// </summary>
    public const int index = 1;

    protected EntryPseudoState1()
    {
    }

    public virtual System.Type[] flags()
    {
      return TypeList.make();
    }

    public virtual System.Type[] deferredEvents()
    {
      return null;
    }

    public virtual void Update(Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }
  }

  public abstract class EntryPseudoState2<Front> : IEntryPseudoState, IState<Front>, ISource, IState
  {
    /// <summary>
    /// Same as EntryPseudoState0, with index 2.
    /// </summary>
    public const int index = 2;

    protected EntryPseudoState2()
    {
    }

    public virtual System.Type[] flags()
    {
      return TypeList.make();
    }

    public virtual System.Type[] deferredEvents()
    {
      return null;
    }

    public virtual void Update(Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }
  }

  public abstract class EntryPseudoState3<Front> : IEntryPseudoState, IState<Front>, ISource, IState
  {
    /// <summary>
    /// Same as EntryPseudoState0, with index 3.
    /// </summary>
    public const int index = 3;

    protected EntryPseudoState3()
    {
    }

    public virtual System.Type[] flags()
    {
      return TypeList.make();
    }

    public virtual System.Type[] deferredEvents()
    {
      return null;
    }

    public virtual void Update(Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }

    public virtual void onExit(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<Front> machine)
    {
    }
  }

}
