/*
 * Signals a machine description that cannot be built into back-end objects.
 */
namespace Jallavik.AutoMaton.BackEnd
{
    public class BuildException : System.Exception
    {
        public BuildException () : base () {}
    }
}
