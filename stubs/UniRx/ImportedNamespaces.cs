// Stand-in for the UniRx.Async and UniRx.Operators namespaces: the game imports them and uses nothing in them.
namespace UniRx.Async { }
namespace UniRx.Operators { }
