/*
 * Speaks a newline-terminated text protocol over a non-blocking TCP socket, where each line is a
 * command word, a space and its parameters. Connect only starts an asynchronous DNS lookup. Every
 * later step, from BeginConnect through sending the login line to reading replies, happens inside
 * OnUpdate, which the owner must call repeatedly. After login the state is
 * ConnectedWaitingFirstCommand until the first full line arrives. Incoming bytes are collected in
 * a fixed buffer across calls until a newline, then parsed and dispatched to listeners. Outgoing
 * commands are written synchronously, and socket exceptions are logged and passed to SetError.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class ServerConnectionSocket : ServerConnection
{
	/// <summary>
	/// Used only for the web player socket policy prefetch, not for chat traffic.
	/// </summary>
	public const int SOCKET_POLICY_PORT = 8443;
	public const string COMMAND_TIME = "time";
	public const string COMMAND_BYE = "bye";
	public const string COMMAND_SWITCH_CHANNEL = "switch";
	public const string COMMAND_CHANNEL_MESSAGE = "msg";
	public const string COMMAND_PRIVATE = "prv";
	public const string COMMAND_PRIVATE_TO = "prvto";
	public const string COMMAND_USER_NOT_ONLINE = "noton";
	public const string COMMAND_JOIN_GUILD = "joinguild";
	public const string COMMAND_LEFT_GUILD = "leftguild";
	public const string COMMAND_GUILD_MESSAGE = "gmsg";
	public const string COMMAND_GUILD_USER_ONLINE = "gonline";
	public const string COMMAND_GUILD_USER_OFFLINE = "goffline";
	public const string COMMAND_GUILD_HELP_REQUEST = "ghelp";
	public const string COMMAND_GUILD_HELP_REQUEST_RESPONSE = "ghelpr";
	
	Encoding  encoding                            = Encoding.UTF8;
	string    host;
	int       port;
	
	Socket    socket;
	IAsyncResult
	          getHostEntryAsync;
	IAsyncResult
	          connectAsync;
	
	bool      socketPolicyPrefetched;

	/// <summary>
	/// 8 * 1024 * 4 = 32768 bytes read per Receive call at most.
	/// </summary>
	byte[]    tmpBuffer                           = new byte[8 * 1024 * 4];

	/// <summary>
	/// Holds the current line that has not yet been terminated; it persists across updates, and a
	/// line reaching 32768 bytes raises an error.
	/// </summary>
	byte[]    buffer                              = new byte[8 * 1024 * 4];
	/// <summary>
	/// Number of bytes in the pending line; reset to 0 after each newline.
	/// </summary>
	int       bufferOffset;

	char[]    parametersSeparator                 = new char[] {' '};
	
	//------------------------------------------------------------------------
	public ServerConnectionSocket()
	{
		
	}
	
	//------------------------------------------------------------------------
	protected override void OnConnect()
	{
		// Connect has already ensured exactly one colon, so index 1 exists; the port text must
		// parse as an int.
		host = server.Split(':')[0];
		port = int.Parse(server.Split(':')[1]);
		
		try
		{
			// Only starts the lookup; OnUpdate polls its handle while the state is Connecting.
			getHostEntryAsync = Dns.BeginGetHostEntry(host, null, null);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			SetError(e.Message);
		}
	}

	protected override void OnDisconnect()
	{
		try
		{
			// Exceptions from closing are ignored because the socket is dropped either way;
			// OnUpdate then finishes the move to Disconnected.
			socket.Close();
		}
		catch (Exception)
		{
			
		}
		
		socket = null;
	}

	//------------------------------------------------------------------------
	protected override void OnSendChannelMessage(string message)
	{
		try
		{
			// For example, "hi all" goes out as the UTF-8 bytes of "msg hi all" followed by a
			// newline.
			socket.Send(encoding.GetBytes(COMMAND_CHANNEL_MESSAGE + " " + message + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			SetError(e.Message);
		}
	}
	
	protected override void OnSendGuildMessage(string message)
	{
		try
		{
			socket.Send(encoding.GetBytes(COMMAND_GUILD_MESSAGE + " " + message + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			SetError(e.Message);
		}
	}

	protected override void OnSendGuildHelpRequest(string messageJson)
	{
		try
		{
			// The JSON is URL-escaped so spaces and newlines inside it cannot split the line; the
			// receiving side reverses this with DecodeJson.
			socket.Send(encoding.GetBytes(COMMAND_GUILD_HELP_REQUEST + " " + EncodeJson(messageJson) + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);

			SetError(e.Message);
		}
	}

	protected override void OnSendGuildHelpRequestResponse(string messageJson)
	{
		try
		{
			socket.Send(encoding.GetBytes(COMMAND_GUILD_HELP_REQUEST_RESPONSE + " " + EncodeJson(messageJson) + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);

			SetError(e.Message);
		}
	}

	protected override void OnSendPrivateMessage(string userId, string message)
	{
		try
		{
			// Line layout is the command, the recipient id and the message text, separated by
			// single spaces.
			socket.Send(encoding.GetBytes(COMMAND_PRIVATE + " " + userId + " " + message + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			SetError(e.Message);
		}
	}
	
	//------------------------------------------------------------------------
	protected override void OnSwitchChannel(string channelId)
	{
		try
		{
			socket.Send(encoding.GetBytes(COMMAND_SWITCH_CHANNEL + " " + channelId + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			SetError(e.Message);
		}
	}

	//------------------------------------------------------------------------
	protected override void OnJoinGuild(string guildId)
	{
		try
		{
			socket.Send(encoding.GetBytes(COMMAND_JOIN_GUILD + " " + guildId + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			SetError(e.Message);
		}
	}

	protected override void OnDisconnectFromGuild()
	{
		try
		{
			// This command carries no parameters, only the command word and the newline.
			socket.Send(encoding.GetBytes(COMMAND_LEFT_GUILD + "\n"));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			SetError(e.Message);
		}
	}
	
	//------------------------------------------------------------------------
	protected static string DecodePlayerName(string playerName)
	{
		// Names arrive URL-escaped, because a raw space in a name would shift the space-separated
		// fields parsed in OnUpdate.
		playerName = WWW.UnEscapeURL(playerName, Encoding.UTF8);
		return playerName;
	}

	protected static string DecodeJson(string json)
	{
		json = WWW.UnEscapeURL(json, Encoding.UTF8);
		return json;
	}

	protected static string EncodeJson(string json)
	{
		json = WWW.EscapeURL(json, Encoding.UTF8);
		return json;
	}

	//------------------------------------------------------------------------
	static ChatMessageType GetChatMessageType(string command)
	{
		// Unknown commands fall back to Channel; OnUpdate only passes the message commands listed
		// here.
		switch (command)
		{
		case "msg":
			return ChatMessageType.Channel;

		case "gmsg":
			return ChatMessageType.Guild;

		case "prv":
			return ChatMessageType.Private;

		case "prvto":
			return ChatMessageType.PrivateTo;

		case "ghelp":
			return ChatMessageType.GuildHelpRequest;

		case "ghelpr":
			return ChatMessageType.GuildHelpRequestResponse;

		case "gonline":
			return ChatMessageType.GuildUserOnline;

		case "goffline":
			return ChatMessageType.GuildUserOffline;
		}

		return ChatMessageType.Channel;
	}

	//------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		switch (state)
		{
		case ServerConnectionState.Connecting:
			// While the DNS lookup is pending, connectAsync is still null, so the two connect
			// phases are told apart by which handle is set.
			if (getHostEntryAsync != null)
			{
				if (getHostEntryAsync.IsCompleted)
				{
					try
					{
						IPHostEntry hostEntry = Dns.EndGetHostEntry(getHostEntryAsync);
						getHostEntryAsync = null;
						
						// Only the first resolved address is tried; an empty list throws and is
						// reported through SetError.
						IPAddress address = hostEntry.AddressList[0];
						IPEndPoint endpoint = new IPEndPoint(address, port);
						
						if (Application.isWebPlayer)
						{
							try
							{
								if (!socketPolicyPrefetched)
								{
									Debug.Log("Prefetching socket policy file from: " + address + ":" + SOCKET_POLICY_PORT);
									// Repeated on later connects until one prefetch reports
									// success, with a timeout of 10*1000 milliseconds.
									socketPolicyPrefetched = Security.PrefetchSocketPolicy(address.ToString(), SOCKET_POLICY_PORT, 10*1000);
									Debug.Log("Socket policy prefetch status: " + socketPolicyPrefetched);
								}
							}
							catch (Exception e)
							{
								Debug.LogException(e);
								SetError(e.Message);
							}
						}
						
						socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
						socket.SendBufferSize = 8 * 1024 * 4;
						socket.ReceiveBufferSize = 8 * 1024 * 4;
						// Non-blocking, so reads in OnUpdate do not stall the frame; Available is
						// checked before each read.
						socket.Blocking = false;
						
						try
						{
							// A failure to disable Nagle's algorithm is only logged and does not
							// stop the connection.
							socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.NoDelay, true);
						}
						catch (Exception e)
						{
							Debug.LogException(e);
						}
						
						// Completion is detected in a later OnUpdate through
						// connectAsync.IsCompleted.
						connectAsync = socket.BeginConnect(endpoint, null, null);
					}
					catch (Exception e)
					{
						getHostEntryAsync = null;
						Debug.LogException(e);
						
						SetError(e.Message);
					}
				}
			}
			else if (connectAsync != null && connectAsync.IsCompleted)
			{
				try
				{
					socket.EndConnect(connectAsync);
					connectAsync = null;
					
					// Login line: player id, token and shard id separated by spaces.
					socket.Send(encoding.GetBytes(playerId + " " + token + " " + shardId + "\n"));
					
					// The link counts as up only after the server's first line, so Connected stays
					// false until then.
					SwitchToState(ServerConnectionState.ConnectedWaitingFirstCommand);
				}
				catch (Exception e)
				{
					connectAsync = null;
					Debug.LogException(e);
					
					try
					{
						// The failed socket is closed and dropped so the next Connect starts from
						// a null socket.
						socket.Close();
					}
					catch (Exception)
					{
						
					}
					socket = null;
					
					SetError(e.Message);
				}
			}
			break;

		case ServerConnectionState.Connected:
		case ServerConnectionState.ConnectedWaitingFirstCommand:
			try
			{
				// Reading only when Available is positive keeps the call from blocking. At most
				// 32768 bytes are taken per update, and the rest waits for the next one.
				if (socket.Available > 0)
				{
					int bytesRead = socket.Receive(tmpBuffer);
					for (int i = 0; i < bytesRead; ++i)
					{
						// 0x0A is the newline byte that ends each command line; every other byte
						// is appended to the pending line.
						if (tmpBuffer[i] != 0x0A)
						{
							buffer[bufferOffset] = tmpBuffer[i];
							bufferOffset++;

							if (bufferOffset == buffer.Length)
							{
								SetError("Received message is too long");
							}
						}
						else
						{
							// Decoding the whole line at once keeps multi-byte UTF-8 characters
							// intact even when they were split across Receive calls.
							string message = encoding.GetString(buffer, 0, bufferOffset);
							bufferOffset = 0;

							// The first space splits command from parameters. For example, "switch
							// general" gives command "switch" and parameters "general", while
							// "leftguild" alone gives empty parameters.
							int commandEnd = message.IndexOf(' ');
							string command, parameters;

							if (commandEnd < 0)
							{
								command = message;
								parameters = string.Empty;
							}
							else
							{
								command = message.Substring(0, commandEnd);
								parameters = message.Substring(commandEnd + 1);
							}

							switch (command)
							{
							case COMMAND_TIME:
								// The parameter is an integer time value, converted by DateUtil
								// and stored as ChatClient's server time.
								DateTime serverDateTime = DateUtil.ConvertToDateTime(Convert.ToInt32(parameters));
								ChatClient.Instance.SetServerTime(serverDateTime);
								break;

							case COMMAND_CHANNEL_MESSAGE:
							case COMMAND_GUILD_MESSAGE:
							case COMMAND_PRIVATE:
							case COMMAND_PRIVATE_TO:
							case COMMAND_GUILD_USER_ONLINE:
							case COMMAND_GUILD_USER_OFFLINE:
							{
								int serverTime;
								string userId;
								string userName;
								string userPortrait;
								string text;
								// Splitting into at most 5 fields lets the text keep its spaces.
								// "1000 u7 Ann 3 hello there" gives time 1000, id u7, name Ann,
								// portrait 3 and text "hello there". With only four fields the
								// text is empty; fewer than four throw and end in SetError.
								string[] commandParameters = parameters.Split(parametersSeparator, 5);
								serverTime = int.Parse(commandParameters[0]);
								userId = commandParameters[1];
								userName = commandParameters[2];
								userPortrait = commandParameters[3];
								if (commandParameters.Length == 5)
								{
									text = commandParameters[4];
								}
								else
								{
									text = string.Empty;
								}
								userName = DecodePlayerName(userName);

								// Lines from the "server" user bypass the word filter; all other
								// text is filtered.
								if (userId != "server")
								{
									text = WorldFilter.Instance.Filter(text);
								}

								DispatchMessage(serverTime, userId, userName, userPortrait, text, GetChatMessageType(command));
								break;
							}

							case COMMAND_GUILD_HELP_REQUEST:
							case COMMAND_GUILD_HELP_REQUEST_RESPONSE:
							{
								int serverTime;
								string userId;
								string userName;
								string userPortrait;
								string json;
								string[] commandParameters = parameters.Split(parametersSeparator, 5);
								serverTime = int.Parse(commandParameters[0]);
								userId = commandParameters[1];
								userName = commandParameters[2];
								userPortrait = commandParameters[3];
								if (commandParameters.Length == 5)
								{
									json = commandParameters[4];
								}
								else
								{
									json = string.Empty;
								}
								userName = DecodePlayerName(userName);
								// Unlike plain text, help JSON is always unescaped and then
								// filtered, whoever sent it.
								json = DecodeJson(json);
								json = WorldFilter.Instance.Filter(json);
								DispatchMessage(serverTime, userId, userName, userPortrait, json, GetChatMessageType(command));
								break;
							}

							case COMMAND_USER_NOT_ONLINE:
								DisptachUserNotOnline(parameters);
								break;

							case COMMAND_SWITCH_CHANNEL:
								// The channel id changes only when the server confirms, not when
								// SwitchChannel sends the request.
								this.channelId = parameters;
								Debug.Log("Chat: Joined channel  " + this.channelId);
								break;

							case COMMAND_JOIN_GUILD:
								this.guildId = parameters;
								Debug.Log("Chat: Joined guild  " + this.guildId);
								// The guild id is stored before SetGuildChatState so listeners
								// notified there already see it.
								SetGuildChatState(true);
								break;
							}

							// Any complete line, including an unknown command, ends the wait for
							// the first command.
							if (state == ServerConnectionState.ConnectedWaitingFirstCommand)
							{
								SwitchToState(ServerConnectionState.Connected);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				
				// Parse and socket errors in the receive loop all end here; from Connected this
				// starts a Disconnect.
				SetError(e.Message);
			}
			break;

		case ServerConnectionState.Disconnecting:
			// Completes a Disconnect begun in the base class; the socket was already closed by
			// OnDisconnect.
			SwitchToState(ServerConnectionState.Disconnected);
			SetGuildChatState(false);
			break;
		}
	}
}
