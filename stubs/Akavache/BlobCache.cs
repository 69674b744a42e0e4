// Stand-in for the Akavache and Akavache.Sqlite3 packages (not served here): each cache keeps its
// objects by key as JSON in one file, under the local application-data folder of
// BlobCache.ApplicationName (or the folder that the ESERVICE_CACHE_DIR environment variable
// names), so what the app stores survives a restart, as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Akavache
{
	public interface IBlobCache : IDisposable
	{
		IObservable<Unit> InvalidateAll();
	}

	public static class BlobCache
	{
		static IBlobCache localMachine, userAccount;

		public static string ApplicationName { get; set; }

		public static void EnsureInitialized()
		{
		}

		public static IBlobCache LocalMachine
		{
			get { return localMachine ?? (localMachine = new Sqlite3.SQLitePersistentBlobCache("LocalMachine")); }
		}

		public static IBlobCache UserAccount
		{
			get { return userAccount ?? (userAccount = new Sqlite3.SQLitePersistentBlobCache("UserAccount")); }
		}
	}

	public static class JsonSerializationMixin
	{
		static Sqlite3.SQLitePersistentBlobCache Store(IBlobCache cache) => (Sqlite3.SQLitePersistentBlobCache)cache;

		/// <summary>Fails with KeyNotFoundException when nothing is stored under the key.</summary>
		public static IObservable<T> GetObject<T>(this IBlobCache cache, string key)
		{
			var entry = Store(cache).Get(key);
			return entry == null
				? Observable.Throw<T>(new KeyNotFoundException("The given key '" + key + "' was not present in the cache."))
				: Observable.Defer(() => Observable.Return(entry.Value.ToObject<T>()));
		}

		public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value)
		{
			Store(cache).Set(key, value == null ? JValue.CreateNull() : JToken.FromObject(value));
			return Observable.Return(Unit.Default);
		}

		public static IObservable<Unit> InvalidateObject<T>(this IBlobCache cache, string key)
		{
			Store(cache).Remove(key);
			return Observable.Return(Unit.Default);
		}

		/// <summary>
		/// Gives the stored object first, if there is one that can be read, then fetches, stores
		/// and gives the fresh one when there was none or when fetchPredicate says the stored one
		/// is stale.
		/// </summary>
		public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null)
		{
			var entry = Store(cache).Get(key);
			var fetch = Observable.FromAsync(fetchFunc).Do(fresh => cache.InsertObject(key, fresh));
			T value;
			try { value = entry == null ? default(T) : entry.Value.ToObject<T>(); }
			catch (Exception) { entry = null; value = default(T); }
			if (entry == null)
				return fetch;
			var stored = Observable.Return(value);
			return fetchPredicate == null || fetchPredicate(entry.Created) ? stored.Concat(fetch) : stored;
		}
	}

	public class CacheEntry
	{
		public DateTimeOffset Created { get; set; }
		public JToken Value { get; set; }
	}
}

namespace Akavache.Sqlite3
{
	public class SQLitePersistentBlobCache : IBlobCache
	{
		readonly string file;
		readonly Dictionary<string, CacheEntry> entries;

		public SQLitePersistentBlobCache(string name)
		{
			var folder = Environment.GetEnvironmentVariable("ESERVICE_CACHE_DIR");
			if (string.IsNullOrEmpty(folder))
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
					BlobCache.ApplicationName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache");
			Directory.CreateDirectory(folder);
			file = Path.Combine(folder, name + ".json");
			entries = File.Exists(file)
				? JsonConvert.DeserializeObject<Dictionary<string, CacheEntry>>(File.ReadAllText(file))
				: new Dictionary<string, CacheEntry>();
		}

		internal CacheEntry Get(string key)
		{
			lock (entries)
				return entries.TryGetValue(key, out var entry) ? entry : null;
		}

		internal void Set(string key, JToken value)
		{
			lock (entries)
			{
				entries[key] = new CacheEntry { Created = DateTimeOffset.Now, Value = value };
				Save();
			}
		}

		internal void Remove(string key)
		{
			lock (entries)
				if (entries.Remove(key))
					Save();
		}

		public IObservable<Unit> InvalidateAll()
		{
			lock (entries)
			{
				entries.Clear();
				Save();
			}
			return Observable.Return(Unit.Default);
		}

		void Save() => File.WriteAllText(file, JsonConvert.SerializeObject(entries));

		public void Dispose()
		{
		}
	}
}
