namespace Ixdara.Vault.Common {
    using GardaZo.POD;
    using GardaZo.POD.Encoders;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    
    
    /// <summary>
    /// Generic collection of typed name/value pairs
    /// </summary>
    [Serializable()]
    public class FieldCollection : ISerializable {
        
        /// <summary>
        /// Type tags written as the first byte of each field record in the binary form. Changing a
        /// value breaks reading of data written earlier.
        /// </summary>
        private const byte INT_TYPE = 1;
        
        private const byte STRING_TYPE = 2;
        
        private const byte BOOL_TYPE = 3;
        
        private const byte DATETIME_TYPE = 4;
        
        private const byte CURRENCY_TYPE = 5;
        
        private const byte SALEITEM_TYPE = 6;
        
        private const byte DECIMAL_TYPE = 7;
        
        /// <summary>
        /// Values are boxed, so the runtime type chosen by the SetField overload decides which type
        /// tag is written.
        /// </summary>
        private Dictionary<string, object> fields_;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FieldCollection() {
            fields_ = new Dictionary<string, object>();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="collection">Existing collection of fields</param>
        public FieldCollection(FieldCollection collection) {
            // Shallow copy: the new collection gets its own dictionary but shares reference values
            // such as SaleItem instances with the source.
            fields_ = new Dictionary<string, object>(collection.fields_);
        }

        /// <summary>
        /// Constructor that builds a collection of fields by reading from a buffer
        /// </summary>
        /// <param name="stream">data stream</param>
        public FieldCollection(Stream stream) {
            fields_ = new Dictionary<string, object>();
            InitFromStream(stream);
        }
        
        /// <summary>
        /// Rebuilds the fields from serialization entries, one per field, keyed by the field name
        /// as written by GetObjectData.
        /// </summary>
        protected FieldCollection(SerializationInfo info, StreamingContext context) {
			fields_ = new Dictionary<string, object>();

			foreach(SerializationEntry entry in info) {
				fields_.Add(entry.Name, entry.Value);
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			foreach(KeyValuePair<string, object> kvp in fields_) {
				info.AddValue(kvp.Key, kvp.Value);
			}
		}

        /// <summary>
        /// Sets the value of an int Field
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <param name="value">Value of the field</param>
        public void SetField(string name, int value) {
            fields_[name] = value;
        }

        /// <summary>
        /// Sets the value of a string field. If the value is null this call is ignored.
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <param name="value">Value of the field or null</param>
        public void SetField(string name, string value) {
            // A null string, like a null CurrencyAmount or SaleItem, is never stored, so no field
            // ever holds null and Write never has to encode one.
            if ((value != null)) {
                fields_[name] = value;
            }
        }

        /// <summary>
        /// Sets the value of a datetime field
        /// </summary>
        /// <param name="name">NAme of the field</param>
        /// <param name="value">Value of the field</param>
        public void SetField(string name, DateTime value) {
            fields_[name] = value;
        }

        /// <summary>
        /// Sets the value of a bool field
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <param name="value">Value of the field</param>
        public void SetField(string name, bool value) {
            fields_[name] = value;
        }

        /// <summary>
        /// Sets the value of a CurrencyAmount field. If the value is null this call is ignored.
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <param name="value">Value of the field or null</param>
        public void SetField(string name, CurrencyAmount value) {
            if ((value != null)) {
                fields_[name] = value;
            }
        }
        
        /// <summary>
        /// Sets the value of a SaleItem field. If the value is null this call is ignored.
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <param name="value">Value of the field or null</param>        
        public void SetField(string name, SaleItem value) {
            if ((value != null)) {
                fields_[name] = value;
            }
        }

        /// <summary>
        /// Stored with type tag 7 and encoded by DecimalEncoder, separate from CurrencyAmount,
        /// which has no currency code.
        /// </summary>
        public void SetField(string name, decimal value) {
            fields_[name] = value;
        }
        
        /// <summary>
        /// Clears a field if it has been defined. Otherwise this call is ignored.
        /// </summary>
        /// <param name="name">Name of the field to clear</param>
        public void ClearField(string name) {
            // A missing name is ignored; Remove alone would also be a no-op, so the check only
            // avoids the call.
            if (fields_.ContainsKey(name)) {
                fields_.Remove(name);
            }
        }
        
        /// <summary>
        /// Tests whether a field is defined.
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <returns>true iff the field is defined</returns>
        public bool HasField(string name) {
            return fields_.ContainsKey(name);
        }

        /// <summary>
        /// Retrieves the value of a given field.
        /// </summary>
        /// <typeparam name="T">Type of the field's value</typeparam>
        /// <param name="name">Name of the field</param>
        /// <returns>Value of the field</returns>
        /// <exception cref="KeyNotFoundException">thrown if the field is not defined</exception>
        public T GetField<T>(string name) {
            if (!fields_.ContainsKey(name)) {
                throw new KeyNotFoundException();
            }
            // The cast is exact unboxing: asking for long on a field set as int throws
            // InvalidCastException rather than converting.
            return (T)fields_[name];
        }

        /// <summary>
        /// Retrieves the value of a given field.
        /// </summary>
        /// <typeparam name="T">Type of the field's value</typeparam>
        /// <param name="name">Name of the field</param>
        /// <param name="defaultValue">Value that should be returned if the field is unset</param>
        /// <returns>Value of the field</returns>
        public T GetField<T>(string name, T defaultValue) {
            if (!fields_.ContainsKey(name)) {
                return defaultValue;
            }
            // A wrong T throws InvalidCastException even when the field exists; the default is
            // used only when the name is absent.
            return (T)fields_[name];
        }

        /// <summary>
        /// Writes the contents of the collection to a stream
        /// </summary>
        /// <param name="stream">Data stream</param>
        public void Write(System.IO.Stream stream) {
            // Layout: 2-byte big-endian field count, then one record per field. More than 65535
            // fields cannot be represented in the count.
            stream.Write(IntegerEncoder.Encode(fields_.Count, 2, NumberEncoding.MSB).Bytes, 0, 2);
            foreach (string name in fields_.Keys) {
                // FieldToBuffer returns null for a value of any type it does not recognise, which
                // would fail here with a NullReferenceException.
                ByteArray field = FieldToBuffer(name);
                stream.Write(field.Bytes, 0, field.Count);
            }
        }
                                
        /// <summary>
        /// Order-independent comparison: counts must match and every key in the other collection
        /// must exist here with an equal value.
        /// </summary>
        public override bool Equals(object obj) {
            bool result = false;
            FieldCollection fc = obj as FieldCollection;
            if (fc != null) {
                if (fc.fields_.Count == this.fields_.Count) {
                    result = true;
                    foreach (KeyValuePair<string, object> kvp in fc.fields_) {
                        if (!this.fields_.ContainsKey(kvp.Key)) {
                            result = false;
                        } else {
                            // Uses each value's own Equals, so SaleItem compares by content;
                            // CurrencyAmount relies on its own Equals.
                            if (!kvp.Value.Equals(this.fields_[kvp.Key])) {
                                result = false;
                            }
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Existing fields win: only names not already present are copied from additionalFields.
        /// </summary>
        public void MergeFields(FieldCollection additionalFields) {
            foreach(KeyValuePair<string, object> kvp in additionalFields.fields_) {
                if (!this.fields_.ContainsKey(kvp.Key)) {
                    this.fields_.Add(kvp.Key, kvp.Value);
                }
            }
        }
        
        public override string ToString() {
            bool firstTime = true;
            StringBuilder sb = new StringBuilder();
            sb.Append("(");
            foreach (KeyValuePair<string, object> kvp in this.fields_) {
                if (!firstTime) {
                    sb.Append(",");
                } else { firstTime = false; }
                sb.AppendFormat("{0}='{1}'", kvp.Key, kvp.Value);
            }
            sb.Append(")");
            return sb.ToString();
        }
        
        public override int GetHashCode() {
            // Combines each field's name and value hashes with XOR, so the hash does not depend on
            // the order the fields were added in, and equal collections hash the same.
            int hash = 0;
            foreach (KeyValuePair<string, object> kvp in this.fields_) {
                hash ^= kvp.Key.GetHashCode() ^ kvp.Value.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Record header is 5 bytes: type tag, 2-byte big-endian name length, 2-byte big-endian
        /// data length, followed by the name bytes and then the data bytes.
        /// </summary>
        private void ReadField(System.IO.Stream stream) {
            ByteArray hdr = new ByteArray(5);
            // ReadBlock reads until the count is reached or the stream ends, so only a stream that
            // ends early is treated as a malformed collection.
            int len = ReadBlock(stream, hdr.Bytes, 5);
            if (len == 5) {
                byte fieldType = hdr[0];
                long nameLen = IntegerEncoder.Decode(hdr.SubArray(1, 2), 2, NumberEncoding.MSB);
                long dataLen = IntegerEncoder.Decode(hdr.SubArray(3, 2), 2, NumberEncoding.MSB);
                ByteArray fieldData = new ByteArray((int)(nameLen + dataLen));
                // Name and data are read in one block, then split at nameLen.
                if (ReadBlock(stream, fieldData.Bytes, fieldData.Count) == fieldData.Count) {
                    AddField(fieldType, fieldData.SubArray(0, (int)nameLen), fieldData.SubArray((int)nameLen, (int)dataLen));
                } else {
                    throw new ArgumentException("stream does not contain a valid Field Collection");
                }
                
            } else {
                throw new ArgumentException("stream does not contain a valid Field Collection");
            }
        }
        

        
        private void AddField(byte type, ByteArray nameBuffer, ByteArray dataBuffer) {
            // Names are UTF-16, matching BuildField.
            string name = StringEncoder.Decode(nameBuffer, Encoding.Unicode);
            switch(type) {
                case INT_TYPE:
                    // unchecked keeps negative ints: the 4-byte value decodes to a positive long
                    // above int.MaxValue, and the cast wraps it back to the original sign.
                    int val1 = unchecked((int)IntegerEncoder.Decode(dataBuffer, 4, NumberEncoding.MSB));
                    // Add throws on a duplicate name in the stream instead of overwriting the
                    // earlier value.
                    fields_.Add(name, val1);
                    break;
                case STRING_TYPE:
                    string val2 = StringEncoder.Decode(dataBuffer, Encoding.Unicode);
                    fields_.Add(name, val2);
                    break;
                case BOOL_TYPE:
                    // Any nonzero byte reads as true; Write always emits 1 or 0.
                    bool val3 = (dataBuffer[0] != 0);
                    fields_.Add(name, val3);
                    break;
                case DATETIME_TYPE:
                    // Ticks are stored without DateTime.Kind, so a UTC value reads back as
                    // Unspecified.
                    long ticks = IntegerEncoder.Decode(dataBuffer, 8, NumberEncoding.MSB);
                    DateTime val4 = new DateTime(ticks);
                    fields_.Add(name, val4);
                    break;
                case CURRENCY_TYPE:
                    // First 3 bytes are the currency code, then the decimal encoding.
                    string code = StringEncoder.Decode(dataBuffer.SubArray(0,3), Encoding.UTF8);
                    decimal amount = DecimalEncoder.Decode(dataBuffer.SubArray(3, dataBuffer.Count-3));
                    CurrencyAmount val5 = new CurrencyAmount(code, amount);
                    fields_.Add(name, val5);
                    break;
                case SALEITEM_TYPE:
                    // SaleItem data starts with four 2-byte lengths (code, quantity, total,
                    // units), then the four parts packed in that order from offset 8.
                    long sz1 = IntegerEncoder.Decode(dataBuffer.SubArray(0, 2), 2, NumberEncoding.MSB);
                    long sz2 = IntegerEncoder.Decode(dataBuffer.SubArray(2, 2), 2, NumberEncoding.MSB);
                    long sz3 = IntegerEncoder.Decode(dataBuffer.SubArray(4, 2), 2, NumberEncoding.MSB);
                    long sz4 = IntegerEncoder.Decode(dataBuffer.SubArray(6, 2), 2, NumberEncoding.MSB);
                    string s1 = null;
                    // A zero length means the string was null when written, so an empty code reads
                    // back as null.
                    if (sz1 > 0) {
                        s1 = StringEncoder.Decode(dataBuffer.SubArray(8, (int)sz1), Encoding.Unicode);
                    }
                    // Worked example: with a 10-byte code, the quantity starts at offset 8 + 10 =
                    // 18.
                    decimal q = DecimalEncoder.Decode(dataBuffer.SubArray((int)(8 + sz1), (int)sz2));
                    decimal t = DecimalEncoder.Decode(dataBuffer.SubArray((int)(8 + sz1 + sz2), (int)sz3));
                    string s2 = null;
                    if (sz4 > 0) {
                        s2 = StringEncoder.Decode(dataBuffer.SubArray((int)(8 + sz1 + sz2 + sz3), (int)sz4), Encoding.Unicode);
                    }
                    SaleItem val6 = new SaleItem(s1, s2, q, t);
                    fields_.Add(name, val6);
                    break;

                case DECIMAL_TYPE:
                    decimal val7 = DecimalEncoder.Decode(dataBuffer);
                    fields_.Add(name, val7);
                    break;

                default:
                    throw new ArgumentException(string.Format("Unknown field type - {0}", type));
            }
        }
        
        
        private ByteArray FieldToBuffer(string name) {
            ByteArray fieldBuffer = null;
            ByteArray data;
            // The checks follow the type order used by AddField, and each branch must produce data
            // that the matching case there can parse.
            if (fields_[name] is Int32) {
                data = IntegerEncoder.Encode((int)fields_[name], 4, NumberEncoding.MSB);
                fieldBuffer = BuildField(name, INT_TYPE, data);
            } else if (fields_[name] is string) {
                data = StringEncoder.Encode((string)fields_[name], Encoding.Unicode);
                fieldBuffer = BuildField(name, STRING_TYPE, data);
            } else if (fields_[name] is bool) {
                data = new ByteArray(1);
                data[0] = (bool)fields_[name] ? (byte)1 : (byte)0;
                fieldBuffer = BuildField(name, BOOL_TYPE, data);
            } else if (fields_[name] is DateTime) {
                long ticks = ((DateTime)fields_[name]).Ticks;
                data = IntegerEncoder.Encode(ticks, 8, NumberEncoding.MSB);
                fieldBuffer = BuildField(name, DATETIME_TYPE, data);
            } else if (fields_[name] is CurrencyAmount) {
                CurrencyAmount val = (CurrencyAmount)fields_[name];
                // Only the first 3 characters of the code are written; a code shorter than 3
                // characters makes Substring throw ArgumentOutOfRangeException.
                data = StringEncoder.Encode(val.CurrencyCode.Substring(0, 3), Encoding.UTF8);
                data.Append(DecimalEncoder.Encode(val.Amount));
                fieldBuffer = BuildField(name, CURRENCY_TYPE, data);
            } else if (fields_[name] is SaleItem) {
                SaleItem item = GetField<SaleItem>(name);
                ByteArray p = new ByteArray();
                // A null code is written with length 0, which AddField reads back as null.
                if (item.ProductCode != null) {
                    p = StringEncoder.Encode(item.ProductCode, Encoding.Unicode);
                }
                ByteArray q = DecimalEncoder.Encode(item.Quantity);
                ByteArray t = DecimalEncoder.Encode(item.TotalAmount);
                ByteArray u = new ByteArray();
                if (item.UnitMeasure != null) {
                    u = StringEncoder.Encode(item.UnitMeasure, Encoding.Unicode);
                }
                // The extra 8 bytes hold the four 2-byte part lengths.
                data = new ByteArray(p.Count + q.Count + t.Count + u.Count + (2*4));
                IntegerEncoder.Encode(p.Count, 2, NumberEncoding.MSB).CopyInto(data, 2, 0, 0);
                IntegerEncoder.Encode(q.Count, 2, NumberEncoding.MSB).CopyInto(data, 2, 0, 2);
                IntegerEncoder.Encode(t.Count, 2, NumberEncoding.MSB).CopyInto(data, 2, 0, 4);
                IntegerEncoder.Encode(u.Count, 2, NumberEncoding.MSB).CopyInto(data, 2, 0, 6);
                p.CopyInto(data, p.Count, 0, 8);
                q.CopyInto(data, q.Count, 0, 8 + p.Count);
                t.CopyInto(data, t.Count, 0, 8 + p.Count + q.Count);
                u.CopyInto(data, u.Count, 0, 8 + p.Count + q.Count + t.Count);
                fieldBuffer = BuildField(name, SALEITEM_TYPE, data);

            } else if (fields_[name] is decimal) {
                data = DecimalEncoder.Encode((decimal)fields_[name]);
                fieldBuffer = BuildField(name, DECIMAL_TYPE, data);
            }
            
            return fieldBuffer;
        }
        

        private ByteArray BuildField(string name, byte type, ByteArray valBuffer) {
            ByteArray nameBuffer = StringEncoder.Encode(name, Encoding.Unicode);
            // 5-byte header plus name plus data; each length must fit in 2 bytes (at most 65535),
            // so names are limited to 32767 UTF-16 characters.
            ByteArray fieldBuffer = new ByteArray(nameBuffer.Count + 5 + valBuffer.Count);
            fieldBuffer[0] = type;
            IntegerEncoder.Encode(nameBuffer.Count, 2, NumberEncoding.MSB).CopyInto(fieldBuffer, 2, 0, 1);
            IntegerEncoder.Encode(valBuffer.Count, 2, NumberEncoding.MSB).CopyInto(fieldBuffer, 2, 0, 3);
            nameBuffer.CopyInto(fieldBuffer, nameBuffer.Count, 0, 5);
            valBuffer.CopyInto(fieldBuffer, valBuffer.Count, 0, 5 + nameBuffer.Count);
            return fieldBuffer;
        }

        private void InitFromStream(System.IO.Stream stream) {
            ByteArray hdr = new ByteArray(2);
            // An empty stream, or one that ends after one byte, is not a collection.
            if (ReadBlock(stream, hdr.Bytes, 2) == 2) {
                long count = IntegerEncoder.Decode(hdr, 2, NumberEncoding.MSB);
                // A stream with fewer records than the count causes ReadField to throw
                // ArgumentException.
                for (int i = 0; (i < count); i++) {
                    ReadField(stream);
                }
            } else {
                throw new ArgumentException("stream does not contain a valid Field Collection");
            }
        }

        private static int ReadBlock(System.IO.Stream stream, byte[] buffer, int count) {
            int total = 0;
            int len = 1;
            while ((total < count) && (len > 0)) {
                len = stream.Read(buffer, total, count - total);
                total += len;
            }
            return total;
        }
    }
}
