/*
 * Runs requests to the game on one background thread and hands their follow-up actions back to the
 * main thread. Enqueue adds a Command to a locked list and pulses the worker. The worker connects
 * first, then takes commands oldest first. It puts each non-null Action from Run on a concurrent
 * queue, along with onConnected and onFailed. TakeResults runs those actions on the main thread.
 * Stop closes the results, lets the worker finish what is waiting, and waits up to five seconds
 * for it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Altom.AltUnityDriver;
using UnityEngine;

namespace Altom.AltUnityInspector.MethodCaller
{
    using AltUnityDriver = Altom.AltUnityDriver.AltUnityDriver;

    /// <summary>
    /// One request to the game. Run is called on the worker thread and returns what is left to do
    /// on the main thread, or null.
    /// </summary>
    public class Command
    {
        public string Name;
        public ICommandParams Params;
        public Func<AltUnityDriver, Action> Run;

        public bool IsEqualTo(Command other)
        {
            // Static Equals treats two null Params as equal and otherwise uses the params' own
            // Equals, so duplicates are found only if that type overrides it.
            return Name == other.Name && Equals(Params, other.Params);
        }
    }

    /// <summary>
    /// One worker thread: it connects, trying again every second until the game answers, then runs
    /// the queued requests in order. What they return waits for the main thread's TakeResults.
    /// </summary>
    public class CommandQueue
    {
        private readonly List<Command> waiting = new List<Command>();
        private readonly ConcurrentQueue<Action> results = new ConcurrentQueue<Action>();
        private readonly Func<AltUnityDriver> connect;
        private readonly Action onConnected;
        private readonly Action<Exception> onFailed;
        private readonly Thread worker;
        /// <summary>
        /// Read and written only under the lock on waiting; closed is volatile instead because
        /// TakeResults reads it without a lock.
        /// </summary>
        private bool stopping;
        private volatile bool closed;

        public CommandQueue(Func<AltUnityDriver> connect, Action onConnected, Action<Exception> onFailed)
        {
            this.connect = connect;
            this.onConnected = onConnected;
            this.onFailed = onFailed;
            worker = new Thread(work) { IsBackground = true, Name = "CommandQueue" };
            worker.Start();
        }

        /// <summary>
        /// A request equal to one still waiting is dropped.
        /// </summary>
        public void Enqueue(Command command)
        {
            lock (waiting)
            {
                // Only requests still waiting count as duplicates, so one the worker has already
                // taken doesn't block an equal request.
                if (stopping || waiting.Exists(w => w.IsEqualTo(command)))
                {
                    return;
                }
                waiting.Add(command);
                // Wakes the worker from next, or from its one-second retry wait so that it tries
                // to connect at once.
                Monitor.Pulse(waiting);
            }
        }

        public void TakeResults()
        {
            // closed is checked before each action, so a Stop made inside one result keeps the
            // rest from running.
            while (!closed && results.TryDequeue(out var result))
            {
                result();
            }
        }

        /// <summary>
        /// The requests already queued are still sent; then the connection closes. Results not yet
        /// taken are dropped.
        /// </summary>
        public void Stop()
        {
            // Set before taking the lock so that TakeResults stops at once, even while Stop waits
            // for the worker.
            closed = true;
            lock (waiting)
            {
                stopping = true;
                Monitor.Pulse(waiting);
            }
            worker.Join(TimeSpan.FromSeconds(5));
        }

        private void work()
        {
            AltUnityDriver driver = null;
            while (driver == null)
            {
                try
                {
                    driver = connect();
                }
                catch (SocketException)
                {
                    lock (waiting)
                    {
                        // && binds before ||. A timed-out Wait returns false and the loop connects
                        // again. A Pulse from Stop returns true with stopping set, and the worker
                        // ends without calling onFailed.
                        if (stopping || Monitor.Wait(waiting, 1000) && stopping)
                        {
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    results.Enqueue(() => onFailed(e));
                    return;
                }
            }
            results.Enqueue(onConnected);
            try
            {
                Command command;
                while ((command = next()) != null)
                {
                    try
                    {
                        var result = command.Run(driver);
                        if (result != null)
                        {
                            results.Enqueue(result);
                        }
                    }
                    catch (Exception e) when (!(e is IOException || e is SocketException || e is ObjectDisposedException))
                    {
                        results.Enqueue(() => Debug.LogError(command.Name + " failed: " + e.Message));
                    }
                }
            }
            catch (Exception e)
            {
                results.Enqueue(() => onFailed(e));
            }
            driver.Stop();
        }

        private Command next()
        {
            lock (waiting)
            {
                // Returns null only once stopping is set and nothing is waiting, so requests
                // queued before Stop still run.
                while (waiting.Count == 0 && !stopping)
                {
                    Monitor.Wait(waiting);
                }
                if (waiting.Count == 0)
                {
                    return null;
                }
                var command = waiting[0];
                waiting.RemoveAt(0);
                return command;
            }
        }
    }
}
