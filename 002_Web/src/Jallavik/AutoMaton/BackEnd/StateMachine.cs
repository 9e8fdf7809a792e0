/*
 * Builds and runs a hierarchical state machine from a front-end definition object. The constructor
 * asks the definition for its edges, initial types and extra states, and creates one back-end
 * state per front-end type through StateFactory. It then wires routes and history and picks a
 * completion processor. At run time `position_` holds one active state per region, and `process`
 * fans an event out to every region's `flow`. While `process_` is set, events raised meanwhile are
 * queued and replayed afterwards, and deferred events wait in their own queue until re-posted one
 * at a time. StateMachine<Fsm> is the typed public wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
  public class StateMachine :
    BaseState
  {
    /// <summary>
    /// Deferred events in arrival order; `dequeDefer` replays at most one per call through
    /// `process`.
    /// </summary>
    private Queue<Defer> deferQueue_ = new Queue<Defer>();
    /// <summary>
    /// Events that arrived while `process_` was set; `dequeProcess` replays one at the end of a
    /// run, and that replay drains the next through its own `dequeProcess`.
    /// </summary>
    private Queue<IEvent> processQueue_ = new Queue<IEvent>();
    /// <summary>
    /// Every back-end state StateFactory made for this machine, nested machines included as single
    /// entries; lookups by front-end type scan it linearly.
    /// </summary>
    private HashSet<BaseState> states_ = new HashSet<BaseState>();
    /// <summary>
    /// Back-end states for the front end's initial types, in the same order.
    /// </summary>
    private BaseState[] initial_;
    /// <summary>
    /// Active state per region, index i matching initial type i; same length as `initial_`, and
    /// null entries until the first entry.
    /// </summary>
    private BaseState[] position_;
    /// <summary>
    /// True while entry, update or an event run is in progress; `processInternal` queues instead of
    /// running while it is set.
    /// </summary>
    private bool process_ = false;
    private History history_;
    private NoTransition noTransition_;
    private ICompletionProcessor completionProcessor_;
    /// <summary>
    /// Set by StateFactory once any nested machine is created; after that `processInternal` skips
    /// the noTransition callback unless the call came straight from `process`.
    /// </summary>
    private bool includeMachine_;

    /// <summary>
    /// A deferred event, plus a flag that lets `dequeDefer` replay it even after a run that was not
    /// code 1.
    /// </summary>
    private class Defer
    {
      public bool ready_;
      public IEvent event_;

      public Defer(IEvent evt)
      {
        event_ = evt;
      }
    }

    /// <summary>
    /// Yields the direct child machines in `states_` and then the machine itself, one level only.
    /// </summary>
    internal class SubMachineEnumerable : IEnumerable<StateMachine>
    {
      private StateMachine machine_;

      public SubMachineEnumerable(StateMachine machine)
      {
        machine_ = machine;
      }

      public IEnumerator<StateMachine> GetEnumerator()
      {
        foreach (var element in machine_.states_)
        {
          var m = element as StateMachine;
          if (m != null)
            yield return m;
        }

        yield return machine_;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }

    /// <summary>
    /// Depth-first walk over all states: each nested machine's own states come before the machine,
    /// and the starting machine is yielded last. Example: root R holding leaf A and machine M with
    /// leaf B yields A, B, M, R when `states_` enumerates A before M.
    /// </summary>
    internal class RecursiveEnumerable : IEnumerable<BaseState>
    {
      private StateMachine machine_;

      public RecursiveEnumerable(StateMachine machine)
      {
        machine_ = machine;
      }

      public IEnumerator<BaseState> GetEnumerator()
      {
        return GetEnumeratorImpl(machine_);
      }

      private IEnumerator<BaseState> GetEnumeratorImpl(StateMachine scope)
      {
        foreach (var state in scope.states_)
        {
          var machine = state as StateMachine;
          if (machine != null)
          {
            foreach (var element in new RecursiveEnumerable(machine))
              yield return element;
          }
          else
            yield return state;
        }
        yield return scope;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }

    /// <summary>
    /// Same walk as RecursiveEnumerable, but over the active positions only, so it reflects where
    /// the machine currently is.
    /// </summary>
    internal class RecursivePositionEnumerable : IEnumerable<BaseState>
    {
      private StateMachine machine_;

      public RecursivePositionEnumerable(StateMachine machine)
      {
        machine_ = machine;
      }

      public IEnumerator<BaseState> GetEnumerator()
      {
        return GetEnumeratorImpl(machine_);
      }

      private IEnumerator<BaseState> GetEnumeratorImpl(StateMachine scope)
      {
        foreach (var position in scope.position_)
        {
          var machine = position as StateMachine;
          if (machine != null)
          {
            foreach (var element in new RecursivePositionEnumerable(machine))
              yield return element;
          }
          else
            yield return position;
        }
        yield return scope;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }

    /// <summary>
    /// Initial types and explicitly listed types are created before the edges, so edge endpoints
    /// reuse those cached instances. Deferral is registered only once every state exists, and
    /// initial states are then looked up by type. Throws NullReferenceException when an edge
    /// endpoint or an initial type yields no state.
    /// </summary>
    internal StateMachine(IFactory frontEndFactory, Type frontEndType) :
      base(frontEndFactory, frontEndType)
    {
      var frontEnd = frontEnd_ as IMachineDefine;
      var edges = frontEnd.translation();
      var factory = new StateFactory(this, frontEndFactory);

      bool hasNone = false;

      var initialTypes = frontEnd.initial();
      foreach (var type in initialTypes)
      {
        factory.apply(type);
      }

      foreach (var type in frontEnd.explicitCreation())
      {
        factory.apply(type);
      }

      foreach (var edge in edges)
      {
        var srcState = factory.apply(edge.source_);
        if (srcState == null) throw new System.NullReferenceException();

        var destState = factory.apply(edge.destination_);
        if (destState == null) throw new System.NullReferenceException();

        srcState.addRoute(this, destState, edge);
        // Any edge triggered by None switches on the real completion processor below.
        hasNone |= edge.event_ == typeof(None);
      }

      foreach (var state in states_)
      {
        state.registDefer();
      }

      // One region per initial type; entry fills `position_`.
      position_ = new BaseState[initialTypes.Length];
      initial_ = new BaseState[initialTypes.Length];

      for (int i = 0; i < position_.Length; ++i)
      {
        initial_[i] = getState(initialTypes[i]);
        if (initial_[i] == null) throw new System.NullReferenceException();
      }

      history_ = new History(initial_);

      var history = frontEnd.history();
      // Nested machines were built by the factory above and already own a history, so a deep hook
      // goes to each direct child and to this machine; a shallow one goes only to this machine.
      if (history.deep)
      {
        var subMachines = new SubMachineEnumerable(this);
        foreach (var machine in subMachines)
          machine.history_.addHook(history);
      }
      else
      {
        history_.addHook(history);
      }

      if (hasNone)
        completionProcessor_ = new CompletionProcessor(this);
      else
        completionProcessor_ = new NoopCompletionProcessor();

      // Looks up the front end's public `noTransition` method by name, for reflective calls when
      // an event fires nothing.
      noTransition_ = new NoTransition(frontEnd_, frontEnd_.GetType().GetMethod("noTransition"));
    }

    /// <summary>
    /// Must run before `process`, because `position_` holds nulls until the machine has been
    /// entered.
    /// </summary>
    public void start()
    {
      entry(new InitialEvent(), this);
    }

    public void start(IEvent evt)
    {
      entry(evt, this);
    }

    public void stop()
    {
      exit(new FinalEvent(), this);
    }

    public void stop(IEvent evt)
    {
      exit(evt, this);
    }

    /// <summary>
    /// Returns the combined `flow` code of the regions. It returns 1 when the event was queued
    /// because a run is in progress, and 0 when a region blocks it.
    /// </summary>
    public int process(IEvent evt)
    {
      return processInternal(evt, true);
    }

    public bool activeFlag<Flag>()
    {
      return activeFlag(typeof(Flag));
    }

    public R getState<R>() where R : IState
    {
      var state = getState(typeof(R));
      // Finds only direct states whose front-end type matches R exactly; returns default(R) when
      // there is none.
      return state == null ? default(R) : (R)state.frontEnd_;
    }

    /// <summary>
    /// Also searches nested machines and returns the first exact type match in RecursiveEnumerable
    /// order.
    /// </summary>
    public R getStateRecursive<R>() where R : IState
    {
      var enumerable = new RecursiveEnumerable(this);
      var frontEndType = typeof(R);
      var state = enumerable.FirstOrDefault(val => val.frontEnd_.GetType() == frontEndType);
      return state == null ? default(R) : (R)state.frontEnd_;
    }

    /// <summary>
    /// Swaps in a caller-made front-end object for the first state, at any depth, whose front end
    /// has exactly the same runtime type. No match leaves everything unchanged.
    /// </summary>
    public void setState(IState value)
    {
      var enumerable = new RecursiveEnumerable(this);
      var valueType = value.GetType();
      var state = enumerable.FirstOrDefault(val => val.frontEnd_.GetType() == valueType);
      if (state != null)
        state.frontEnd_ = value;
    }

    public void setStates(params IState[] values)
    {
      foreach (var value in values)
      {
        setState(value);
      }
    }

    internal void setPosition(BaseState state, int index)
    {
      position_[index] = state;
    }

    /// <summary>
    /// Index is a region number below the count of initial types; any other value throws from the
    /// array access.
    /// </summary>
    public object getPosition(int index)
    {
      return position_[index].frontEnd_;
    }

    internal IEnumerable<BaseState> Position { get { return position_; } }

    /// <summary>
    /// Checks only this machine's active states, by exact front-end type. InPositionRecursive also
    /// looks inside active nested machines and counts those machines themselves.
    /// </summary>
    public bool InPosition<R>()
    {
      var target = typeof(R);
      return null != position_.FirstOrDefault(val => val.frontEnd_.GetType() == target);
    }

    public bool InPositionRecursive<R>()
    {
      return null != new RecursivePositionEnumerable(this).FirstOrDefault(
        val => val.frontEnd_.GetType() == typeof(R)
        );
    }

    internal void enqueDefer(IEvent evt)
    {
      deferQueue_.Enqueue(new Defer(evt));
    }

    internal BaseState getState(Type frontEndType)
    {
      return states_.FirstOrDefault(val => val.frontEnd_.GetType() == frontEndType);
    }

    internal BaseState[] initial
    {
      get { return initial_; }
    }

    /// <summary>
    /// With `process_` set, events raised by Update callbacks are queued rather than run
    /// mid-update. One queued event is replayed afterwards, and that replay drains the rest.
    /// </summary>
    internal override void update(StateMachine parent)
    {
      process_ = true;

      base.update(this);
      foreach (var state in position_)
      {
        if (state != null) state.update(this);
      }
      process_ = false;

      dequeProcess();
    }

    /// <summary>
    /// A DirectEvent supplies its own starting positions and carries the real event inside;
    /// anything else starts from `initial_`. History may then replace those positions before any
    /// entry callback runs.
    /// </summary>
    internal override void entry(IEvent evt, StateMachine parent)
    {
      var directCall = evt as DirectEvent;
      if (directCall != null)
      {
        // Copying keeps `initial_` apart from `position_`, so later `setPosition` writes cannot
        // alter it.
        Array.Copy(directCall.initial, position_, position_.Length);
        evt = directCall.wrap;
      }
      else
      {
        Array.Copy(initial_, position_, position_.Length);
      }

      position_ = history_.entry(evt, position_);
      process_ = true;
      base.entry(evt, this);

      foreach (var state in position_)
      {
        state.entry(evt, this);
      }

      // Completion runs as after a handled event (argument true), and only once every region has
      // entered.
      completionProcessor_.process(true);
      process_ = false;

      // `process_` is already clear here, so a deferred event picked now runs at once instead of
      // being queued.
      dequeDefer(1);
      dequeProcess();
    }

    /// <summary>
    /// Regions exit before the machine's own exit callback, and history then records the positions
    /// being left.
    /// </summary>
    internal override void exit(IEvent evt, StateMachine parent)
    {
      foreach (var state in position_)
      {
        state.exit(evt, this);
      }

      base.exit(evt, this);

      history_.exit(position_);

      // 履歴が存在しない＝次回遷移で初期化なので遅延イベントもクリア
      if (!history_.contain(evt.GetType()))
      {
        deferQueue_.Clear();
      }
    }

    /// <summary>
    /// Runs the event through the inner regions first; the machine's own edge gets a try only when
    /// they do not return 1. Example: inner 2 with own 0 gives 2, inner 0 with own 1 gives 1, and
    /// inner 1 skips the own check.
    /// </summary>
    internal override int flow(IEvent evt, StateMachine parent, int index)
    {
      int ret = 0;

      int result = ret = processInternal(evt, false);
      if (result != 1)
      {
        int result_self = base.flow(evt, parent, index);
        ret = (result_self == 0 && ret == 2) ? 2 : result_self;
      }

      return ret;
    }

    internal int processInternal(IEvent evt, bool directCall)
    {
      int ret = 0;

      // A blocked event is dropped, not queued, and reports 0.
      if (block(evt)) return ret;

      if (process_)
      {
        // 再帰的な入れ子をキュー経由で処理
        processQueue_.Enqueue(evt);
        ret = 1;
      }
      else
      {
        process_ = true;

        // Codes are OR-ed together, so regions returning 1 and 0 give 1, while 1 and 2 give 3.
        for (int i = 0; i < position_.Length; ++i)
        {
          ret |= position_[i].flow(evt, this, i);
        }

        // 状態が入れ子になっている場合、下位状態は処理を発火、上位状態はイベント未発火で処理をコールしている。
        // その為、状態機械としての特殊処理(defar, noTransition)は、下位状態の発火状態で上位状態は以下の処理を除外。
        // 例外として、明示的に状態機械のflowメソッドをコールした時のみは処理を行う。
        if (!includeMachine_ || directCall)
        {
          // Every active state is reported, one call each.
          if (ret == 0)
          {
            foreach (var state in position_)
            {
              noTransition_.invoke(evt, this, state);
            }
          }
        }
        // Completion gets true only when the combined code is exactly 1.
        completionProcessor_.process(ret == 1);

        // `process_` is still set here, so a deferred event chosen now goes into `processQueue_`
        // and is replayed by `dequeProcess` below.
        dequeDefer(ret);

        process_ = false;
        dequeProcess();
      }

      return ret;
    }

    /// <summary>
    /// With processEvent 1, every waiting entry is marked ready and the oldest is replayed.
    /// Otherwise only the oldest entry already marked ready is taken out, and the queue is rebuilt
    /// without it. An empty queue, or no ready entry, replays nothing. Example: queue [e1, e2]
    /// after a code-1 run replays e1 and leaves e2 ready, so the next run, whatever its code,
    /// replays e2.
    /// </summary>
    internal void dequeDefer(int processEvent)
    {
      // defer(遅延)処理
      //  defer有り状態を抜けた場合、遅延イベントキューのいずれかのイベントが状態機械へ投げられる。
      //   遅延状態に移行したときのイベント、または遷移イベント以外を投げた場合は、遅延キューの有効(ready_)を立てる。
      //   状態遷移したイベントがイベント処理で貯めたキュー処理順に前後するのを回避する為。
      //   有効になった継ぎの処理から遅延イベントをdeque開始。
      if (0 < deferQueue_.Count)
      {
        Defer top = null;
        if (processEvent == 1)
        {
          // 状態遷移していたら、手前にイベントがあるので、現在の遅延はコール順に実装する。
          foreach (var defer in deferQueue_)
          {
            defer.ready_ = true;
          }
          top = deferQueue_.Dequeue();
        }
        else
        {
          // ユーザーの異常な呼び出しによる呼び出し不可状態を防止
          top = deferQueue_.FirstOrDefault(val => val.ready_);
          if (top != null)
            deferQueue_ = new Queue<Defer>(deferQueue_.Where(val => val != top));
        }

        if (top != null)
          process(top.event_);
      }
    }

    internal void dequeProcess()
    {
      // イベント処理
      if (0 < processQueue_.Count)
      {
        process(processQueue_.Dequeue());
      }
    }

    /// <summary>
    /// True when any active region blocks the event.
    /// </summary>
    internal override bool block(IEvent evt)
    {
      return position_.Any(val => val.block(evt));
    }

    /// <summary>
    /// The flag counts as active when this machine or any active region reports it; nested machines
    /// recurse through this same override.
    /// </summary>
    internal override bool activeFlag(Type flagType)
    {
      return base.activeFlag(flagType)
        || (null != position_.FirstOrDefault(val => val.activeFlag(flagType)));
    }

    /// <summary>
    /// Appends one line per machine marked M and one per leaf marked S, indented one tab per depth
    /// level. Example: root R sitting in leaf A gives "M R\n\tS A\n".
    /// </summary>
    internal void BuildHierarchy(ref string context, int depth)
    {
      string prefix = string.Empty;
      for (int i = 0; i < depth; ++i)
        prefix += "\t";

      context += prefix + "M " + frontEnd_.ToString() + "\n";
      prefix += "\t";

      foreach (var state in Position)
      {
        var machine = state as StateMachine;
        if (machine != null)
        {
          machine.BuildHierarchy(ref context, depth + 1);
        }
        else
        {
          context += prefix + "S " + state.frontEnd_.ToString() + "\n";
        }
      }
    }

    /// <summary>
    /// Creates back-end states for front-end types through the StateVisitor dispatch, keeping one
    /// instance per key type.
    /// </summary>
    internal class StateFactory :
      StateVisitor<BaseState>
    {
      private StateMachine context_;
      private IFactory frontEndFactory_;
      Dictionary<Type, BaseState> cache_ = new Dictionary<Type, BaseState>();

      public StateFactory(StateMachine context, IFactory frontEndFactory)
      {
        context_ = context;
        frontEndFactory_ = frontEndFactory;
      }

      protected override BaseState visitStateMachine(Type derived)
      {
        // Marks the parent as holding a nested machine, even when the cached instance is returned.
        context_.includeMachine_ = true;
        return create(derived, typeof(StateMachine<>).MakeGenericType(derived), new object[] { frontEndFactory_ });
      }

      protected override BaseState visitEntryPseudoState(Type derived, int index)
      {
        return create(derived, typeof(EntryPseudoState), new object[] { frontEndFactory_, derived, index });
      }

      protected override BaseState visitExitPseudoState(Type derived, Type postEvent)
      {
        return create(derived, typeof(ExitPseudoState), new object[] { frontEndFactory_, derived, postEvent });
      }

      protected override BaseState visitInterruptState(Type derived, Type endInterruptEvent)
      {
        return create(derived, typeof(InterruptState), new object[] { frontEndFactory_, derived, endInterruptEvent });
      }

      protected override BaseState visitTerminateState(Type derived)
      {
        return create(derived, typeof(TerminateState), new object[] { frontEndFactory_, derived });
      }

      protected override BaseState visitState(Type derived)
      {
        return create(derived, typeof(State), new object[] { frontEndFactory_, derived });
      }

      protected override BaseState visitEntryPoint(Type derived, Type machineType, Type state)
      {
        return visitStateMachine(machineType);
      }

      protected override BaseState visitExitPoint(Type derived, Type machineType, Type exitPseudoType)
      {
        var child = visitStateMachine(machineType) as StateMachine;
        var exitPseudo = child.getState(exitPseudoType) as ExitPseudoState;
        // Events posted by the child's exit pseudo state are pushed into this parent machine.
        exitPseudo.forward_ = (IEvent evt) => context_.process(evt);
        return child;
      }

      protected override BaseState visitDirect(Type derived, Type machine, Type[] states)
      {
        return visitStateMachine(machine);
      }

      /// <summary>
      /// The key is the front-end type given to the visit, so repeated endpoints share one state,
      /// and each new state is added to `states_`. The NonPublic binding reaches the internal
      /// constructors.
      /// </summary>
      protected BaseState create(Type key, Type type, object[] args)
      {
        BaseState state = null;
        if (!cache_.TryGetValue(key, out state))
        {
          state = (BaseState)Activator.CreateInstance(type, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, args, null);
          cache_.Add(key, state);
          context_.states_.Add(state);
        }
        return state;
      }
    }
  }

  /// <summary>
  /// Typed entry point that fixes the front-end definition type.
  /// </summary>
  public sealed class StateMachine<Fsm> : StateMachine
  {
    public StateMachine(IFactory factory) : base(factory, typeof(Fsm)) { }

    /// <summary>
    /// Front-end objects come from SimpleFactory, so each one is newly constructed.
    /// </summary>
    public StateMachine() : base(new SimpleFactory(), typeof(Fsm)) { }

    /// <summary>
    /// The given args construct the root front end, which is then cached; other states are created
    /// fresh through CacheFactory.
    /// </summary>
    public StateMachine(params object[] args) : base(new CacheFactory(typeof(Fsm), args), typeof(Fsm)) { }

    public Fsm frontEnd
    {
      get { return (Fsm)frontEnd_; }
    }

    public void update()
    {
      update(this);
    }

    /// <summary>
    /// Searches the direct children and this machine itself, so getSubMachine&lt;Fsm&gt;() returns
    /// this.
    /// </summary>
    public StateMachine<Other> getSubMachine<Other>()
    {
      var subMachines = new SubMachineEnumerable(this);
      return subMachines.FirstOrDefault(val => val.GetType() == typeof(StateMachine<Other>)) as StateMachine<Other>;
    }

    /// <summary>
    /// Returns the active hierarchy text built by BuildHierarchy.
    /// </summary>
    public override string ToString()
    {
      string ret = string.Empty;
      BuildHierarchy(ref ret, 0);
      return ret;
    }
  }
}
