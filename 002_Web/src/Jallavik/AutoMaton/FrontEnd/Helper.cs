/*
 * Recognises the framework's front-end bases and marker types by comparing against their open
 * generic definitions. The argument must itself be a definition: a closed type such as State<Foo>,
 * or a user subclass, gives false, so a caller passes something like the result of
 * GetGenericTypeDefinition.
 */
namespace Jallavik.AutoMaton.FrontEnd
{
  using System;

  public class Helper
  {
    public Helper()
    {
    }

    public static bool isEntryPseudoState(Type type)
    {
      // True for any of the four entry pseudo state bases, whatever their index.
      return
        (type == typeof(EntryPseudoState0<>)) ||
        (type == typeof(EntryPseudoState1<>)) ||
        (type == typeof(EntryPseudoState2<>)) ||
        (type == typeof(EntryPseudoState3<>));
    }

    public static bool isExitPseudoState(Type type)
    {
      return (type == typeof(ExitPseudoState<,>));
    }

    public static bool isEntryPoint(Type type)
    {
      return (type == typeof(EntryPoint<,>));
    }

    public static bool isExitPoint(Type type)
    {
      return (type == typeof(ExitPoint<,>));
    }

    public static bool isDirect(Type type)
    {
      // Covers Direct with one to four states.
      return
        (type == typeof(Direct<,>)) ||
        (type == typeof(Direct<,,>)) ||
        (type == typeof(Direct<,,,>)) ||
        (type == typeof(Direct<,,,,>));
    }

    public static bool isInterrupt(Type type)
    {
      return (type == typeof(InterruptState<,>));
    }

    public static bool isTerminate(Type type)
    {
      return (type == typeof(TerminateState<>));
    }

    public static bool isState(Type type)
    {
      return (type == typeof(State<>));
    }
  }
}
