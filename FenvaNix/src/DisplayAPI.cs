/*
 * Builds native structures as raw byte buffers: typed getters and setters read and write fields at
 * byte offsets with BitConverter in the machine's byte order. devicemodeW names a few fields of a
 * 192-byte buffer, and its Data is handed as-is to native calls. Bytes never set stay zero.
 */
using System;
using System.Text;

namespace FenvaNix
{
    public class SelfMarshalledStruct
    {
        /// <summary>
        /// Data returns this same array, so anything written into it after it is handed out is
        /// visible to the getters.
        /// </summary>
        protected byte[] data;
        public SelfMarshalledStruct(int size)
        {
            data = new byte[size];
        }
        #region GetterSetters
        public char GetChar(int offset)
        {
            return BitConverter.ToChar(data, offset);
        }

        public void SetChar(int offset, char val)
        {

            // Copies the two bytes of the UTF-16 code unit, so offset plus 2 must lie inside data
            // or BlockCopy throws.
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
        }
        public int GetInt32(int offset)
        {
            return BitConverter.ToInt32(data, offset);
        }
        public void SetInt32(int offset, int val)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 4);
        }
        public uint GetUInt32(int offset)
        {
            return BitConverter.ToUInt32(data, offset);
        }
        public void SetUInt32(int offset, uint val)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 4);
        }
        public Int16 GetInt16(int offset)
        {
            return BitConverter.ToInt16(data, offset);
        }
        public void SetInt16(int offset, Int16 val)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
        }
        public UInt16 GetUInt16(int offset)
        {
            return BitConverter.ToUInt16(data, offset);
        }
        public void SetUInt16(int offset, UInt16 val)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
        }
        public string GetStringUni(int offset, int len)
        {
            // len counts bytes, not characters; trailing NUL padding is stripped, so a 64-byte
            // field holding "AB" returns "AB".
            return System.Text.Encoding.Unicode.GetString(data, offset, len).TrimEnd('\0');
        }
        public void SetStringUni(string str, int offset, int len)
        {
            // Here len counts characters: at most len characters are encoded, two bytes each, and
            // nothing beyond them is cleared.
            System.Text.Encoding.Unicode.GetBytes(str, 0, Math.Min(str.Length, len), data, offset);
        }
        public byte this[int offset]
        {
            set
            {
                data[offset] = value;
            }
            get
            {
                return data[offset];
            }
        }

        /// <summary>
        /// Reads only Int32, Int16, UInt32, UInt16 and byte, boxing the result; any other type,
        /// including string, returns null.
        /// </summary>
        public object Get(Type t, int offset)
        {
            if (t.IsPrimitive)
            {
                if (t.BaseType == typeof(Int32) || t == typeof(Int32))
                {
                    return this.GetInt32(offset); ;
                }
                else if (t.BaseType == typeof(Int16) || t == typeof(Int16))
                {
                   return  this.GetInt16(offset); ;
                }
                else if (t.BaseType == typeof(UInt32) || t == typeof(UInt32))
                {
                 return this.GetUInt32(offset); ;
                }
                else if (t.BaseType == typeof(UInt16) || t == typeof(UInt16))
                {
                    return this.GetUInt16(offset);
                }
                else if (t.BaseType == typeof(byte) || t == typeof(byte))
                {
                    return this[offset];
                }

            }
            return null;
        }
        /// <summary>
        /// Val must unbox to exactly t or the cast throws InvalidCastException, e.g. a boxed int
        /// with typeof(UInt16); a string is encoded in full, starting at offset.
        /// </summary>
        public void Set(Type t, int offset, Object Val)
        {
            if (t.IsPrimitive)
            {
                if (t.BaseType == typeof(Int32) || t == typeof(Int32))
                {
                    this.SetInt32(offset, (Int32)Val);
                }
                else if (t.BaseType == typeof(Int16) || t == typeof(Int16))
                {
                    this.SetInt16(offset, (Int16)Val);
                }
                else if (t.BaseType == typeof(UInt32) || t == typeof(UInt32))
                {
                    this.SetUInt32(offset, (UInt32)Val);
                }
                else if (t.BaseType == typeof(UInt16) || t == typeof(UInt16))
                {
                    this.SetUInt16(offset, (UInt16)Val);
                }
                else if (t.BaseType == typeof(byte) || t == typeof(byte))
                {
                    this[offset] = (byte)Val;
                }

            }
            else if (t == typeof(string))
            {
                this.SetStringUni((string)Val, offset, ((string)Val).Length);
            }
        }

        #endregion
        //Returns the underlaying data
        public byte[] Data
        {
            get { return data; }
        }
    }


    public class devicemodeW : SelfMarshalledStruct
    {
        #region Constructor
        public devicemodeW()
            : base(192)
        {
            // Records the buffer size, 192, in the size field at offset 68 before any other field
            // is set.
            dmSize = (ushort)this.Data.Length;
        }
        #endregion

        #region Properties

        public UInt16 dmSize
        {
            get
            {
                return GetUInt16(68);
            }
            set
            {
                SetUInt16(68, value);
            }
        }
        /// <summary>
        /// Flags which fields the native call should read; ChangeMode sets only the orientation
        /// flag.
        /// </summary>
        public DM_Fields dmFields
        {
            set
            {
                SetUInt32(72, (uint)value);
            }
            get
            {
                return (DM_Fields)GetUInt32(72);
            }
        }
        /// <summary>
        /// Stored as 32 bits at offset 0xBC.
        /// </summary>
        public DMD dmDisplayOrientation
        {
            get
            {
                return (DMD)GetUInt32(0xBC);
            }
            set
            {
                SetUInt32(0xBC, (uint)value);
            }
        }
        #endregion
    }
}
