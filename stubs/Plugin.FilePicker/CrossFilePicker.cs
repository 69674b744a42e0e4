// Stand-in for the Xamarin.Plugin.FilePicker package (the phone's document picker, not served
// here): the "picked" document is the file that the ESERVICE_PICK_FILE environment variable
// names; with none set the pick is cancelled (null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
	public interface IFilePicker
	{
		Task<FileData> PickFile();
	}

	public class FileData
	{
		public FileData(string filePath)
		{
			FilePath = filePath;
		}

		public string FilePath { get; }

		public Stream GetStream() => File.OpenRead(FilePath);
	}
}

namespace Plugin.FilePicker
{
	public static class CrossFilePicker
	{
		public static IFilePicker Current { get; } = new Picker();

		class Picker : IFilePicker
		{
			public Task<FileData> PickFile()
			{
				var path = Environment.GetEnvironmentVariable("ESERVICE_PICK_FILE");
				return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileData(Path.GetFullPath(path)));
			}
		}
	}
}
