/*
 * Holds a mutable byte buffer behind the collection, indexer and equality members that the
 * encoders read and write. Most constructors copy their input, but ToBytes and Bytes hand out the
 * live buffer, so writes through them change this object. Each Append allocates a new array of the
 * combined length and swaps it in, so arrays taken out earlier keep the old contents. Equality and
 * the hash work on content, and ToString renders hex through the shared Hex encoding.
 */
using System;
using System.Collections;
using GardaZo.POD.Encoders;

namespace GardaZo.POD
{
	[Serializable]
	public class ByteArray: ICollection
	{
		public ByteArray()
		{
			this.buffer_ = new byte[0];
		}

		public ByteArray(int size)
		{
			this.buffer_ = new byte[size];
		}

		public ByteArray(int size, byte filler)
		{
			this.buffer_ = new byte[size];
			for (int idx = 0; idx < size; idx++)
			{
				this.buffer_[idx] = filler;
			}
		}

		public ByteArray(byte[] bytes)
		{
			this.buffer_ = (byte[]) bytes.Clone();
		}

		/// <summary>
		/// With clone false the caller's array becomes the buffer, and later writes on either side
		/// show in both.
		/// </summary>
		public ByteArray(byte[] bytes, bool clone)
		{
			if (clone)
			{
				this.buffer_ = (byte[]) bytes.Clone();
			}
			else
			{
				this.buffer_ = bytes;
			}
		}

		public ByteArray(ByteArray bytes)
		{
			this.buffer_ = (byte[]) bytes.buffer_.Clone();
		}

		public byte this[int index]
		{
			get
			{
				return this.buffer_[index];
			}
			set
			{
				this.buffer_[index] = value;
			}
		}

		public byte[] ToBytes()
		{
			return this.buffer_;
		}

		public byte[] Bytes
		{
			get
			{
				return this.buffer_;
			}
		}

		public override bool Equals(object obj)
		{
			bool result = false;
			byte[] b = null;

			// A null or any other type leaves b null and the result false, while a plain byte[]
			// with the same content compares equal.
			if (obj is ByteArray)
			{
				b = ((ByteArray) obj).buffer_;
			}
			else
			{
				b = obj as byte[];
			}

			if (b != null)
			{
				if (this.buffer_.Length == b.Length)
				{
					int i = 0;
					result = true;
					while ( (i < this.buffer_.Length) && result)
					{
						result = (this.buffer_[i] == b[i]);
						i++;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Hashes the content, so ByteArrays that Equals calls equal hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return (int)CRC32.Compute(this.buffer_);
		}

		public override string ToString()
		{
			return StringEncoder.Decode(this, PODEncoding.Hex);
		}

		public void Append(byte b)
		{
			byte[] newBuffer = new byte[this.buffer_.Length + 1];

			this.buffer_.CopyTo(newBuffer, 0);
			newBuffer[this.buffer_.Length] = b;

			this.buffer_ = newBuffer;
		}

		public void Append(byte b, int count)
		{
			byte[] newBuffer = new byte[this.buffer_.Length + count];

			this.buffer_.CopyTo(newBuffer, 0);
			for (int i = 0; i < count; i++)
			{
				newBuffer[this.buffer_.Length + i] = b;
			}

			this.buffer_ = newBuffer;
		}

		/// <summary>
		/// Appending n bytes to a buffer of m allocates m+n and copies both parts, so repeated
		/// single-byte appends copy the whole buffer each time.
		/// </summary>
		public void Append(byte[] bytes)
		{
			byte[] newBuffer = new byte[this.buffer_.Length + bytes.Length];

			this.buffer_.CopyTo(newBuffer, 0);
			for (int i = 0; i < bytes.Length; i++)
			{
				newBuffer[this.buffer_.Length + i] = bytes[i];
			}

			this.buffer_ = newBuffer;
		}

		public void Append(ByteArray bytes)
		{
			Append(bytes.ToBytes());
		}

		/// <summary>
		/// Copies length bytes starting at index into a new ByteArray; a range past the end throws
		/// from the array index.
		/// </summary>
		public ByteArray SubArray(int index, int length)
		{
			ByteArray result = new ByteArray(length);

			for (int i = 0; i < length; i++)
			{
				result.buffer_[i] = this.buffer_[index + i];
			}

			return result;
		}
		
#region ICollection Methods

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public int Count
		{
			get
			{
				return this.buffer_.Length;
			}
		}

		public void CopyTo(Array array, int index)
		{
			this.buffer_.CopyTo(array, index);
		}

		/// <summary>
		/// Copies count bytes from fromPos here to toPos in the target through its indexer, so the
		/// target must already be large enough; it does not grow.
		/// </summary>
		public void CopyInto(ByteArray bytes, int count, int fromPos, int toPos)
		{
			for (int i = 0; i < count; i++)
			{
				bytes[toPos + i] = this.buffer_[fromPos + i];
			}
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IEnumerable implementation
		public IEnumerator GetEnumerator()
		{
			// The enumerator keeps the buffer as it is now; a later Append replaces buffer_, and
			// the enumeration goes on walking the old array.
			return new Enumerator(this.buffer_);
		}
		#endregion


		class Enumerator: IEnumerator
		{
			private byte[] buffer_;
			private int pos_ = -1;

			public Enumerator(byte[] buffer)
			{
				if (buffer != null)
				{
					this.buffer_ = buffer;
				}
				else
				{
					this.buffer_ = new byte[0];
				}
			}

			public void Reset()
			{
				this.pos_ = -1;
			}

			/// <summary>
			/// Current is valid only after MoveNext returned true; at -1 or past the end the array
			/// index throws.
			/// </summary>
			public object Current
			{
				get
				{
					return this.buffer_[this.pos_];
				}
			}

			public bool MoveNext()
			{
				return (++this.pos_ < this.buffer_.Length);
			}
		}

		private byte[] buffer_ = null;
	}
}
