// Stand-in for UNet (UnityEngine.Networking): writes a message into a byte buffer, little-endian; unsigned numbers
// packed 7 bits a byte (high bit = more bytes follow). NetworkReader reads the same format back.
using System;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        byte[] _buffer = new byte[64];
        int _length;

        public NetworkWriter()
        {
        }

        public void Write(short value)
        {
            WriteByte((byte)value);
            WriteByte((byte)(value >> 8));
        }

        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            WriteByte((byte)value);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.value);
        }

        public void Write(Vector3 value)
        {
            WriteFloat(value.x);
            WriteFloat(value.y);
            WriteFloat(value.z);
        }

        /// <summary>Puts the body length (all after the 4-byte header of length and type) at the start.</summary>
        internal void FinishMessage()
        {
            int body = _length - 4;
            _buffer[0] = (byte)body;
            _buffer[1] = (byte)(body >> 8);
        }

        internal byte[] ToArray()
        {
            byte[] copy = new byte[_length];
            Array.Copy(_buffer, copy, _length);
            return copy;
        }

        void WriteFloat(float value)
        {
            int bits = BitConverter.SingleToInt32Bits(value);
            for (int i = 0; i < 4; i++) WriteByte((byte)(bits >> (8 * i)));
        }

        void WriteByte(byte value)
        {
            if (_length == _buffer.Length) Array.Resize(ref _buffer, _buffer.Length * 2);
            _buffer[_length++] = value;
        }
    }
}
