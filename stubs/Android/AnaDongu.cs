// Part of the device stand-in: the phone's main (UI) thread and its message loop.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android
{
    /// <summary>
    /// One thread running posted work in order, with its SynchronizationContext; it counts the
    /// queued work and the running async void handlers so the device can tell when the app is idle.
    /// </summary>
    public class AnaDongu : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> kuyruk = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int bekleyenIs;
        int calisanIslem;

        public event Action<Exception> HataOldu;

        public AnaDongu()
        {
            thread = new Thread(Calis) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool AnaIsParcacigindaMi => Thread.CurrentThread == thread;
        public int BekleyenIs => Volatile.Read(ref bekleyenIs);
        public int CalisanIslem => Volatile.Read(ref calisanIslem);

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref bekleyenIs);
            if (!kuyruk.IsAddingCompleted)
                kuyruk.Add((d, state));
        }

        /// <summary>
        /// The base Send runs the callback on the caller's thread; this one runs it on the loop
        /// thread, blocks until it finishes, and rethrows its exception.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (AnaIsParcacigindaMi)
            {
                d(state);
                return;
            }
            Exception hata = null;
            using (var bitti = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { hata = e; }
                    finally { bitti.Set(); }
                }, null);
                bitti.Wait();
            }
            if (hata != null)
                throw hata;
        }

        public override void OperationStarted() => Interlocked.Increment(ref calisanIslem);
        public override void OperationCompleted() => Interlocked.Decrement(ref calisanIslem);
        /// <summary>
        /// CreateCopy returns this same instance, unlike the base SynchronizationContext, which
        /// returns a new plain one; copies therefore keep posting to this thread and share its
        /// counters.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        public void Durdur() => kuyruk.CompleteAdding();

        void Calis()
        {
            SetSynchronizationContext(this);
            foreach (var (d, state) in kuyruk.GetConsumingEnumerable())
            {
                try { d(state); }
                catch (Exception e) { HataOldu?.Invoke(e); }
                finally { Interlocked.Decrement(ref bekleyenIs); }
            }
        }
    }
}
