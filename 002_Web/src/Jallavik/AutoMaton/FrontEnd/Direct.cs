/*
 * Marker types with no members, used as edge destinations that name a machine and one to four of
 * its states. The constraints tie those states to that machine. Helper.isDirect recognises their
 * generic definitions, and the back end builds the named machine for them.
 */
namespace Jallavik.AutoMaton.FrontEnd
{
  using Jallavik.AutoMaton.BackEnd;

  public sealed class Direct<Machine, State0> : IDestination
    where Machine :
      IMachineDefine
    where State0 :
      IState<Machine>
  {
  }

  public sealed class Direct<Machine, State0, State1> : IDestination
    where Machine :
      IMachineDefine
    where State0 :
      IState<Machine>
    where State1 :
      IState<Machine>
  {
  }

  public sealed class Direct<Machine, State0, State1, State2> : IDestination
    where Machine :
      IMachineDefine
    where State0 :
      IState<Machine>
    where State1 :
      IState<Machine>
    where State2 :
      IState<Machine>
  {
  }

  public sealed class Direct<Machine, State0, State1, State2, State3> : IDestination
    where Machine :
      IMachineDefine
    where State0 :
      IState<Machine>
    where State1 :
      IState<Machine>
    where State2 :
      IState<Machine>
    where State3 :
      IState<Machine>
  {
  }
}
