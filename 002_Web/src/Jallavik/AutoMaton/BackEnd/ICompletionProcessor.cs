/*
 * Callback contract that receives, as a bool, whether an event was handled.
 */
namespace Jallavik.AutoMaton.BackEnd
{
	interface ICompletionProcessor
	{
		void process(bool handled);
	}
}
