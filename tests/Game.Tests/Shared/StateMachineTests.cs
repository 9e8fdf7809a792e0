/*
 * Builds a two-state machine on the AutoMaton library and checks that events move it only along
 * declared edges. End is ignored in Setup, Start moves it to Play, End moves it back, and Play's
 * entry hook runs once.
 */
using System;
using Jallavik.AutoMaton;
using Jallavik.AutoMaton.FrontEnd;
using Xunit;

public class StateMachineTests
{
    // Shaped like BattleTester.Machine: two states that events move between.
    public class Start : IEvent { }
    public class End : IEvent { }

    public class TesterMachine : StateMachine<TesterMachine>
    {
        /// <summary>
        /// Counts entries into Play; the back-end reaches this front end through frontEnd.
        /// </summary>
        public int entries_;
        public override Type[] initial() { return Jallavik.TypeList.make<Setup>(); }
        public override Edge[] translation()
        {
            // Each edge reads from-state, event, to-state; an event with no edge from the current
            // state leaves the machine where it is.
            return new Edge[] { edge<Setup, Start, Play>(), edge<Play, End, Setup>() };
        }
    }

    public class Setup : State<TesterMachine> { }

    public class Play : State<TesterMachine>
    {
        public override void onEntry(IEvent evt, Jallavik.AutoMaton.BackEnd.StateMachine<TesterMachine> machine)
        {
            machine.frontEnd.entries_++;
        }
    }

    [Fact]
    public void EventsMoveTheMachineAlongItsEdges()
    {
        // The back-end machine is made from the front-end type, and start puts it in the initial
        // state before any event is processed.
        var machine = new Jallavik.AutoMaton.BackEnd.StateMachine<TesterMachine>();
        machine.start();
        Assert.True(machine.InPosition<Setup>());
        machine.process(new End());
        Assert.True(machine.InPosition<Setup>());
        machine.process(new Start());
        Assert.True(machine.InPosition<Play>());
        machine.process(new End());
        Assert.True(machine.InPosition<Setup>());
        Assert.Equal(1, machine.frontEnd.entries_);
    }
}
