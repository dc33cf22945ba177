// Stand-in for UNet (UnityEngine.Networking): reads back what NetworkWriter wrote; reading past the end throws.
using System;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        readonly byte[] _buffer;
        int _position;

        internal NetworkReader(byte[] buffer)
        {
            _buffer = buffer;
        }

        /// <summary>
        /// Values are decoded seven bits a byte, low bits first. UNet instead keeps values up to
        /// 240 in one byte and marks longer forms in the first byte, so bytes written by UNet
        /// decode differently here.
        /// </summary>
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
            throw new FormatException("NetworkReader: packed number longer than 5 bytes");
        }

        public Vector3 ReadVector3()
        {
            float x = ReadFloat();
            float y = ReadFloat();
            float z = ReadFloat();
            return new Vector3(x, y, z);
        }

        internal short ReadInt16()
        {
            int low = ReadByte();
            return (short)(low | ReadByte() << 8);
        }

        internal NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        float ReadFloat()
        {
            int bits = 0;
            for (int i = 0; i < 4; i++) bits |= ReadByte() << (8 * i);
            return BitConverter.Int32BitsToSingle(bits);
        }

        byte ReadByte()
        {
            if (_position >= _buffer.Length)
                throw new IndexOutOfRangeException("NetworkReader: read past the end of a " + _buffer.Length + "-byte message");
            return _buffer[_position++];
        }
    }
}
