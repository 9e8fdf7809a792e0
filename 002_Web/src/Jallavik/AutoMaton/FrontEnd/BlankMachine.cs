/*
 * Definition of a machine with no edges and one internal State as its only initial region, so it
 * reacts to no event by itself.
 */
namespace Jallavik.AutoMaton.FrontEnd
{

  // 自身もイベント処理はしない。
  // サブステートマシンは、必ず小ステートマシンを設置する事。
	public class BlankMachine<Fsm> : StateMachine<Fsm>
  {
		public BlankMachine()
		{
		}

    public override Jallavik.AutoMaton.FrontEnd.Edge[] translation()
    {
      return new Jallavik.AutoMaton.FrontEnd.Edge[] { };
    }

    public override System.Type[] initial()
    {
      return TypeList.make<State>();
    }

    internal class State : Jallavik.AutoMaton.FrontEnd.State<BlankMachine<Fsm>>
    {
      public State()
      {
      }
    }
	}

}
