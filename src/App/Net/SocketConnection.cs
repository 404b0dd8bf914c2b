/*
 * Runs a single TCP connection over SocketAsyncEventArgs: Open resolves the host and starts a
 * connect, and SocketEventArgCompleted routes each finished operation to ProcessConnect,
 * ProcessReceive or ProcessSend. The socket's hash code serves as the connection id and rides in
 * every operation's token. A completion whose token no longer matches the current id belongs to an
 * older socket and is ignored. After connecting, ProcessReceive slices the byte stream into
 * packets by the length in each header, hands them to onMessage and keeps any partial tail for the
 * next read. SendPacket sends synchronously, and Disconnect clears state before closing so that
 * late callbacks fall out at the id check.
 */
using System;
using System.Net;
using System.Net.Sockets;
using App.Display;
using StringResources;

namespace App.Net
{
	public class SocketConnection
	{
		Socket m_socket;
		int m_socketHashCode;
		ISink m_onConnect;
		IReceiver m_onConnectFailed;
		IReporter m_onMessage;
		IListener m_onDisconnect;
		
		public SocketConnection(ISink onConnect, IReceiver onConnectFailed, IReporter onMessage, IListener onDisconnect)
		{
			m_onConnect = onConnect;
			m_onConnectFailed = onConnectFailed;
			m_onMessage = onMessage;
			m_onDisconnect = onDisconnect;
		}
		
		public int Open(string remoteIPorDomain, int remotePort)
		{
			// Only one socket exists at a time, so calling Open again returns the current id
			// without reconnecting.
			if (m_socket != null)
			{
				Log.LogInfo(Rate.INFO, StringTable.Pf());
				return m_socketHashCode;
			}
			
			IPAddress ipAddress;
			if (!IPAddress.TryParse(remoteIPorDomain, out ipAddress))
			{
				try
				{
					// Hosts that are not literal addresses go through DNS and the first address is
					// used; a lookup failure returns 0 with no socket created.
					ipAddress = Dns.GetHostEntry(remoteIPorDomain).AddressList[0];
				}
				catch (System.Exception e)
				{
					Log.LogWarning(Rate.INFO, string.Format(StringTable.PG(), remoteIPorDomain, e.Message));
					return 0;
				}
			}
			
			EndPoint remoteEndPoint = new IPEndPoint(ipAddress, remotePort);
			
			m_socket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			m_socket.ReceiveBufferSize = 4096;
			m_socket.SendBufferSize = 4096;
			
			// The id is stored before the connect starts so that ProcessConnect's token check
			// matches.
			int socketHashCode = m_socket.GetHashCode();
			m_socketHashCode = socketHashCode;
			
			SocketAsyncEventArgs connectArgs = new SocketAsyncEventArgs();
			connectArgs.Completed += new EventHandler<SocketAsyncEventArgs>(SocketEventArgCompleted);
			connectArgs.RemoteEndPoint = remoteEndPoint;
			connectArgs.UserToken = ConnectionToken.create(socketHashCode);

			Log.LogDebug(Rate.INFO, string.Format(StringTable.Pg(), connectArgs.RemoteEndPoint.ToString(), socketHashCode));
			// ConnectAsync returns false when it finished synchronously; Completed is then not
			// raised, so the result must be processed here.
			if(!m_socket.ConnectAsync(connectArgs))
			{
				Log.LogDebug(Rate.INFO, StringTable.PH());
				ProcessConnect(connectArgs);
			}
			return socketHashCode;
		}
		
		private void SocketEventArgCompleted(object sender, SocketAsyncEventArgs e)
		{
			switch (e.LastOperation)
			{
			case SocketAsyncOperation.Connect:
				ProcessConnect(e);
				break;
			case SocketAsyncOperation.Receive:
				ProcessReceive(e);
				break;
			case SocketAsyncOperation.Send:
				ProcessSend(e);
				break;
			default:
				Log.LogInfo(Rate.INFO, StringTable.Ph() + e.LastOperation);
				break;
			}
		}
		
		private void ProcessConnect(SocketAsyncEventArgs e)
		{
			ConnectionToken sourceSocketMsg = (ConnectionToken)e.UserToken;
			if (sourceSocketMsg.socketHashCode != m_socketHashCode)
			{
				Log.LogInfo(Rate.INFO, string.Format(StringTable.PI(), e.SocketError, (int)e.SocketError, m_socketHashCode, sourceSocketMsg.socketHashCode));
				return;
			}
			
			if (m_socket == null)
			{
				Log.LogInfo(Rate.INFO, StringTable.Pi());
				return;
			}
			
			if (e.SocketError == SocketError.Success)
			{
				Log.LogDebug(Rate.INFO, string.Format(StringTable.PJ(), e.RemoteEndPoint.ToString(), m_socketHashCode));
				m_onConnect(m_socketHashCode);
				
				SocketAsyncEventArgs receiveArgs = new SocketAsyncEventArgs();
				receiveArgs.Completed += new EventHandler<SocketAsyncEventArgs>(SocketEventArgCompleted);
				// Receives write into the window set here, and later reads reuse these args and
				// move the window past any kept bytes.
				receiveArgs.SetBuffer(new byte[8192], 0, 4096);
				receiveArgs.UserToken = ConnectionToken.create(m_socketHashCode);
				
				if (!m_socket.ReceiveAsync(receiveArgs))
				{
					Log.LogDebug(Rate.INFO, StringTable.Pj());
					ProcessReceive(receiveArgs);
				}
			}
			else
			{
				Log.LogWarning(Rate.INFO, string.Format(StringTable.PK(), e.SocketError, (int)e.SocketError, sourceSocketMsg.socketHashCode));
				// The fields are cleared before Close and the callback, so the callback can call
				// Open again.
				Socket tmp = m_socket;
				int tmp_hash = m_socketHashCode;
				m_socket = null;
				m_socketHashCode = 0;
				tmp.Close(0);
				m_onConnectFailed(tmp_hash);
			}
		}
		
		private void ProcessReceive(SocketAsyncEventArgs e)
		{			
			ConnectionToken sourceSocketMsg = (ConnectionToken)e.UserToken;
			if (sourceSocketMsg.socketHashCode != m_socketHashCode)
			{
				Log.LogInfo(Rate.INFO, string.Format(StringTable.Pk(), e.SocketError, (int)e.SocketError, m_socketHashCode, sourceSocketMsg.socketHashCode));
				return;
			}
			
			// This one error code ends processing quietly, without a disconnect callback.
			if((int)e.SocketError == 10058)
			{
				Log.LogDebug(Rate.INFO, StringTable.PL());
				return;
			}
			
			if (m_socket == null)
			{
				Log.LogInfo(Rate.INFO, StringTable.Pl());
				return;
			}
			
			if(!m_socket.Connected)
			{
				Log.LogInfo(Rate.INFO, StringTable.PM());
				Disconnect(true);
				return;
			}
			
			// A successful read of zero bytes means the peer closed, so it falls through to the
			// disconnect at the end.
			if (e.SocketError == SocketError.Success && e.BytesTransferred > 0)
			{
				// Bytes kept from the last read sit at the start of the buffer and new data
				// follows them, so offset plus bytes read is the count of valid bytes from index
				// 0.
				int receivedElemCnt = e.Offset + e.BytesTransferred;
				int offset = 0;
		
				while(true)
				{
					if (receivedElemCnt >= ShortRecord.DefaultLimit)
					{
						ShortRecord receivedPacket = new ShortRecord();
						if (Packet.TryParseHeader(e.Buffer, offset, ref receivedPacket))
						{
							// Example: with 106 valid bytes and a first packet of length 40, that
							// packet is emitted and 66 bytes remain at offset 40. If the next
							// header says 80, the else branch moves those 66 bytes to the front
							// and reads into the space from 66 to 4096.
							if (receivedElemCnt >= receivedPacket.First)
							{
								Packet readPacket = new Packet();
								readPacket.Header = receivedPacket;
								readPacket.BodyLength = (ushort)(receivedPacket.First - ShortRecord.DefaultLimit);
								// The whole packet, header included, is copied into the new
								// packet's buffer.
								Array.Copy(e.Buffer, offset, readPacket.Buffer, 0, readPacket.Header.First);
								
								if (readPacket.IsComplete())
								{
									m_onMessage(m_socketHashCode, readPacket);
									
									receivedElemCnt = receivedElemCnt - readPacket.Header.First;
									offset = offset + readPacket.Header.First;
								}
								else
								{
									Log.LogWarning(Rate.INFO, string.Format(StringTable.Pm(), offset, receivedElemCnt));
									// Leaving the loop reaches the warning and Disconnect(true) at
									// the end.
									break;
								}
							}
							else
							{
								if (offset > 0)
								{
									Array.Copy(e.Buffer, offset, e.Buffer, 0, receivedElemCnt);
								}
								
								e.SetBuffer(receivedElemCnt, 4096 - receivedElemCnt);
								if (!m_socket.ReceiveAsync(e))
								{
									Log.LogDebug(Rate.INFO, StringTable.PN());
									ProcessReceive(e);
								}
								return;
							}
						}
						else
						{
							Log.LogWarning(Rate.INFO, string.Format(StringTable.Pn(), offset, receivedElemCnt));
							break;
						}
					}
					else
					{
						// With fewer bytes than a header, the bytes are compacted the same way and
						// more data is read.
						if (offset > 0)
						{
							Array.Copy(e.Buffer, offset, e.Buffer, 0, receivedElemCnt);
						}
						
						e.SetBuffer(receivedElemCnt, 4096 - receivedElemCnt);
						if (!m_socket.ReceiveAsync(e))
						{
							Log.LogDebug(Rate.INFO, StringTable.PO());
							ProcessReceive(e);
						}
						return;
					}
				}
			}
			
			Log.LogWarning(Rate.INFO, string.Format(StringTable.Po(), e.SocketError, (int)e.SocketError, sourceSocketMsg.socketHashCode));
			Disconnect(true);
		}
		
		private void ProcessSend(SocketAsyncEventArgs e)
		{
			ConnectionToken sourceSocketMsg = (ConnectionToken)e.UserToken;
			if (sourceSocketMsg.socketHashCode != m_socketHashCode)
			{
				Log.LogInfo(Rate.INFO, string.Format(StringTable.PP(), e.SocketError, (int)e.SocketError, m_socketHashCode, sourceSocketMsg.socketHashCode));
				return;
			}
			
			if((int)e.SocketError == 10058)
			{
				Log.LogDebug(Rate.INFO, StringTable.Pp());
				return;
			}
			
			if (m_socket == null)
			{
				Log.LogInfo(Rate.INFO, StringTable.PQ());
				return;
			}
			
			if(!m_socket.Connected)
			{
				Log.LogInfo(Rate.INFO, StringTable.Pq());
				Disconnect(true);
				return;
			}
			
			if (e.SocketError == SocketError.Success)
			{ 

				if (e.Count == e.BytesTransferred)
				{
					return;
				}
				else if (e.Count > e.BytesTransferred)
				{
					// A partial send moves the window past the bytes already sent and sends the
					// rest on the same args.
					e.SetBuffer(e.Offset + e.BytesTransferred, e.Count - e.BytesTransferred);

					if (!m_socket.SendAsync(e))
					{
						Log.LogDebug(Rate.INFO, StringTable.PR());
						ProcessSend(e);
					}
					return;
				}
			}
			
			Log.LogWarning(Rate.INFO, string.Format(StringTable.Pr(), e.SocketError, (int)e.SocketError, sourceSocketMsg.socketHashCode, e.BytesTransferred, e.Count));
			Disconnect(true);
		}
		
		public void SendPacket(ref Packet packet)
		{
			// When the socket is not connected, or BodyLength is still at its unset value, the
			// packet is logged and dropped.
			if (m_socket == null)
			{
				Log.LogInfo(Rate.INFO, StringTable.PS());
				return;
			}
			
			if(!m_socket.Connected)
			{
				Log.LogInfo(Rate.INFO, StringTable.Ps());
				return;
			}
			
			if(!packet.WriteHeader())
			{
				Log.LogWarning(Rate.INFO, StringTable.PT());
				return;
			}
			
			if(!packet.Validate())
			{
				Log.LogWarning(Rate.INFO, StringTable.Pt());
				return;
			}
			
			try
			{
				int sendBytes = 0;
				int totalBytes = packet.Header.First;

				// Socket.Send may send fewer bytes than asked, so it repeats from the running
				// offset until the total length has gone out; any exception disconnects with a
				// callback.
				while(totalBytes > sendBytes)
				{
					sendBytes = sendBytes + m_socket.Send(packet.Buffer, sendBytes, totalBytes - sendBytes, SocketFlags.None);
				}
			}
			catch(Exception e)
			{
				Log.LogWarning(Rate.INFO, string.Format(StringTable.PU(), e));
				Disconnect(true);
			}
		}
		
		public void Disconnect(bool closeByMe = false)
		{
			if (m_socket == null)
			{
				return;
			}
			// Clearing the fields first makes a second call return at once and turns later
			// completions for this socket into id mismatches.
			Socket tmp = m_socket;
			int tmp_hash = m_socketHashCode;
			m_socket = null;
			m_socketHashCode = 0;
			
			// Only callers passing true, such as this class's error paths, raise onDisconnect;
			// NetworkClient.Disconnect passes false.
			if(closeByMe)
			{
				m_onDisconnect(tmp_hash);
			}
			
			// A socket that is not connected is closed at once, while a connected one is first
			// shut down in both directions, with shutdown errors only logged.
			if(!tmp.Connected)
			{
				tmp.Close(0);
			}
			else
			{
				Log.LogDebug(Rate.INFO, string.Format(StringTable.Pu(), tmp_hash));
				try
				{
					tmp.Shutdown(SocketShutdown.Both);
				}
				catch(Exception e)
				{
					Log.LogInfo(Rate.INFO, StringTable.PV() + e.ToString());
				}
				tmp.Close();
			}
		}

		//<Isconnected>
		public bool IsConnected()
		{
			return m_socket != null && m_socket.Connected;
		}
		//</isconnected>
		
		//<user_token>
		struct ConnectionToken
		{
			/// <summary>
			/// This holds the id of the socket these args were created for, checked against the
			/// current id on each completion.
			/// </summary>
			public int socketHashCode;
			
			public static ConnectionToken create(int socketHashCode)
			{
				ConnectionToken tmp = new ConnectionToken();
				tmp.socketHashCode = socketHashCode;
				return tmp;
			}
		}
		//</user_token>
	}
}
