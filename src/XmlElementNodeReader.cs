using System;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ValroVex
{
    /// <summary>
    /// Lettore degli elementi figli di un elemento XML, per le implementazioni di
    /// <see cref="IXmlSerializable.ReadXml"/>: legge ciò che scrivono le estensioni di
    /// <see cref="XmlWriterExtensions"/>.
    /// <para>
    /// Il lettore deve essere posizionato sull'elemento contenitore. Gli elementi figli si
    /// scorrono con <see cref="NextElement"/> e si leggono con ReadElement e DeserializeElement,
    /// che agiscono solo se il nome coincide; l'elemento corrente viene letto al più una volta e,
    /// se nessuno lo legge, viene saltato. Al rilascio l'elemento contenitore risulta letto per
    /// intero, fine compresa, come richiesto da <see cref="IXmlSerializable.ReadXml"/>.
    /// </para>
    /// </summary>
    sealed class XmlElementNodeReader : IDisposable
    {
        #region Costruttore
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="reader">Lettore posizionato sull'elemento contenitore (o prima di esso)</param>
        public XmlElementNodeReader(XmlReader reader)
        {
            m_reader = reader ?? throw new ArgumentNullException(nameof(reader));

            // A reader just created is positioned before the document element.
            m_reader.MoveToContent();
            if (m_reader.NodeType != XmlNodeType.Element)
                throw new XmlException("Elemento XML non trovato");

            m_depth = m_reader.Depth;
            Name = m_reader.Name;
        }
        #endregion

        #region Proprietà
        /// <summary>
        /// Nome dell'elemento corrente: il contenitore prima di <see cref="NextElement"/>, poi
        /// l'elemento figlio corrente (null al termine)
        /// </summary>
        public string Name { get; private set; }
        #endregion

        #region Lettura
        /// <summary>
        /// Passa all'elemento figlio successivo, saltando quello corrente se nessuno lo ha letto
        /// </summary>
        /// <returns>Vero se c'è un elemento figlio, falso al termine del contenitore</returns>
        public bool NextElement()
        {
            if (m_state == State.Ended)
                return false;

            if (m_state == State.Container)
            {
                // <Name/> has no children and no end tag.
                if (m_reader.IsEmptyElement)
                {
                    m_reader.Read();
                    return End();
                }
                m_reader.Read();
            }
            else if (m_state == State.Child)
            {
                // Not read by anyone: skipped with all its content.
                m_reader.Skip();
            }

            // Text, whitespace and comments between the elements are passed over.
            while (!m_reader.EOF)
            {
                if (m_reader.NodeType == XmlNodeType.Element && m_reader.Depth == m_depth + 1)
                {
                    m_state = State.Child;
                    Name = m_reader.Name;
                    return true;
                }
                if (m_reader.NodeType == XmlNodeType.EndElement && m_reader.Depth == m_depth)
                {
                    m_reader.Read();
                    return End();
                }
                if (m_reader.NodeType == XmlNodeType.Element)
                    m_reader.Skip();
                else
                    m_reader.Read();
            }
            return End();
        }

        /// <summary>
        /// Legge un attributo dell'elemento corrente
        /// </summary>
        /// <param name="name">Nome dell'attributo</param>
        /// <returns>Il valore come testo in cultura invariante, oppure <see cref="Any.Null"/> se l'attributo manca</returns>
        public Any ReadAttribute(string name)
        {
            if (!IsOnElement || string.IsNullOrEmpty(name))
                return Any.Null;

            string text = m_reader.GetAttribute(name);
            return text == null ? Any.Null : new Any(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Legge un attributo dell'elemento corrente convertito nel tipo del valore predefinito
        /// </summary>
        /// <param name="name">Nome dell'attributo</param>
        /// <param name="defValue">Valore se l'attributo manca o non è convertibile</param>
        public T ReadAttribute<T>(string name, T defValue)
        {
            Any value = ReadAttribute(name);
            if (value.IsNull)
                return defValue;
            return value.To(defValue);
        }

        /// <summary>
        /// Legge il testo dell'elemento corrente, se ha il nome specificato
        /// </summary>
        /// <param name="name">Nome dell'elemento</param>
        /// <param name="action">Azione chiamata con il valore come testo in cultura invariante (vuoto per un elemento vuoto)</param>
        public void ReadElement(string name, Action<Any> action)
        {
            if (!IsCurrent(name))
                return;

            string text;
            try
            {
                m_state = State.Read;
                text = ReadText();
            }
            catch (Exception xc)
            {
                // The reader is no longer in a known place: nothing more is read.
                End();
                Fault.Catch(xc, name);
                return;
            }

            try
            {
                action?.Invoke(new Any(text, CultureInfo.InvariantCulture));
            }
            catch (Exception xc) { Fault.Catch(xc, name, text); }
        }

        /// <summary>
        /// Legge il testo dell'elemento corrente convertito nel tipo del valore predefinito, se ha
        /// il nome specificato
        /// </summary>
        /// <param name="name">Nome dell'elemento</param>
        /// <param name="action">Azione chiamata con il valore</param>
        /// <param name="defValue">Valore se il testo non è convertibile</param>
        public void ReadElement<T>(string name, Action<T> action, T defValue)
        {
            ReadElement(name, (Any _v) => action?.Invoke(_v.To(defValue)));
        }

        /// <summary>
        /// Deserializza l'elemento corrente, se ha il nome specificato: con
        /// <see cref="IXmlSerializable.ReadXml"/> per i tipi che lo implementano, altrimenti con
        /// <see cref="XmlSerializer"/> (come scrive SerializeElement)
        /// </summary>
        /// <param name="name">Nome dell'elemento</param>
        /// <param name="action">Azione chiamata con l'oggetto deserializzato</param>
        public void DeserializeElement<T>(string name, Action<T> action)
        {
            if (!IsCurrent(name))
                return;

            T element;
            try
            {
                m_state = State.Read;
                if (typeof(IXmlSerializable).IsAssignableFrom(typeof(T)))
                {
                    // Value types are filled through the boxed copy.
                    object instance = Activator.CreateInstance(typeof(T), true);
                    ReadSubtree(_r => ((IXmlSerializable)instance).ReadXml(_r));
                    element = (T)instance;
                }
                else
                {
                    object instance = null;
                    ReadSubtree(_r => instance = Any.Serializer<T>(default(T), name).Deserialize(_r));
                    element = (T)instance;
                }
            }
            catch (Exception xc)
            {
                End();
                Fault.Catch(xc, name, typeof(T).FullName);
                return;
            }

            try
            {
                action?.Invoke(element);
            }
            catch (Exception xc) { Fault.Catch(xc, name); }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Completa la lettura dell'elemento contenitore, fine compresa
        /// </summary>
        public void Dispose()
        {
            if (m_state == State.Ended)
                return;

            try
            {
                if (m_state == State.Container)
                {
                    // Nothing read below the container: skipped as a whole.
                    m_reader.Skip();
                    End();
                }
                else
                {
                    while (NextElement()) { }
                }
            }
            catch (Exception xc)
            {
                m_state = State.Ended;
                Fault.Catch(xc, Name);
            }
        }
        #endregion

        #region Metodi privati
        private bool IsOnElement
        {
            get { return (m_state == State.Container || m_state == State.Child) && m_reader.NodeType == XmlNodeType.Element; }
        }

        private bool IsCurrent(string name)
        {
            return m_state == State.Child && string.Equals(Name, name, StringComparison.Ordinal);
        }

        private bool End()
        {
            m_state = State.Ended;
            Name = null;
            return false;
        }

        /// <summary>
        /// Text of the current element, read past its end tag. Unlike ReadElementContentAsString,
        /// child elements are skipped instead of failing, so the position is always known.
        /// </summary>
        private string ReadText()
        {
            if (m_reader.IsEmptyElement)
            {
                m_reader.Read();
                return string.Empty;
            }

            var text = new StringBuilder();
            int depth = m_reader.Depth;
            m_reader.Read();
            while (!m_reader.EOF && !(m_reader.NodeType == XmlNodeType.EndElement && m_reader.Depth == depth))
            {
                switch (m_reader.NodeType)
                {
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        text.Append(m_reader.Value);
                        m_reader.Read();
                        break;
                    case XmlNodeType.Element:
                        m_reader.Skip();
                        break;
                    default:
                        m_reader.Read();
                        break;
                }
            }
            m_reader.Read();
            return text.ToString();
        }

        /// <summary>
        /// The element is handed on as a subtree, so whatever the reader does the outer reader
        /// ends just past the element's end tag.
        /// </summary>
        private void ReadSubtree(Action<XmlReader> read)
        {
            using (XmlReader subtree = m_reader.ReadSubtree())
            {
                subtree.MoveToContent();
                read(subtree);
            }
            // ReadSubtree leaves the outer reader on the end tag, or on the element when empty.
            m_reader.Read();
        }
        #endregion

        #region Attributi privati
        private enum State
        {
            Container,
            Child,
            Read,
            Ended,
        }

        private readonly XmlReader m_reader;
        private readonly int m_depth;
        private State m_state = State.Container;
        #endregion
    }
}
