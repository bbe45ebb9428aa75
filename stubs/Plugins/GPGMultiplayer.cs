// Stand-in for the real-time multiplayer rooms of the Google Play game services plug-in.
// Two copies of the game on this machine make a room of two through a loopback TCP port
// (127.0.0.1 only; the GAME_ROOM_PORT setting, default 47800). The first copy to open the player
// selector listens on the port and waits; the second finds the port taken and connects to it.
// Once paired, each copy gets the room events of a player who made the room from the selector (as
// with an auto-matched opponent; joining by invitation is not offered): onRoomCreatedEvent,
// onConnectedToRoomEvent, onRoomConnectedEvent, onWaitingRoomCompletedEvent(true). The waiting
// copy is "participant-1", the joining copy "participant-2". Each message sent goes out as a frame
// (4-byte big-endian length, a kind byte, then the bytes) and is raised on the other copy by
// onRealTimeMessageReceivedEvent. Leaving closes the pair (the game sends its own disconnect message
// first, which is how the other copy learns of it); the peer's leaving is logged. Every event is
// raised on the game's thread by PluginPump.
// Frames run much faster than real time, so the room keeps the two copies' game clocks together:
// while waiting for a second player each frame waits up to 1/60 s of real time for it (the wait
// runs at real speed), and once paired each copy tells the other its game time since pairing
// every frame and waits (real time) while it is more than Lead seconds ahead of the other. A peer
// that has sent nothing for IdleMs of real time (stopped taking frames) is not waited for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public enum GPGRoomUpdateStatus
{
	Ok
}

public class GPGRoom
{
	public string[] participantIds;
}

public static class GPGMultiplayerManager
{
	public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomCreatedEvent;
	public static event Action<GPGRoom, GPGRoomUpdateStatus> onJoinedRoomEvent;
	public static event Action onConnectedToRoomEvent;
	public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomConnectedEvent;
	public static event Action<bool> onWaitingRoomCompletedEvent;
	public static event Action<string> onInvitationReceivedEvent;
	public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;

	internal static void RaiseRoomReady(GPGRoom room)
	{
		if (onRoomCreatedEvent != null)
			onRoomCreatedEvent(room, GPGRoomUpdateStatus.Ok);
		if (onConnectedToRoomEvent != null)
			onConnectedToRoomEvent();
		if (onRoomConnectedEvent != null)
			onRoomConnectedEvent(room, GPGRoomUpdateStatus.Ok);
		if (onWaitingRoomCompletedEvent != null)
			onWaitingRoomCompletedEvent(true);
	}

	internal static void RaiseWaitingRoomCompleted(bool success)
	{
		if (onWaitingRoomCompletedEvent != null)
			onWaitingRoomCompletedEvent(success);
	}

	internal static void RaiseMessage(string senderParticipantId, byte[] message)
	{
		if (onRealTimeMessageReceivedEvent != null)
			onRealTimeMessageReceivedEvent(senderParticipantId, message);
	}
}

public static class GPGMultiplayer
{
	static RoomLink link;
	static float pairedAt = -1.0f; // game time at pairing, -1 while looking

	// Called by PluginPump at the start of every frame.
	internal static void Pace()
	{
		RoomLink l = link;
		if (l == null)
			return;
		if (pairedAt < 0.0f)
		{
			l.WaitForPair(17);
			return;
		}
		double clock = Time.realtimeSinceStartup - pairedAt;
		l.SendClock(clock);
		l.WaitForPeer(clock);
	}

	static int Port()
	{
		int port;
		string s = Environment.GetEnvironmentVariable("GAME_ROOM_PORT");
		if (string.IsNullOrEmpty(s) || !int.TryParse(s, out port) || port <= 0 || port > 65535)
			port = 47800;
		return port;
	}

	public static void showPlayerSelector(int minOpponents, int maxOpponents)
	{
		if (link != null)
			link.Close();
		RoomLink l = null;
		l = new RoomLink(Port(),
			delegate { PluginPump.Post(delegate { Paired(l); }); },
			delegate(byte[] message) { PluginPump.Post(delegate { if (l == link) GPGMultiplayerManager.RaiseMessage(l.PeerId, message); }); },
			delegate { PluginPump.Post(delegate { Ended(l); }); },
			delegate(string line) { PluginPump.Post(delegate { if (l == link) Debug.Log("[room] " + line); }); });
		link = l;
		pairedAt = -1.0f;
		PluginPump.Ensure();
		Debug.Log("[room] looking for a second player on 127.0.0.1:" + l.Port);
		l.Open();
	}

	static void Paired(RoomLink l)
	{
		if (l != link)
			return;
		Debug.Log("[room] paired as " + l.SelfId + " with " + l.PeerId);
		pairedAt = Time.realtimeSinceStartup;
		GPGMultiplayerManager.RaiseRoomReady(new GPGRoom { participantIds = new string[] { RoomLink.FirstId, RoomLink.SecondId } });
	}

	static void Ended(RoomLink l)
	{
		if (l != link)
			return;
		link = null;
		if (l.WasPaired)
		{
			Debug.Log("[room] " + l.PeerId + " left the room");
		}
		else
		{
			Debug.Log("[room] no second player could be reached");
			GPGMultiplayerManager.RaiseWaitingRoomCompleted(false);
		}
	}

	public static void leaveRoom()
	{
		if (link == null)
			return;
		Debug.Log("[room] leaving the room");
		link.Close();
		link = null;
	}

	public static void sendReliableRealtimeMessageToAll(byte[] message)
	{
		if (link != null)
			link.Send(message);
	}

	public static void sendUnreliableRealtimeMessageToAll(byte[] message)
	{
		if (link != null)
			link.Send(message);
	}

	public static void showInvitationInbox()
	{
		Debug.Log("[room] invitation inbox: no invitations");
	}

	public static void joinRoomWithInvitation(string invitationId)
	{
		Debug.Log("[room] no invitation " + invitationId + " to join");
	}
}

// One side of a room of two over a loopback socket. Its callbacks run on its own thread.
internal class RoomLink
{
	public const string FirstId = "participant-1";
	public const string SecondId = "participant-2";
	const int MaxFrame = 1 << 20;
	const byte MessageKind = 0, ClockKind = 1;
	const double Lead = 0.1;
	const long IdleMs = 2000;

	public readonly int Port;
	public string SelfId { get; private set; }
	public string PeerId { get; private set; }
	public bool WasPaired { get; private set; }

	readonly Action paired;
	readonly Action<byte[]> received;
	readonly Action ended;
	readonly Action<string> log;
	readonly object sendLock = new object();
	volatile bool closed;
	TcpListener listener;
	Socket socket;
	// The peer's last game time since pairing and when it came (real time); waits and changes of
	// the pair's state are signalled on clockGate.
	readonly object clockGate = new object();
	double peerClock;
	readonly System.Diagnostics.Stopwatch sincePeerClock = new System.Diagnostics.Stopwatch();

	public RoomLink(int port, Action paired, Action<byte[]> received, Action ended, Action<string> log)
	{
		Port = port;
		this.paired = paired;
		this.received = received;
		this.ended = ended;
		this.log = log;
	}

	public void Open()
	{
		Thread t = new Thread(Run);
		t.IsBackground = true;
		t.Name = "room link";
		t.Start();
	}

	void Run()
	{
		PluginPump.MarkWorkerThread();
		Socket s = Find();
		if (s == null)
		{
			if (!closed)
				ended();
			return;
		}
		lock (sendLock)
		{
			if (closed)
			{
				s.Close();
				return;
			}
			s.NoDelay = true;
			socket = s;
			WasPaired = true;
		}
		Signal(true);
		paired();
		Read(s);
	}

	// Listens and waits as the first, or connects as the second; null when closed or unreachable.
	Socket Find()
	{
		for (int attempt = 0; attempt < 20 && !closed; attempt++)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, Port);
			try
			{
				l.Start(1);
			}
			catch (SocketException)
			{
				l = null;
			}
			if (l != null)
			{
				listener = l;
				if (closed)
				{
					l.Stop();
					return null;
				}
				log("waiting on 127.0.0.1:" + Port + " for a second player");
				try
				{
					Socket s = l.AcceptSocket();
					SelfId = FirstId;
					PeerId = SecondId;
					return s;
				}
				catch (Exception)
				{
					return null;
				}
				finally
				{
					l.Stop();
					listener = null;
				}
			}
			Socket c = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				c.Connect(new IPEndPoint(IPAddress.Loopback, Port));
				SelfId = SecondId;
				PeerId = FirstId;
				log("joined the player waiting on 127.0.0.1:" + Port);
				return c;
			}
			catch (SocketException)
			{
				c.Close();
				Thread.Sleep(100);
			}
		}
		return null;
	}

	void Read(Socket s)
	{
		byte[] header = new byte[5];
		try
		{
			while (ReadFull(s, header))
			{
				int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
				if (length < 0 || length > MaxFrame)
					break;
				byte[] message = new byte[length];
				if (!ReadFull(s, message))
					break;
				if (header[4] == MessageKind)
				{
					received(message);
					continue;
				}
				lock (clockGate)
				{
					peerClock = BitConverter.ToDouble(message, 0);
					sincePeerClock.Restart();
					Monitor.PulseAll(clockGate);
				}
			}
		}
		catch (Exception)
		{
		}
		bool wasClosed;
		lock (sendLock)
		{
			wasClosed = closed;
			closed = true;
		}
		Signal(false);
		s.Close();
		if (!wasClosed)
			ended();
	}

	static bool ReadFull(Socket s, byte[] buffer)
	{
		int got = 0;
		while (got < buffer.Length)
		{
			int n = s.Receive(buffer, got, buffer.Length - got, SocketFlags.None);
			if (n <= 0)
				return false;
			got += n;
		}
		return true;
	}

	public bool Send(byte[] message)
	{
		return Send(message, MessageKind);
	}

	public void SendClock(double clock)
	{
		Send(BitConverter.GetBytes(clock), ClockKind);
	}

	// Waits up to ms of real time for the pair to form.
	public void WaitForPair(int ms)
	{
		lock (clockGate)
		{
			if (!closed && socket == null)
				Monitor.Wait(clockGate, ms);
		}
	}

	// Waits while this side's game clock is ahead of the peer's by more than Lead, unless the peer
	// has stopped sending its clock.
	public void WaitForPeer(double clock)
	{
		lock (clockGate)
		{
			while (!closed && clock > peerClock + Lead && sincePeerClock.ElapsedMilliseconds < IdleMs)
				Monitor.Wait(clockGate, (int)(IdleMs - sincePeerClock.ElapsedMilliseconds) + 1);
		}
	}

	void Signal(bool restartClock)
	{
		lock (clockGate)
		{
			if (restartClock)
				sincePeerClock.Restart();
			Monitor.PulseAll(clockGate);
		}
	}

	bool Send(byte[] message, byte kind)
	{
		byte[] frame = new byte[5 + message.Length];
		frame[0] = (byte)(message.Length >> 24);
		frame[1] = (byte)(message.Length >> 16);
		frame[2] = (byte)(message.Length >> 8);
		frame[3] = (byte)message.Length;
		frame[4] = kind;
		Buffer.BlockCopy(message, 0, frame, 5, message.Length);
		lock (sendLock)
		{
			if (closed || socket == null)
				return false;
			try
			{
				int sent = 0;
				while (sent < frame.Length)
					sent += socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

	// Stops waiting, or ends the pair: the other side reads the end of the stream and is told
	// that its peer left; this side's reader closes the socket once the other side has closed.
	public void Close()
	{
		lock (sendLock)
		{
			if (closed)
				return;
			closed = true;
			if (socket != null)
			{
				try
				{
					socket.Shutdown(SocketShutdown.Send);
				}
				catch (Exception)
				{
				}
			}
		}
		Signal(false);
		TcpListener l = listener;
		if (l != null)
			l.Stop();
	}
}
