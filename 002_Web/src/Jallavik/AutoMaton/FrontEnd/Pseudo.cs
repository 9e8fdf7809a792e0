/*
 * Marker types for sub-machine pseudo states: EntryPoint is an edge destination that enters
 * through an entry pseudo state, and ExitPoint is a source that leaves through an exit pseudo
 * state.
 */
namespace Jallavik.AutoMaton.FrontEnd
{
  using Jallavik.AutoMaton.BackEnd;

  public sealed class EntryPoint<Machine, State> : IDestination
    where Machine : IMachineDefine
    where State : IEntryPseudoState
  {
  }

  public sealed class ExitPoint<Machine, State> : ISource
    where Machine : IMachineDefine
    where State : IExitPseudoState
  {
  }
}
