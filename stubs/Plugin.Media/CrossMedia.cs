// Stand-in for the Xam.Plugin.Media package (the phone's photo gallery, not served here): the
// "picked" photo is the file that the ESERVICE_PICK_FILE environment variable names; with none
// set the pick is cancelled (null), as when the user backs out of the gallery.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
	public interface IMedia
	{
		Task<MediaFile> PickPhotoAsync();
	}

	public class MediaFile : IDisposable
	{
		public MediaFile(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public Stream GetStream() => File.OpenRead(Path);

		public void Dispose()
		{
		}
	}
}

namespace Plugin.Media
{
	public static class CrossMedia
	{
		public static IMedia Current { get; } = new Gallery();

		class Gallery : IMedia
		{
			public Task<MediaFile> PickPhotoAsync()
			{
				var path = Environment.GetEnvironmentVariable("ESERVICE_PICK_FILE");
				return Task.FromResult(string.IsNullOrEmpty(path) ? null : new MediaFile(System.IO.Path.GetFullPath(path)));
			}
		}
	}
}
