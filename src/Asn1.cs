/*
 * Holds one ASN.1 element as class, encoding and tag fields plus its content bytes, and converts
 * between that form and tag-length-value bytes. Build writes one tag byte, a short or long-form
 * length and the content. Parse does the reverse on this element's content, reading it as a run of
 * encoded elements and returning all of them or none. The Set methods and Create factories fill
 * the content for Boolean, Integer, OctetString, Null, ObjectIdentifier and Sequence values, and
 * the matching getters decode it only when the tag matches, returning a default otherwise.
 * SetSequence builds each child into the content, and Sequence parses the children back out.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ValroVex
{
	// ASN.1 basic type processing class
	class Asn1
	{
		#region Member Variables

		/// <summary>
		/// Content octets only; Build adds the tag and length bytes around them.
		/// </summary>
		protected BinaryData	m_raw;

		// construction
		public Asn1(BinaryData raw = null)
		{
			Class=Asn1Class.Universal;
			Encoding=Asn1Encoding.Primitive;
			Tag=Asn1Tag.NotDefined;
			Raw=raw;
		}

		#endregion



		// ASN.1 class
		public Asn1Class Class
		{
			get; set;
		}

		// ASN.1 encoding
		public Asn1Encoding Encoding
		{
			get; set;
		}

		// ASN.1 tag
		public Asn1Tag Tag
		{
			get; set;
		}

		// ASN.1 raw data
		public BinaryData Raw
		{
			get
			{
				return m_raw;
			}
			set
			{
				// null is not allowed as an m_raw value
				m_raw=value??new BinaryData((byte[])null);
			}
		}



		// Parse the raw data
		public Asn1Collection Parse()
		{
			Asn1Collection	ac=new Asn1Collection();
			bool			result=true;
			try
			{
				// Each element is one tag byte, a length and that many content bytes, so 02 01 05
				// yields one Integer element with content 05.
				int	total=m_raw.Length;
				int	offset=0;
				while (offset<total)
				{
					var	asn1=new Asn1();
					byte[]	tmp;

					// get class, encoding, and tag
					if ((result=(tmp=m_raw.GetBytes(offset++, 1)).Length==1))
					{
						asn1.Class=(Asn1Class)(tmp[0]&0xc0);
						asn1.Encoding=(Asn1Encoding)(tmp[0]&0x20);
						asn1.Tag=(Asn1Tag)(tmp[0]&0x1f);
						result=asn1.Tag!=Asn1Tag.NotSupported;
					}

					// get length
					int	length=0;
					if (result)
						result=(tmp=m_raw.GetBytes(offset++, 1)).Length==1;
					if (result)
					{
						length=tmp[0];
						// A first length byte above 0x80 gives, in its low seven bits, how many
						// big-endian length bytes follow, up to four, so 82 01 2C means 300.
						// Exactly 0x80 goes to the else branch and fails.
						if (length>0x80)
						{
							int	size=length&0x7f;
							result=size<=4;
							if (result)
								result=(tmp=m_raw.GetBytes(offset, size)).Length==size;
							if (result)
							{
								length=0;
								for (int ii=0; ii<size; ii++)
									length=(length<<8)|tmp[ii];
								offset+=size;
							}
						}
						else
							result=length<0x80;
					}

					// get value
					if (result)
					{
						// If GetBytes returns fewer bytes than the length, the input is truncated
						// and the whole parse fails.
						result=(asn1.Raw=(BinaryData)m_raw.GetBytes(offset, length)).Length==length;
						offset+=length;
					}

					if (!result)
						break;
					ac.Add(asn1);
				}
			}
			catch {result=false;}
			// Any failure, including an exception, empties the collection.
			if (!result)
				ac.Clear();
			return ac;
		}

		// build the raw data
		public BinaryData Build()
		{
			var	lst=new List<byte>();
			try
			{
				// class, encoding, and tag
				lst.Add((byte)((int)Class|(int)Encoding|(byte)Tag));

				// length
				int	length=m_raw.Length;
				// Lengths of 0x80 or more are written as minimal big-endian bytes after the tag
				// byte, and their count byte is then inserted at index 1 ahead of them, so 300
				// becomes 82 01 2C.
				if (length>=0x80)
				{
					int		size=0;
					bool	save=false;
					for (int ii=24; ii>=0; ii-=8)
					{
						int	value=(length>>ii)&0xff;
						if (save || value!=0 || ii==0)
						{
							lst.Add((byte)value);
							size++;
							save=true;
						}
					}
					lst.Insert(1, (byte)(size|0x80));
				}
				else
					lst.Add((byte)length);

				// value
				lst.AddRange(m_raw);
			}
			catch {lst.Clear();}
			return (BinaryData)lst.ToArray();
		}



		// ASN.1 Boolean
		public bool SetBoolean(bool value)
		{
			// SetInteger stores the single byte 0xFF or 0x00 as an Integer, and the tag is then
			// switched to Boolean.
			bool	result=this.SetInteger(value?0xff:0, 1);
			if (result)
				Tag=Asn1Tag.Boolean;
			return result;
		}
		public bool Boolean
		{
			get
			{
				// Integer reads only Integer tags, so the content is read here.
				return Tag==Asn1Tag.Boolean && m_raw!=null && m_raw.Length>0 && m_raw[0]!=0;
			}
		}
		/// <summary>
		/// Each factory returns null when its setter fails; SetOctetString and SetNull always
		/// succeed.
		/// </summary>
		public static Asn1 CreateBoolean(bool value)
		{
			var	asn1=new Asn1();
			if (!asn1.SetBoolean(value))
				asn1=null;
			return asn1;
		}

		// ASN.1 Integer
		public bool SetInteger(int value, int minlength=1)
		{
			bool	result=true;
			try
			{
				var	lst=new List<byte>();

				if (minlength<1)
					minlength=1;
				// minlength goes from bytes to bits. Leading zero bytes are dropped except within
				// the lowest minlength bytes, so 5 gives 05 and 0x1234 with minlength 4 gives 00
				// 00 12 34.
				minlength*=8;

				bool	save=false;
				for (int ii=24; ii>=0; ii-=8)
				{
					int	data=(value>>ii)&0xff;
					if (save || data!=0 || ii<minlength)
					{
						lst.Add((byte)data);
						save=true;
					}
				}

				Class=Asn1Class.Universal;
				Encoding=Asn1Encoding.Primitive;
				Tag=Asn1Tag.Integer;
				m_raw=(BinaryData)lst.ToArray();
			}
			catch {result=false;}
			return result;
		}
		public int Integer
		{
			get
			{
				int	value=0;
				// The content is accumulated big-endian into an int, so four FF bytes give -1.
				// Other tags, empty content or an exception give 0.
				if (Tag==Asn1Tag.Integer)
				{
					try
					{
						int	length=m_raw.Length;
						for (int ii=0; ii<length; ii++)
							value=(value<<8)|m_raw[ii];
					}
					catch {value=0;}
				}
				return value;
			}
		}
		public static Asn1 CreateInteger(int value, int minlength=1)
		{
			var	asn1=new Asn1();
			if (!asn1.SetInteger(value, minlength))
				asn1=null;
			return asn1;
		}

		// ASN.1 Octetstring
		public bool SetOctetString(BinaryData value)
		{
			Class=Asn1Class.Universal;
			Encoding=Asn1Encoding.Primitive;
			Tag=Asn1Tag.OctetString;
			Raw=value;
			return true;
		}
		public BinaryData OctetString
		{
			get
			{
				// Any tag other than OctetString builds the result from null instead of from the
				// content.
				return new BinaryData((byte[])(Tag==Asn1Tag.OctetString?m_raw:null));
			}
		}
		public static Asn1 CreateOctetString(BinaryData value)
		{
			var	asn1=new Asn1();
			if (!asn1.SetOctetString(value))
				asn1=null;
			return asn1;
		}

		// ASN.1 Null
		public bool SetNull()
		{
			Class=Asn1Class.Universal;
			Encoding=Asn1Encoding.Primitive;
			Tag=Asn1Tag.Null;
			m_raw.Clear();
			return true;
		}
		public bool Null
		{
			get
			{
				return Tag==Asn1Tag.Null && m_raw.Length==0;
			}
		}
		public static Asn1 CreateNull()
		{
			var	asn1=new Asn1();
			if (!asn1.SetNull())
				asn1=null;
			return asn1;
		}

		// ASN.1 ObjectIdentifier
		public bool SetObjectIdentifier(string value)
		{
			bool	result=true;
			try
			{
				var	lst=new List<byte>();

				// The first two arcs merge into first*40+second. Each value is written in base 128
				// with the high bit set on every byte but the last, so 1.2.840 becomes 2A 86 48. A
				// parse error returns false before any field changes.
				string[] tokens=value.ValidTrimmedString().Split('.');
				int total=tokens.Length;
				for (int ii=0; ii<total; ii++)
				{
					int	data=int.Parse(tokens[ii]);
					if (ii==0)
					{
						data*=40;
						if (++ii<total)
							data+=int.Parse(tokens[ii]);
					}

					bool	save=false;
					for (int jj=28; jj>=0; jj-=7)
					{
						int	chunk=(data>>jj)&0x7f;
						if (save || chunk!=0 || jj==0)
						{
							if (jj>0)
								chunk|=0x80;
							lst.Add((byte)chunk);
							save=true;
						}
					}
				}

				Class=Asn1Class.Universal;
				Encoding=Asn1Encoding.Primitive;
				Tag=Asn1Tag.ObjectIdentifier;
				m_raw=(BinaryData)lst.ToArray();
			}
			catch {result=false;}
			return result;
		}
		public string ObjectIdentifier
		{
			get
			{
				var	lst=new List<string>();

				if (Tag==Asn1Tag.ObjectIdentifier)
				{
					try
					{
						int total=m_raw.Length;
						int n=0;
						for (int ii=0; ii<total; ii++)
						{
							int value=m_raw[ii]&0x7f;
							n=(n<<7)+value;
							// A byte with its high bit clear ends the current subidentifier.
							// Trailing bytes that never reach such a byte are dropped.
							if (value==m_raw[ii])
							{
								if (lst.Count==0)
								{
									// The first subidentifier splits back into two arcs, so 42
									// gives 1 and 2; the first arc is at most 2, so 2.100 is 180.
									int firstArc=Math.Min(n/40, 2);
									lst.Add(firstArc.ToString());
									n-=firstArc*40;
								}
								lst.Add(n.ToString());
								n=0;
							}
						}
					}
					catch {lst.Clear();}
				}
				// A non-ObjectIdentifier tag or a decoding exception yields an empty string.
				return string.Join(".", lst.ToArray());
			}
		}
		public static Asn1 CreateObjectIdentifier(string value)
		{
			var	asn1=new Asn1();
			if (!asn1.SetObjectIdentifier(value))
				asn1=null;
			return asn1;
		}

		// ASN.1 Sequence
		public bool SetSequence(Asn1Collection ac)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					var	lst=new List<byte>();
					if (ac!=null)
					{
						// Null children are skipped and a null collection gives empty content. An
						// exception returns false with the fields unchanged.
						foreach (Asn1 asn1 in ac)
						{
							if (asn1!=null)
								lst.AddRange(asn1.Build());
						}
					}

					Class=Asn1Class.Universal;
					Encoding=Asn1Encoding.Constructed;
					Tag=Asn1Tag.Sequence;
					m_raw=(BinaryData)lst.ToArray();
					return true;
				}
			}
			catch
			{
				return false;
			}
		}
		public Asn1Collection Sequence
		{
			get
			{
				using (Fault.ActionNone())
					return Tag==Asn1Tag.Sequence?this.Parse():new Asn1Collection();
			}
		}
		public static Asn1 CreateSequence(Asn1Collection ac)
		{
			var	asn1=new Asn1();
			if (!asn1.SetSequence(ac))
				asn1=null;
			return asn1;
		}
	}
}
