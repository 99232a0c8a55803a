using System;
using System.Xml;
using System.Xml.Serialization;

namespace ValroVex
{
	/// <summary>
	/// Estensioni per la scrittura tramite <see cref="XmlWriter"/>
	/// </summary>
	static class XmlWriterExtensions
	{
		/// <summary>
		/// Scrive un attributo se il valore non è nullo
		/// </summary>
		/// <param name="writer">Scrittore XML</param>
		/// <param name="name">Nome dell'attributo</param>
		/// <param name="value">Valore</param>
		/// <returns>Vero in caso di successo, falso altrimenti</returns>
		public static bool WriteAttribute(this XmlWriter writer, string name, Any value = default(Any))
		{
			// A null writer returns false without throwing.
			if (writer == null)
				return false;

			try
			{
				// A null value writes nothing but still counts as success.
				if (!value.IsNull)
					writer.WriteAttributeString(name, (string)value.ToInvariant());

				return true;
			}
			catch (Exception xc) { Fault.Catch(xc, name); return false; }
		}

		/// <summary>
		/// Scrive un elemento se il valore non è nullo
		/// </summary>
		/// <param name="writer">Scrittore XML</param>
		/// <param name="name">Nome dell'elemento</param>
		/// <param name="value">Valore</param>
		/// <returns>Vero in caso di successo, falso altrimenti</returns>
		public static bool WriteElement(this XmlWriter writer, string name, Any value = default(Any))
		{
			if (writer == null)
				return false;

			try
			{
				if (!value.IsNull)
					writer.WriteElementString(name, (string)value.ToInvariant());

				return true;
			}
			catch (Exception xc) { Fault.Catch(xc, name); return false; }
		}

		/// <summary>
		/// Apre un elemento che viene chiuso al rilascio dell'oggetto restituito
		/// </summary>
		/// <param name="writer">Scrittore XML</param>
		/// <param name="name">Nome dell'elemento</param>
		/// <returns>Oggetto da rilasciare per chiudere l'elemento, oppure null in caso di errore</returns>
		public static IDisposable WritingElement(this XmlWriter writer, string name)
		{
			if (writer == null)
				return null;

			try
			{
				writer.WriteStartElement(name);

				// The end element is written when the returned object is disposed. Nested handles
				// must be disposed in reverse order of opening.
				return Fault.TryOnDispose(writer.WriteEndElement);
			}
			catch (Exception xc) { Fault.Catch(xc, name); return null; }
		}

		/// <summary>
		/// Serializza un oggetto come elemento
		/// </summary>
		/// <param name="writer">Scrittore XML</param>
		/// <param name="name">Nome dell'elemento</param>
		/// <param name="element">Oggetto da serializzare</param>
		/// <returns>Vero in caso di successo, falso altrimenti</returns>
		public static bool SerializeElement(this XmlWriter writer, string name, object element)
		{
			if (writer == null)
				return false;

			try
			{
				// A null element writes nothing and returns true.
				if (element == null)
					return true;

				IXmlSerializable serializable = element as IXmlSerializable;

				if (serializable != null)
				{
					// WriteXml writes only content, so the wrapping element is written here.
					writer.WriteStartElement(name);
					serializable.WriteXml(writer);
					writer.WriteEndElement();
					return true;
				}

				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				// An empty prefix/namespace pair stops XmlSerializer from adding the xsi and xsd
				// namespace declarations.
				ns.Add("", "");

				Any.Serializer<object>(element, name).Serialize(writer, element, ns);

				return true;
			}
			catch (Exception xc) { Fault.Catch(xc, name); return false; }
		}
	}
}
