// Stand-in for the Player.IO client and the game's server: nothing goes over a network.
// Connect and CreateJoinRoom answer at once; the host plays the server with Connection.Receive.
using System;
using System.Collections.Generic;

namespace PlayerIOClient
{
	public static class PlayerIO
	{
		public static void Connect (string gameId, string connectionId, string userId, string auth, string partnerId, string[] playerInsightSegments, Action<Client> successCallback)
		{
			// Calls successCallback at once with userId as ConnectUserId and ignores gameId, auth
			// and the other arguments; the real client authenticates with the server first.
			successCallback (new Client { ConnectUserId = userId });
		}
	}

	public class Client
	{
		public string ConnectUserId;

		public Client Multiplayer {
			get { return this; }
		}

		public void CreateJoinRoom (string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, Action<Connection> successCallback)
		{
			Connection.Last = new Connection { RoomId = roomId, JoinData = joinData, UserId = ConnectUserId };
			successCallback (Connection.Last);
		}
	}

	public class Connection
	{
		public static Connection Last;
		public string RoomId, UserId;
		public Dictionary<string, string> JoinData;
		public bool Connected = true;
		public List<Message> Sent = new List<Message> ();
		public event EventHandler<Message> OnMessage;

		public void Send (string type, params object[] args)
		{
			Sent.Add (Message.Create (type, args));
			Console.WriteLine ("sent " + type + " " + string.Join (", ", args));
		}

		public void Disconnect ()
		{
			Connected = false;
		}

		public void Receive (Message message)
		{
			OnMessage?.Invoke (this, message);
		}
	}

	public class Message
	{
		public string Type;
		object[] args;

		public static Message Create (string type, params object[] args)
		{
			return new Message { Type = type, args = args };
		}

		public string GetString (int index)
		{
			return (string)args [index];
		}

		public int GetInt (int index)
		{
			return (int)args [index];
		}

		public float GetFloat (int index)
		{
			return (float)args [index];
		}

		public bool GetBoolean (int index)
		{
			return (bool)args [index];
		}
	}
}
