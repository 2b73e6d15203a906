// The device engine (no Android counterpart): the UI thread with its message queue, the state of the stand-in host
// (activity stack, open windows, what the device was told), and the record of what happened for the device to print.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Activity = Android.App.Activity;

namespace AndroidHost
{
    /// <summary>The UI thread: one message queue; its SynchronizationContext counts outstanding async void operations.</summary>
    internal sealed class UiLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread _thread;
        private int _pending, _operations;

        public UiLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == _thread;
        public bool Idle => Volatile.Read(ref _pending) == 0 && Volatile.Read(ref _operations) == 0;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);
        public override SynchronizationContext CreateCopy() => this;

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (d, state) in _queue.GetConsumingEnumerable())
            {
                try { d(state); }
                catch (Exception e) { Host.Crash(e); }
                finally { Interlocked.Decrement(ref _pending); }
            }
        }
    }

    /// <summary>A background thread of the app (where Firebase delivers messages): pool threads whose async void
    /// errors are reported instead of ending the process.</summary>
    internal sealed class WorkerContext : SynchronizationContext
    {
        private int _pending;
        public bool Idle => Volatile.Read(ref _pending) == 0;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                SetSynchronizationContext(this);
                try { d(state); }
                catch (Exception e) { Host.Crash(e); }
                finally { SetSynchronizationContext(null); Interlocked.Decrement(ref _pending); }
            });
        }

        public override void OperationStarted() => Interlocked.Increment(ref _pending);
        public override void OperationCompleted() => Interlocked.Decrement(ref _pending);
        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>A window above the activity: a dialog, a popup or a snackbar.</summary>
    internal interface IHostWindow
    {
        string Kind { get; }
        string Text { get; }
        /// <summary>The context that shows it; an activity's windows go when the activity is destroyed.</summary>
        Context Owner { get; }
        View Content { get; }
        bool Modal { get; }
        /// <summary>Back pressed while it is on top; false when it does not react.</summary>
        bool Back();
        /// <summary>Presses one of its buttons (-1 positive, -2 negative, -3 neutral); false when it has none such.</summary>
        bool Press(int which);
    }

    internal static class Host
    {
        public static readonly UiLoop Ui = new UiLoop();
        public static readonly WorkerContext Worker = new WorkerContext();
        public static Assembly AppAssembly;
        public static string DataDir;
        public static Application Application;
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<IHostWindow> Windows = new List<IHostWindow>();
        public static readonly Dictionary<View, View> Focus = new Dictionary<View, View>();
        public static bool Killed, KeyboardShown;
        public static string PackageName = "com.cynelin.co.app";

        // What the device was told.
        public static string PickedFile;
        public static (string Email, string Name) GoogleAccount;
        public static (string Email, string First, string Last) LinkedInAccount;

        private static readonly ConcurrentQueue<string> _events = new ConcurrentQueue<string>();
        private static int _work, _http;

        public static Activity Top { get { lock (Stack) return Stack.LastOrDefault(); } }

        public static void Post(Action action) => Ui.Post(_ => action(), null);

        public static void RunOnUi(Action action)
        {
            if (Ui.IsUiThread) action(); else Post(action);
        }

        /// <summary>Runs on the UI thread and waits for it; an exception of the app's code is reported. False when the UI
        /// thread did not get to it in time (the app does not respond; the action stays queued).</summary>
        public static bool Invoke(Action action, TimeSpan timeout)
        {
            if (Ui.IsUiThread) { action(); return true; }
            var done = new ManualResetEventSlim();
            Post(() => { try { action(); } catch (Exception e) { Crash(e); } finally { done.Set(); } });
            return done.Wait(timeout);
        }

        public static void Event(string line) => _events.Enqueue(line.Replace("\r", "").Replace("\n", "\\n"));

        public static List<string> TakeEvents()
        {
            var list = new List<string>();
            while (_events.TryDequeue(out var e)) list.Add(e);
            return list;
        }

        /// <summary>An exception escaped the app's code: Android raises it to the app's handler; here it is also printed.</summary>
        public static void Crash(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            if (e is AggregateException a && a.InnerExceptions.Count == 1) e = a.InnerException;
            Event($"error: {e.GetType().Name}: {e.Message.Split('\n')[0].Trim()}");
            Console.Error.WriteLine(e);
            try { Android.Runtime.AndroidEnvironment.Raise(e); }
            catch (Exception inner) { Console.Error.WriteLine("handler failed: " + inner); }
        }

        /// <summary>The app's process is killed: the device reports it and takes no more commands.</summary>
        public static void Kill()
        {
            Killed = true;
            Event("process: killed");
        }

        public static void BeginWork() => Interlocked.Increment(ref _work);
        public static void EndWork() => Interlocked.Decrement(ref _work);

        /// <summary>Nothing queued or running on the UI thread, no async void pending, no host work or HTTP request in flight.</summary>
        public static bool CoreIdle => Ui.Idle && Worker.Idle && Volatile.Read(ref _work) == 0 && Volatile.Read(ref _http) == 0;

        /// <summary>A loading message is on top (not under a dialog that waits for the user).</summary>
        public static bool LoadingShown { get { lock (Windows) return Windows.LastOrDefault()?.Kind == "loading"; } }

        public static List<IHostWindow> OpenWindows() { lock (Windows) return Windows.ToList(); }
        public static void Open(IHostWindow w) { lock (Windows) if (!Windows.Contains(w)) Windows.Add(w); }
        public static void Close(IHostWindow w) { lock (Windows) Windows.Remove(w); }

        /// <summary>A destroyed activity's windows are taken away with it (Android logs them as leaked).</summary>
        public static void CloseWindowsOf(Activity activity) { lock (Windows) Windows.RemoveAll(w => w.Owner == activity); }

        /// <summary>Counts the app's HTTP requests in flight (HttpClient reports each start and stop).</summary>
        public static void WatchHttp()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name != "HttpHandlerDiagnosticListener") return;
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _http);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref _http);
                }), (name, a, b) => true);
            }));
        }

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _next;
            public Observer(Action<T> next) { _next = next; }
            public void OnNext(T value) => _next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
