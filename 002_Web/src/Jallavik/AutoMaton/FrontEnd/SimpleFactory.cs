/*
 * Front-end factory that builds a fresh object for every request and keeps nothing.
 */
using System;
using System.Reflection;

namespace Jallavik.AutoMaton.FrontEnd
{

  public class SimpleFactory :
    IFactory
  {
    public SimpleFactory()
    {
    }

    public object create(Type type)
    {
      // Needs a public parameterless constructor; otherwise Activator throws.
      return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public, null, new object[] { }, null);
    }
  }

}
