/*
 * Packet pairs a five-field header record with a 4096-byte buffer, where the header is serialized
 * as five shorts ahead of the body and Header.First holds the total length: body plus
 * ShortRecord.DefaultLimit. NetworkClient serializes typed arguments into a new packet and hands
 * it to SocketConnection, which writes the header and sends it. Going the other way, received
 * packets pass through unchanged, while connect, connect-failure and disconnect events become
 * header-only packets with a fixed code in Header.Second. All of them go to the same emitter, so
 * one handler sees messages and connection events alike.
 */
using System;
using App.Codecs;
using App.Display;
using StringResources;

namespace App.Net
{
	public class Packet
	{
		public ShortRecord Header;
		public ushort BodyLength;
		public byte[] Buffer;
		
		//<socket_id>
		public int ConnectionId;
		//</socket_id>
		
		public Packet()
		{
			Header = new ShortRecord();
			Header.Fifth = GameTime.m_pingTimeOut;
			Header.Fourth = (ushort)GameTime.rspPingCmd;
			Header.Third = GameTime.m_gameVersionInfo;
			
			// A BodyLength of 65535 marks a body that has not been written yet, and WriteHeader
			// refuses such a packet.
			Header.First = 65535;
			BodyLength = 65535;
			
			Buffer = new byte[4096];
			
			ConnectionId = 0;
		}
		
		public Packet(Packet other)
		{
			Header = other.Header;
			BodyLength = other.BodyLength;
			// The copy holds only Header.First bytes, the packet's total length, not the full
			// 4096.
			Buffer = new byte[other.Header.First];
			System.Array.Copy(other.Buffer, Buffer, other.Header.First);
			
			ConnectionId = other.ConnectionId;
		}
		
		public object Clone()
		{
			return new Packet(this);
		}
		
		public bool WriteHeader()
		{
			if (BodyLength == 65535)
			{
				return false;
			}
			
			// Example: a BodyLength of 20 gives a total length of 20 + DefaultLimit, written first
			// so a reader can find where the packet ends.
			Header.First = (ushort)(BodyLength + ShortRecord.DefaultLimit);
			general_byte_array_operator operater = new general_byte_array_operator(Buffer);
			operater.add((short)Header.First);
			operater.add((short)Header.Second);
			operater.add((short)Header.Third);
			operater.add((short)Header.Fourth);
			operater.add((short)Header.Fifth);
			return true;
		}
		
		public bool ReadHeader()
		{
			if (!TryParseHeader(Buffer, 0, ref Header))
			{
				return false;
			}
			
			BodyLength = (ushort)(Header.First - ShortRecord.DefaultLimit);
			return true;
		}
		
		public static bool TryParseHeader(byte[] arrayOperator, int offset, ref ShortRecord packetHeader)
		{
			// At least DefaultLimit bytes must remain past offset, and a stored length below the
			// header size is also rejected, after First has already been overwritten in the
			// caller's record.
			if((arrayOperator.Length - offset) < ShortRecord.DefaultLimit)
			{
				Log.LogWarning(Rate.INFO, StringTable.PE());
				return false;
			}
			
			byte_array_general_operator operater = new byte_array_general_operator(arrayOperator);
			operater.seek(offset);
			
			packetHeader.First = (ushort)operater.get_short();
			if (packetHeader.First < ShortRecord.DefaultLimit)
			{
				Log.LogWarning(Rate.INFO, StringTable.Pe());
				return false;
			}
			packetHeader.Second = (ushort)operater.get_short();
			packetHeader.Third = (ushort)operater.get_short();
			packetHeader.Fourth = (ushort)operater.get_short();
			packetHeader.Fifth = (ushort)operater.get_short();
			return true;
		}
		
		/// <summary>
		/// Both this check and IsComplete return true for every packet.
		/// </summary>
		public bool Validate()
		{
			return true;
		}
		
		public bool IsComplete()
		{
			return true;
		}
	}
	
	public class NetworkClient
	{
		SocketConnection m_unitySocket;
		IEmitter m_postNetMsgFun;
		
		public NetworkClient(IEmitter postNetMsgFun)
		{
			m_postNetMsgFun = postNetMsgFun;
			m_unitySocket = new SocketConnection(OnConnect, OnConnectFailed, OnMessage, OnDisconnect);
		}
		
		public int Connect(string remoteIPorDomain, int remotePort)
		{
			return m_unitySocket.Open(remoteIPorDomain, remotePort);
		}
		
		public void Disconnect()
		{
			m_unitySocket.Disconnect(false);
		}
		
		//<Isconnected>
		public bool IsConnected()
		{
			return m_unitySocket.IsConnected();
		}
		//</isconnected>
		
		//<post_message>
		public void Send(CommandCode cmd, params object[] param)
		{
			Packet packet = new Packet();
			packet.Header.Second = (ushort)cmd;
			general_byte_array_operator operater = new general_byte_array_operator(packet.Buffer);
			// Arguments are written right after the header area, in call order.
			operater.seek(ShortRecord.DefaultLimit);
			
			for(int i = 0, l = param.Length; i < l; i++)
			{
				object tmpParam = param[i];
				// A null argument throws here, since GetType needs an instance.
				System.Type tmpType = tmpParam.GetType();
				if (tmpType.Equals(typeof(string)))
				{
					operater.add((string)tmpParam);
				}
				else if (tmpType.Equals(typeof(byte)))
				{
					operater.add((byte)tmpParam);
				}
				else if (tmpType.Equals(typeof(short)))
				{
					operater.add((short)tmpParam);
				}
				else if (tmpType.Equals(typeof(ushort)))
				{
					// Unsigned values go out as the signed type of equal width, keeping the same
					// bits.
					operater.add((short)(ushort)tmpParam);
				}
				else if (tmpType.Equals(typeof(int)))
				{
					operater.add((int)tmpParam);
				}
				else if (tmpType.Equals(typeof(uint)))
				{
					operater.add((int)(uint)tmpParam);
				}
				else if (tmpType.Equals(typeof(float)))
				{
					operater.add((float)tmpParam);
				}
				else if (tmpType.Equals(typeof(PackedDbId)))
				{
					operater.add((int)(PackedDbId)tmpParam);
				}
				else if (tmpType.Equals(typeof(byte[])))
				{
					byte[] tmpByteArray = (byte[])tmpParam;
					// Byte arrays are written raw, element by element, with no length ahead of
					// them.
					for(int j = 0, k = tmpByteArray.Length; j < k; j++)
					{
						operater.add(tmpByteArray[j]);
					}
				}
				else
				{
					// Unsupported types are logged and skipped, and later arguments are still
					// written.
					Log.LogInfo(Rate.INFO, StringTable.PF() + tmpType);
				}
			}
			packet.BodyLength = (ushort)operater.get_cursor();
			m_unitySocket.SendPacket(ref packet);
		}
		//</post_message>
		
		//<private_event>
		private void OnConnect(int socketID)
		{
			Packet packet = new Packet();
			// Each connection event gets its own fixed code in Second, while the rest of the
			// header keeps the defaults set by the constructor.
			packet.Header.Second = 61442;
			packet.ConnectionId = socketID;
			// With no emitter, events are dropped.
			if (m_postNetMsgFun != null)
			{
				m_postNetMsgFun(packet);
			}
		}
		
		private void OnConnectFailed(int socketID)
		{
			Packet packet = new Packet();
			packet.Header.Second = 61441;
			packet.ConnectionId = socketID;
			if (m_postNetMsgFun != null)
			{
				m_postNetMsgFun(packet);
			}
		}
		
		private void OnMessage(int socketID, object packetObject)
		{
			Packet packet = (Packet)packetObject;
			packet.ConnectionId = socketID;
			if (m_postNetMsgFun != null)
			{
				m_postNetMsgFun(packet);
			}
		}
		
		private void OnDisconnect(int socketID)
		{
			Packet packet = new Packet();
			packet.Header.Second = 61443;
			packet.ConnectionId = socketID;
			if (m_postNetMsgFun != null)
			{
				m_postNetMsgFun(packet);
			}
		}
		//</private_event>
	}
}
