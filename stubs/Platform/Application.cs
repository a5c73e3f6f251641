// Stand-in for the phone platform's System.Windows.Application: resources of the application
// package are read from files beside the running program.
using System;
using System.IO;
using System.Windows.Resources;

namespace System.Windows
{
	public static class Application
	{
		public static StreamResourceInfo GetResourceStream(Uri uriResource)
		{
			string relative = uriResource.IsAbsoluteUri ? uriResource.LocalPath : uriResource.OriginalString;
			string path = Path.Combine(AppContext.BaseDirectory, relative.TrimStart('/'));
			return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path)) : null;
		}
	}

	/// <summary>Stand-in for the platform's UI object base; it only carries its dispatcher.</summary>
	public class DependencyObject
	{
		public Threading.Dispatcher Dispatcher { get; } = new Threading.Dispatcher();
	}
}

namespace System.Windows.Resources
{
	/// <summary>Stand-in for the platform's resource record.</summary>
	public class StreamResourceInfo
	{
		public StreamResourceInfo(Stream stream)
		{
			Stream = stream;
		}

		public Stream Stream { get; }
	}
}
