// Stand-in for the phone platform's System.Windows.Threading.Dispatcher: with no UI thread here,
// work handed to it runs on the thread pool.
using System.Threading;

namespace System.Windows.Threading
{
	public class Dispatcher
	{
		public void BeginInvoke(Action action)
		{
			ThreadPool.QueueUserWorkItem(_ => action());
		}
	}
}
