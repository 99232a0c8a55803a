/*
 * Attribute that stores XML writer settings on a type, read back through GetStyleOf<T>, which
 * falls back to a default instance when the type has none. Most properties forward into a single
 * XmlWriterSettings instance, which starts with indentation on.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ValroVex
{
	[SmartAssembly.Attributes.DoNotPruneType]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Interface, Inherited = false)]
	internal sealed class XmlStyleAttribute : System.Attribute
	{
		public bool OmitXmlDeclaration
		{
			get
			{
				return Settings.OmitXmlDeclaration;
			}
			set
			{
				Settings.OmitXmlDeclaration = value;
			}
		}

		public bool OmitNamespaces { get; set; } = false;

		public XmlSerializerNamespaces Namespaces
		{
			get
			{
				// Off yields null; on yields a set holding only the empty name, which
				// XmlSerializer treats as a request to leave out its default xsi and xsd
				// declarations.
				if (!OmitNamespaces)
				{
					return null;
				}
				return new XmlSerializerNamespaces(new XmlQualifiedName[1] { XmlQualifiedName.Empty });
			}
		}

		public NewLineHandling NewLineHandling
		{
			get
			{
				return Settings.NewLineHandling;
			}
			set
			{
				Settings.NewLineHandling = value;
			}
		}

		public string NewLineChars
		{
			get
			{
				return Settings.NewLineChars;
			}
			set
			{
				Settings.NewLineChars = value;
			}
		}

		public bool Indent
		{
			get
			{
				return Settings.Indent;
			}
			set
			{
				Settings.Indent = value;
			}
		}

		public string IndentChars
		{
			get
			{
				return Settings.IndentChars;
			}
			set
			{
				Settings.IndentChars = value;
			}
		}

		public XmlWriterSettings Settings { get; } = new XmlWriterSettings
		{
			Indent = true
		};

		public static XmlStyleAttribute GetStyleOf<T>()
		{
			try
			{
				// Inherited = false on the usage means inherit: true finds no copy on base types,
				// so only T's own attribute is returned.
				object[] customAttributes = typeof(T).GetCustomAttributes(typeof(XmlStyleAttribute), inherit: true);
				if (customAttributes.Length != 0)
				{
					return (XmlStyleAttribute)customAttributes[0];
				}
			}
			catch
			{
			}
			// A missing attribute or any reflection error leads here, so callers never receive
			// null.
			return new XmlStyleAttribute();
		}
	}
}
