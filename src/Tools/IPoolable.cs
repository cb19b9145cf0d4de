namespace Rentetor.Tools
{
	/// <summary>
	/// An element kept by a pooler: Prepare runs once when it is made, ResetElement each time it is
	/// given back.
	/// </summary>
	public interface IPoolable
	{
		void Prepare();

		void ResetElement();
	}
}
