/*
 * Factory contract that creates an object for a given runtime Type.
 */
using System;

namespace Jallavik.AutoMaton.FrontEnd
{
	public interface IFactory {
		object create(Type type);
	}
}
