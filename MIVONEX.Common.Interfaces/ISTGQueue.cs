/*
 * Declares a named queue that puts and gets items of T.
 */
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces
{
	public interface ISTGQueue<T>
	{
        string Name { get; }
		void Put(T queuedItem);
		T Get();
	}
}
