/*
 * Probes the local network over UDP discovery for IUdpServerNetwork endpoints in the task-core
 * scope, matched exactly. Find blocks until the probe duration ends, while FindAsync returns at
 * once and finishes through the client's FindCompleted event. Both paths end in FindComplete,
 * which turns the responses into DiscoveryServerFind items under a lock, raises OnComplete,
 * detaches the handlers and leaves disposal to its caller. In the async path, FindProgressChanged
 * reports each endpoint through OnProgress as it answers.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Discovery;
using System.Threading;
using System.Xml.Linq;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using System.Linq;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase {
	/// <summary>
	/// Holds when a connection was lost and how many reconnection attempts have been counted since;
	/// the count starts at 1.
	/// </summary>
	public class LostConnectionInfo {
		private int _tryConnection;
		public DateTime Date { get; private set; }

		public int TryConnection {
			get {
				return _tryConnection;
			}
			// A value of Int32.MaxValue is ignored, so incrementing stops at Int32.MaxValue - 1
			// and never overflows.
			set {
				if (value >= Int32.MaxValue) {
					return;
				}
				_tryConnection = value;
			}
		}
		public bool IsRaiseEvent { get; set; }

		public LostConnectionInfo(DateTime date) {
			Date = date;
			TryConnection = 1;
		}
	}

	public abstract class ServerDiscoveryBase : IServerDiscoveryBase {
		public event EventHandler<ServerFindProgressEventArgs> OnProgress;
		public event EventHandler<ServerFindCompleteEventArgs> OnComplete;

		private readonly object _lockObject = new object();

		/// <summary>
		/// Blocks the caller for up to duration milliseconds, 10 seconds by default.
		/// </summary>
		public void Find(int duration = 10000) {
			FindInternal(duration, false);
		}

		public void FindAsync(int duration = 10000) {
			FindInternal(duration, true);
		}

		private void FindProgressChanged(object sender, FindProgressChangedEventArgs e) {
			DiscoveryServerFind serverFind = CreateDiscoveryServerFind(e.EndpointDiscoveryMetadata);
			RaiseOnProgress(serverFind);
		}

		/// <summary>
		/// Async completion. The client is disposed in finally, even when FindComplete throws.
		/// </summary>
		private void FindCompleted(object sender, FindCompletedEventArgs e) {
			var discoveryClient = (DiscoveryClient)sender;
			try {
				FindComplete(discoveryClient, e.Result);
			} finally {
				((IDisposable)discoveryClient).Dispose();
			}
		}


		private void FindInternal(int duration = 10000, bool isAsync = true) {
			// Mono's UDP discovery answers no probe (UdpDiscoveryNodeItem), and its client fails on a thread of its own
			// when nobody answers: there a find completes at once with no servers.
			if (Type.GetType("Mono.Runtime") != null) {
				RaiseOnComplete(new List<DiscoveryServerFind>());
				return;
			}
			var discoveryEndpoint = new UdpDiscoveryEndpoint();
			discoveryEndpoint.Behaviors.Add(new WcfDiscoveryAddressFixEndpointBehavior());


			var client = new DiscoveryClient(discoveryEndpoint);
			{
				// MaxResults is int.MaxValue, so the probe never stops early and always runs for
				// the whole Duration.
				var criteria = new FindCriteria(typeof(IUdpServerNetwork)) {
					ScopeMatchBy = FindCriteria.ScopeMatchByExact,
					Duration = TimeSpan.FromMilliseconds(duration),
					MaxResults = int.MaxValue,
				};
				criteria.Scopes.Add(new Uri(TaskCoreResources.WCFUdpDiscoveryScope));
				client.FindProgressChanged += FindProgressChanged;
				client.FindCompleted += FindCompleted;
				// FindAsync's client is disposed in FindCompleted. The synchronous client is
				// disposed right here once its result is handled.
				if (isAsync) {
					client.FindAsync(criteria);
				} else {
					try {
						FindResponse findResponse = client.Find(criteria);
						FindComplete(client, findResponse);
					} finally {
						((IDisposable)client).Dispose();
					}
				}
			}
		}


		private void FindComplete(DiscoveryClient discoveryClient, FindResponse findResponse) {
			// If another completion holds the lock for more than 1000 ms, this response is
			// dropped: OnComplete is not raised and the handlers stay attached.
			if (Monitor.TryEnter(_lockObject, 1000)) {
				var serverFind = new List<DiscoveryServerFind>();
				try {
					serverFind.AddRange(findResponse.Endpoints.Select(CreateDiscoveryServerFind));
				} catch (Exception ex) {
					Logger.Debug(ex.Message);
				} finally {
					// The lock is released before OnComplete fires, so handlers run outside it.
					// They get whatever items were added before any parse exception, possibly
					// none.
					Monitor.Exit(_lockObject);
					RaiseOnComplete(serverFind);
					discoveryClient.FindProgressChanged -= FindProgressChanged;
					discoveryClient.FindCompleted -= FindCompleted;
				}
			}
		}

		/// <summary>
		/// Copying the delegate to a local keeps an unsubscribe between the null check and the call
		/// from causing a null reference.
		/// </summary>
		private void RaiseOnProgress(DiscoveryServerFind server) {
			EventHandler<ServerFindProgressEventArgs> eventProgress = OnProgress;
			if (eventProgress != null) eventProgress(this, new ServerFindProgressEventArgs(server));
		}

		private void RaiseOnComplete(List<DiscoveryServerFind> servers) {
			EventHandler<ServerFindCompleteEventArgs> eventComplete = OnComplete;
			if (eventComplete != null) eventComplete(this, new ServerFindCompleteEventArgs(servers));
		}

		/// <summary>
		/// Only the first metadata extension is parsed into a NetworkContext. With no extensions
		/// the context stays null, and the address is the endpoint URI as a string.
		/// </summary>
		private DiscoveryServerFind CreateDiscoveryServerFind(EndpointDiscoveryMetadata endpoint) {
			Wcf.Holders.NetworkContext networkContext = null;
			if (endpoint.Extensions.Count > 0) {
				XElement extension = endpoint.Extensions.FirstOrDefault();
				if (extension != null) {
					networkContext = Wcf.Holders.NetworkContext.Parse(extension);
				}
			}
			return new DiscoveryServerFind(endpoint.Address.ToString(), networkContext);
		}

	}
}
