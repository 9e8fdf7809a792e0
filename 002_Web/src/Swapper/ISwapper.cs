namespace Swapper
{
	/// <summary>
	/// Exchanges contents with another object of the same type.
	/// </summary>
	public interface ISwapper<T>
	{
		void Swap(T other);
	}
}
