/*
 * Runs an asynchronous job inside another AppDomain and hands its outcome back to the calling
 * domain as an ordinary Task. Each RunTask or RunLongTask extension creates a
 * MarshalCompletionSource in the caller's domain, creates a RemoteWorker in the target domain
 * through CreateInstanceAndUnwrap, and calls its Run. Run starts the job there and, when the job
 * ends, calls back across the boundary to complete the source. The caller only ever holds the
 * source's Task, which stays in its own domain. The overloads differ in the callbacks or observers
 * passed to the job and in the remoting lease given to the source, which must still be alive when
 * the job finishes.
 */
using System;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Domains;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;

namespace GARVOLIX.TaskServer.Domains
{
    public static class CrossDomainTask
    {
        /// <summary>
        /// Because it derives from MarshalByRefObject and is created in the target domain, the
        /// caller gets a proxy, and every Run call executes in that domain. The five Run overloads
        /// share one body and differ only in the delegate's shape and the extra arguments forwarded
        /// to it.
        /// </summary>
        private class RemoteWorker<T, TInput> : MarshalByRefObject
        {
            /// <summary>
            /// Returns as soon as the job's Task is started; the outcome travels back only through
            /// the continuation, which calls the source once with exactly one of SetException,
            /// SetCanceled or SetResult.
            /// </summary>
            public void Run(Func<TInput, IStreamObserver, CrossDomainCancelToken, Task<T>> function, MarshalCompletionSource<T> source, TInput param, IStreamObserver observer, CrossDomainCancelToken token)
            {
                function(param, observer, token).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        // The faulted task's Exception is an AggregateException; passing its inner
                        // exceptions keeps the caller's task from wrapping them in a second,
                        // nested aggregate.
                        source.SetException(t.Exception.InnerExceptions.ToArray());
                    }
                    else
                        if (t.IsCanceled)
                        {
                            // A canceled job cancels the caller's task rather than faulting it, so
                            // awaiting code sees a cancellation exception.
                            source.SetCanceled();
                        }
                        else
                        {
                            // Reading Result is safe here because the task has already finished
                            // without a fault or cancellation.
                            source.SetResult(t.Result);
                        }
                });
            }
            public void Run(Func<TInput, CrossDomainCancelToken, Task<T>> function, MarshalCompletionSource<T> source, TInput param, CrossDomainCancelToken token)
            {
                function(param, token).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        source.SetException(t.Exception.InnerExceptions.ToArray());
                    }
                    else
                        if (t.IsCanceled)
                        {
                            source.SetCanceled();
                        }
                        else
                        {
                            source.SetResult(t.Result);
                        }
                });
            }
            /// <summary>
            /// The timeout is forwarded unchanged to the job; this worker adds no timing of its
            /// own.
            /// </summary>
            public void Run(Func<TInput, Action<IDeviceSearchResult>, TimeSpan, CrossDomainCancelToken, Task<T>> function, MarshalCompletionSource<T> source, TInput param, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CrossDomainCancelToken token)
            {
                function(param, findDeviceAction, timeout, token).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        source.SetException(t.Exception.InnerExceptions.ToArray());
                    }
                    else
                        if (t.IsCanceled)
                        {
                            source.SetCanceled();
                        }
                        else
                        {
                            source.SetResult(t.Result);
                        }
                });
            }
            public void Run(Func<TInput, IExportRecordStreamObserver, CrossDomainCancelToken, Task<T>> function, MarshalCompletionSource<T> source, TInput param, IExportRecordStreamObserver observer, CrossDomainCancelToken token)
            {
                function(param, observer, token).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        source.SetException(t.Exception.InnerExceptions.ToArray());
                    }
                    else
                        if (t.IsCanceled)
                        {
                            source.SetCanceled();
                        }
                        else
                        {
                            source.SetResult(t.Result);
                        }
                });
            }
            public void Run(Func<TInput, IOnlineRecordStreamObserver, CrossDomainCancelToken, Task<T>> function, MarshalCompletionSource<T> source, TInput param, IOnlineRecordStreamObserver observer, CrossDomainCancelToken token)
            {
                function(param, observer, token).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        source.SetException(t.Exception.InnerExceptions.ToArray());
                    }
                    else
                        if (t.IsCanceled)
                        {
                            source.SetCanceled();
                        }
                        else
                        {
                            source.SetResult(t.Result);
                        }
                });
            }
        }

        /// <summary>
        /// Variant for the alarm job, which takes no input parameter, only the alarm and error
        /// callbacks and the token.
        /// </summary>
        private class RemoteWorker<T> : MarshalByRefObject
        {
            public void Run(Func<Action<EventDeviceAlarm>, Action<EventDeviceError>, CrossDomainCancelToken, Task<T>> function, MarshalCompletionSource<T> source, Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError, CrossDomainCancelToken token)
            {
                function(alarmAction, alarmError, token).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        source.SetException(t.Exception.InnerExceptions.ToArray());
                    }
                    else
                        if (t.IsCanceled)
                        {
                            source.SetCanceled();
                        }
                        else
                        {
                            source.SetResult(t.Result);
                        }
                });
            }
        }

        /// <summary>
        /// Lives in the caller's domain; the remote worker receives a proxy to it, so each Set call
        /// crosses back and completes the local TaskCompletionSource.
        /// </summary>
        private class MarshalCompletionSource<T> : MarshalByRefObject
        {
            /// <summary>
            /// Each instance completes once; a second Set call would throw from the
            /// TaskCompletionSource.
            /// </summary>
            private readonly TaskCompletionSource<T> _source = new TaskCompletionSource<T>();
            private readonly TimeSpan _lifeTime;
            /// <summary>
            /// Stays true only when the parameterless constructor is used; the lifetime constructor
            /// clears it.
            /// </summary>
            private readonly bool _useDefaultLifeTimes = true;

            /// <summary>
            /// TimeSpan.Zero requests a lease that never expires; any other value is the initial
            /// lease length.
            /// </summary>
            public MarshalCompletionSource(TimeSpan lifetime)
            {
                _useDefaultLifeTimes = false;
                this._lifeTime = lifetime;
            }

            /// <summary>
            /// Keeps the runtime's default lease, suited to jobs short enough to finish before it
            /// lapses.
            /// </summary>
            public MarshalCompletionSource()
            { }

            public void SetResult(T result)
            {
                this._source.SetResult(result);
            }

            public void SetException(Exception[] exception)
            {
                this._source.SetException(exception);
            }

            public void SetCanceled()
            {
                this._source.SetCanceled();
            }

            public Task<T> Task
            {
                get
                {
                    return this._source.Task;
                }
            }

            /// <summary>
            /// Called by remoting when the object is first marshaled; lease settings can only be
            /// changed while the lease is still in its Initial state, hence the check below.
            /// </summary>
            public override Object InitializeLifetimeService()
            {
                var lease = (ILease)base.InitializeLifetimeService();
                if (_useDefaultLifeTimes)
                {
                    return lease;
                }
                // For the 12-hour case, the lease runs at least 12 hours from creation, and each
                // remote call into the source makes sure at least 5 minutes remain.
                if (lease.CurrentState == LeaseState.Initial)
                {
                    lease.RenewOnCallTime = TimeSpan.FromMinutes(5);
                    // With a zero sponsorship timeout, remoting does not wait on sponsors when the
                    // lease runs out.
                    lease.SponsorshipTimeout = TimeSpan.Zero;
                    // Set last: a zero lifetime makes the lease infinite and leaves the Initial
                    // state, after which the times above can no longer be set.
                    lease.InitialLeaseTime = this._lifeTime;
                }
                return lease;
            }

        }

        /// <summary>
        /// Uses the default lease, so this overload suits jobs that finish before that lease
        /// lapses; long jobs go through RunLongTask.
        /// </summary>
        public static Task<T> RunTask<T, TInput>(this AppDomain domain, Func<TInput, CrossDomainCancelToken, Task<T>> function, TInput param, CrossDomainCancelToken token)
        {
            // With no domain there is no boundary to cross: the function runs in the current
            // domain and its own Task is returned, with no source, lease or token disposal.
            if (domain == null)
            {
                return function(param, token);
            }
            var source = new MarshalCompletionSource<T>();
            var remoteWorkerType = typeof(RemoteWorker<T, TInput>);
            // Loads the worker type by assembly and type name inside the target domain, which
            // therefore must be able to resolve this assembly.
            var runner = (RemoteWorker<T, TInput>)domain.CreateInstanceAndUnwrap(remoteWorkerType.Assembly.FullName, remoteWorkerType.FullName);
            runner.Run(function, source, param, token);            
            // The returned Task belongs to the local source, not to the job's Task in the other
            // domain.
            return source.Task;
        }

        /// <summary>
        /// Same flow as RunTask, but the source lives up to 12 hours and the token is disposed once
        /// the job ends.
        /// </summary>
        public static Task<T> RunLongTask<T, TInput>(this AppDomain domain, Func<TInput, CrossDomainCancelToken, Task<T>> function, TInput param, CrossDomainCancelToken token)
        {
            if (domain == null)
            {
                return function(param, token);
            }
            var source = new MarshalCompletionSource<T>(TimeSpan.FromHours(12));

            var remoteWorkerType = typeof(RemoteWorker<T, TInput>);
            var runner = (RemoteWorker<T, TInput>)domain.CreateInstanceAndUnwrap(remoteWorkerType.Assembly.FullName, remoteWorkerType.FullName);
            runner.Run(function, source, param, token);
            var task = source.Task;
            // Runs after success, fault or cancellation alike, so the token is released in every
            // outcome; the continuation's own task is not returned.
            task.ContinueWith(t =>
                                  {
                                      try
                                      {
                                          // A RemotingException thrown by Dispose is swallowed so
                                          // the cleanup continuation never faults.
                                          if (token != null)
                                          {
                                              token.Dispose();
                                          }
                                      }
                                      catch (RemotingException)
                                      {
                                      }
                                  });
            return task;
        }

        /// <summary>
        /// Uses the default lease and leaves the token to the caller.
        /// </summary>
        public static Task<T> RunTask<T, TInput>(this AppDomain domain, Func<TInput, IStreamObserver, CrossDomainCancelToken, Task<T>> function, TInput param, IStreamObserver observer, CrossDomainCancelToken token)
        {
            if (domain == null)
            {
                return function(param, observer, token);
            }
            var source = new MarshalCompletionSource<T>();
            var remoteWorkerType = typeof(RemoteWorker<T, TInput>);
            var runner = (RemoteWorker<T, TInput>)domain.CreateInstanceAndUnwrap(remoteWorkerType.Assembly.FullName, remoteWorkerType.FullName);
            runner.Run(function, source, param, observer, token);
            return source.Task;
        }


        /// <summary>
        /// Forwards the two alarm callbacks to the job instead of an input parameter; the worker is
        /// the single-argument RemoteWorker.
        /// </summary>
        public static Task<T> RunTask<T>(this AppDomain domain, Func<Action<EventDeviceAlarm>, Action<EventDeviceError>, CrossDomainCancelToken, Task<T>> function, Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError, CrossDomainCancelToken token)
        {
            if (domain == null)
            {
                return function(alarmAction, alarmError, token);
            }
            // Alarm listening has no set end, so the source gets a lease with no expiry and is
            // disconnected once the job ends.
            var source = new MarshalCompletionSource<T>(TimeSpan.Zero);
            var remoteWorkerType = typeof(RemoteWorker<T>);
            var runner = (RemoteWorker<T>)domain.CreateInstanceAndUnwrap(remoteWorkerType.Assembly.FullName, remoteWorkerType.FullName);
            runner.Run(function, source, alarmAction, alarmError, token);
            // Disconnecting unregisters the source from remoting; its lease would otherwise keep
            // it reachable indefinitely. The caller's Task still completes normally because it is
            // already set when this continuation runs.
            source.Task.ContinueWith(t => RemotingServices.Disconnect(source));
            return source.Task;
        }

        /// <summary>
        /// Uses the default lease, so the timeout passed to the job should be shorter than that
        /// lease.
        /// </summary>
        public static Task<T> RunTask<T, TInput>(this AppDomain domain, Func<TInput, Action<IDeviceSearchResult>, TimeSpan, CrossDomainCancelToken, Task<T>> function, TInput param, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CrossDomainCancelToken token)
        {
            if (domain == null)
            {
                return function(param, findDeviceAction, timeout, token);
            }
            var source = new MarshalCompletionSource<T>();
            var remoteWorkerType = typeof(RemoteWorker<T, TInput>);
            var runner = (RemoteWorker<T, TInput>)domain.CreateInstanceAndUnwrap(remoteWorkerType.Assembly.FullName, remoteWorkerType.FullName);
            runner.Run(function, source, param, findDeviceAction, timeout, token);
            return source.Task;
        }

        public static Task<T> RunTask<T, TInput>(this AppDomain domain, Func<TInput, IExportRecordStreamObserver, CrossDomainCancelToken, Task<T>> function, TInput param, IExportRecordStreamObserver observer, CrossDomainCancelToken token)
        {
            if (domain == null)
            {
                return function(param, observer, token);
            }
            // Export jobs get the same 12-hour lease and the same token release as RunLongTask.
            // Stream jobs use the default lease, online record jobs a lease with no expiry; both
            // leave the token to the caller.
            var source = new MarshalCompletionSource<T>(TimeSpan.FromHours(12));
            var remoteWorkerType = typeof(RemoteWorker<T, TInput>);
            var runner = (RemoteWorker<T, TInput>)domain.CreateInstanceAndUnwrap(remoteWorkerType.Assembly.FullName, remoteWorkerType.FullName);
            runner.Run(function, source, param, observer, token);
            var task = source.Task;
            // On a null domain this cleanup is skipped, since that path returned earlier.
            task.ContinueWith(t =>
            {
                try
                {
                    if (token != null)
                    {
                        token.Dispose();
                    }
                }
                catch (RemotingException)
                {
                }
            });
            return task;
        }

        public static Task<T> RunTask<T, TInput>(this AppDomain domain, Func<TInput, IOnlineRecordStreamObserver, CrossDomainCancelToken, Task<T>> function, TInput param, IOnlineRecordStreamObserver observer, CrossDomainCancelToken token)
        {
            if (domain == null)
            {
                return function(param, observer, token);
            }
            // Online record streams run until canceled, so the source gets a lease with no expiry
            // and is disconnected once the job ends.
            var source = new MarshalCompletionSource<T>(TimeSpan.Zero);
            var remoteWorkerType = typeof(RemoteWorker<T, TInput>);
            var runner = (RemoteWorker<T, TInput>)domain.CreateInstanceAndUnwrap(remoteWorkerType.Assembly.FullName, remoteWorkerType.FullName);
            runner.Run(function, source, param, observer, token);
            // Runs after any outcome, including cancellation, so a canceled stream still releases
            // the source.
            source.Task.ContinueWith(t => RemotingServices.Disconnect(source));
            return source.Task;
        }

    }
}
