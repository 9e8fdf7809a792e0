/*
 * Exception type that adds no members to Exception.
 */
using System;

namespace Jallavik.AutoMaton.FrontEnd
{
  public class InitialException : Exception
  {
  }

}
