// Stand-in for the Steam client (Steamworks.NET and its SteamManager sample): callbacks and the overlay event.
// Plain: the host starts and stops the client and opens the overlay; SteamAPI.RunCallbacks, once a frame, delivers the events.
using System;
using System.Collections.Generic;

namespace Steamworks {

	public struct GameOverlayActivated_t {
		public byte m_bActive;
	}

	// Every registered handler, for RunCallbacks
	public abstract class Callback {
		internal static readonly List<Callback> registered = new List<Callback>();

		internal abstract Type EventType { get; }
		internal abstract object Target { get; }
		internal abstract void Dispatch(object ev);
	}

	public sealed class Callback<T> : Callback where T : struct {
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate func;

		Callback(DispatchDelegate func) { this.func = func; }

		public static Callback<T> Create(DispatchDelegate func) {
			Callback<T> c = new Callback<T>(func);
			registered.Add(c);
			return c;
		}

		internal override Type EventType { get { return typeof(T); } }
		internal override object Target { get { return func.Target; } }
		internal override void Dispatch(object ev) { func((T)ev); }
	}

	public static class SteamAPI {
		static readonly Queue<object> pending = new Queue<object>();

		internal static void Post(object ev) { pending.Enqueue(ev); }

		// Engine: once a frame; each queued event goes to every handler of its type.
		// A handler whose object has been destroyed is dropped, as the real one goes once collected.
		public static void RunCallbacks() {
			while (pending.Count > 0) {
				object ev = pending.Dequeue();
				foreach (Callback c in Callback.registered.ToArray()) {
					if (c.Target is UnityEngine.Object o && o == null) {
						Callback.registered.Remove(c);
						continue;
					}
					if (c.EventType == ev.GetType()) {
						c.Dispatch(ev);
					}
				}
			}
		}

		// Host: no handlers, no queued events
		public static void Reset() {
			pending.Clear();
			Callback.registered.Clear();
		}
	}
}

// Steamworks.NET's sample keeper of the client, in the global namespace as there
public class SteamManager {
	static bool running;

	public static bool Initialized { get { return running; } }

	// Host: the stand-in client
	public static void StartClient() { running = true; }

	// Host: open or close the overlay; the handlers get it on the next RunCallbacks
	public static void OpenOverlay(bool active) {
		if (running) {
			Steamworks.SteamAPI.Post(new Steamworks.GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });
		}
	}

	// Host: client stopped, handlers and queued events gone
	public static void Reset() {
		running = false;
		Steamworks.SteamAPI.Reset();
	}
}
