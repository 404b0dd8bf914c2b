/*
 * Item field reader handed to ItemInstance.ReadFrom: ReadByte, ReadUInt16 and ReadUInt32, all
 * little-endian as general_byte_array_operator writes them. SpaceDecoder extends it, so the
 * packet reader can be handed on as it is.
 */
namespace App.Codecs
{
	public class ItemFieldReader
	{
		protected byte[] m_buffer;
		protected int m_position;

		public ItemFieldReader(byte[] buffer)
		{
			m_buffer = buffer;
		}

		public byte ReadByte()
		{
			return m_buffer[m_position++];
		}

		public ushort ReadUInt16()
		{
			ushort value = (ushort)(m_buffer[m_position] | (m_buffer[m_position + 1] << 8));
			m_position += 2;
			return value;
		}

		public uint ReadUInt32()
		{
			uint value = (uint)(m_buffer[m_position] | (m_buffer[m_position + 1] << 8) | (m_buffer[m_position + 2] << 16) | (m_buffer[m_position + 3] << 24));
			m_position += 4;
			return value;
		}
	}
}
