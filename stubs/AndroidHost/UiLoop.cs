// Part of the Android host's stand-in: the phone's main (UI) thread, one loop that runs
// everything posted to it, with a SynchronizationContext so that awaits come back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace AndroidHost
{
	public class UiLoop : SynchronizationContext
	{
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		readonly Thread thread;
		int busy;

		public UiLoop()
		{
			thread = new Thread(Run) { IsBackground = true, Name = "UI" };
			thread.Start();
		}

		public bool IsUiThread => Thread.CurrentThread == thread;

		/// <summary>Time of the last work the loop did; a screen is settled once this is old enough.</summary>
		public DateTime LastActivity { get; private set; } = DateTime.UtcNow;

		public bool IsIdle => queue.Count == 0 && busy == 0;

		public void Post(Action action)
		{
			LastActivity = DateTime.UtcNow;
			queue.Add(action);
		}

		public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

		public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

		/// <summary>Runs the function on the loop and waits for its result.</summary>
		public T Invoke<T>(Func<T> func)
		{
			if (IsUiThread)
				return func();
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try { result = func(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				throw new AggregateException(error);
			return result;
		}

		public void Invoke(Action action) => Invoke(() => { action(); return 0; });

		public event Action<Exception> UnhandledException;

		void Run()
		{
			SetSynchronizationContext(this);
			foreach (var action in queue.GetConsumingEnumerable())
			{
				Interlocked.Increment(ref busy);
				try { action(); }
				catch (Exception e) { UnhandledException?.Invoke(e); }
				finally
				{
					Interlocked.Decrement(ref busy);
					LastActivity = DateTime.UtcNow;
				}
			}
		}
	}
}
