/*
 * Machine definition contract supplying edges, initial state types, history setting and
 * explicit-creation types.
 */
using System;

namespace Jallavik.AutoMaton.FrontEnd
{
	public interface IMachineDefine {
		Edge[] translation();
		Type[] initial();
		History history();
		Type[] explicitCreation();
	}
}
