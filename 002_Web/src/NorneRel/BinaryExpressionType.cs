/*
 * Arithmetic operators for binary expressions, auto-numbered from Add at zero.
 */
namespace NorneRel
{
	public enum BinaryExpressionType
	{
		Add,
		Subtract,
		Multiply,
		Divide,
		Modulo
	}
}
