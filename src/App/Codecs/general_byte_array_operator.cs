/*
 * Writer of the wire format: little-endian integers and floats, strings as a u16 byte count
 * followed by the UTF-8 bytes. seek(n) puts the write position at n and makes it the origin of
 * get_cursor, so after NetworkClient.Send's seek(header size) get_cursor() is the body length
 * that Packet.WriteHeader adds the header size to.
 */
using System;
using System.Text;

namespace App.Codecs
{
	public class general_byte_array_operator
	{
		byte[] m_buffer;
		int m_origin;
		int m_position;

		public general_byte_array_operator(byte[] buffer)
		{
			m_buffer = buffer;
		}

		public void seek(int offset)
		{
			m_origin = offset;
			m_position = offset;
		}

		// 自 seek 起写入的字节数
		public ushort get_cursor()
		{
			return (ushort)(m_position - m_origin);
		}

		public void add(byte value)
		{
			m_buffer[m_position++] = value;
		}

		public void add(short value)
		{
			m_buffer[m_position++] = (byte)value;
			m_buffer[m_position++] = (byte)(value >> 8);
		}

		public void add(int value)
		{
			m_buffer[m_position++] = (byte)value;
			m_buffer[m_position++] = (byte)(value >> 8);
			m_buffer[m_position++] = (byte)(value >> 16);
			m_buffer[m_position++] = (byte)(value >> 24);
		}

		public void add(float value)
		{
			add(BitConverter.SingleToInt32Bits(value));
		}

		public void add(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			add((short)bytes.Length);
			Array.Copy(bytes, 0, m_buffer, m_position, bytes.Length);
			m_position += bytes.Length;
		}
	}
}
