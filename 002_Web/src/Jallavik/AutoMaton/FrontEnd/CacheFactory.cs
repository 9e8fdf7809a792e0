/*
 * Supplies front-end objects by exact type, preferring instances handed in beforehand. Objects
 * given to the constructor or to `cache` are returned for their own type on every call, while any
 * other type gets a new instance on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Jallavik.AutoMaton.FrontEnd
{

  public class CacheFactory :
    IFactory
  {
    private HashSet<object> cache_ = new HashSet<object>();

    public CacheFactory()
    {
    }

    public CacheFactory(Type type, params object[] args)
    {
      cache_.Add(createInstance(type, args));
    }

    public object create(Type type)
    {
      // >> typeの型の HashSet cache_ から val.GetType() == type のインスタンスを(最初に見つかった物でもよいから)延べる。
      var value = cache_.FirstOrDefault(val => val.GetType() == type);

      // みつからなかったら typeの型で new してかえす(※ cache_ には格納しない)
      if (value == null)
      {
        // Uses only a public parameterless constructor, so a type without one makes Activator
        // throw. The new object is not stored, so each call yields a different instance.
        value = createInstance(type, new object[] { });
      }
      return value;
    }

    // Import object instance into fsm frontEnd
    public CacheFactory cache<Fsm>(IState<Fsm> state)
    {
      // Returns itself for chaining; adding the same object twice has no effect on the HashSet.
      cache_.Add(state);
      return this;
    }

    private object createInstance(Type type, object[] args)
    {
      return Activator.CreateInstance(
        type,
        BindingFlags.Public | BindingFlags.Instance,
        null,
        args,
        null
        );
    }
  }

}
