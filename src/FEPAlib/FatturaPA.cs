/*
 * Loads, validates, saves and queries FatturaPA electronic invoice XML in four schema versions
 * (1.0, 1.1, 1.2 and 1.2.1), and exposes the class to COM clients through _IComFatturaPA. One
 * Versione value decides which of four parallel typed object graphs (Fattura10 to Fattura121)
 * every member reads, and which serializer, namespace, stylesheet and embedded schema it uses.
 * ReadFile probes the serializers in a fixed order and switches Versione to the first one that
 * accepts the file. SaveFile writes the active graph back, and ValidateFile checks a file against
 * a schema chosen by Versione and by IsSignedFile before reloading it. The remaining getters pull
 * header, party and attachment fields from the active graph and fall back to empty values for
 * lots, missing elements or exceptions.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ValroVex.FEPAlib.FatturaPAxsd10;
using ValroVex.FEPAlib.FatturaPAxsd11;
using ValroVex.FEPAlib.FatturaPAxsd12;
using ValroVex.FEPAlib.FatturaPAxsd121;
using System.Security.Cryptography;
using ValroVex.OS;
using System.Xml.Schema;
using System.Reflection;

namespace ValroVex.FEPAlib
{
    /// <summary>
    /// The class is exposed to COM with no generated class interface, so COM clients reach it
    /// through _IComFatturaPA. Members marked ComVisible(false) below are hidden from COM and are
    /// used from .NET only. All state lives in the instance: Versione, the four invoice graphs,
    /// FileName, LastErr and ValidateFileResult. Nothing here synchronizes access to that state.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(_IComFatturaPA))]
    class FatturaPA: _IComFatturaPA
    {
        /// <summary>
        /// There is one XmlSerializer per schema version. CreaIstanza builds all four whatever
        /// Versione is, because ReadFile may need any of them to probe an unknown file. SaveFile
        /// uses only the one matching Versione.
        /// </summary>
        XmlSerializer fatturaSerializer10;
        XmlSerializer fatturaSerializer11;
        XmlSerializer fatturaSerializer12;
        XmlSerializer fatturaSerializer121;

        /// <summary>
        /// These are per-version constants: the namespace SaveFile binds to prefix "e", the
        /// stylesheet URI returned by XslUri, and the stylesheet file name used by SaveFile's
        /// processing instruction and by ExtractStyle. NamespaceXsd, XslUri and XslFile choose
        /// among them by Versione.
        /// </summary>
        string nameSpaceFat10 = "http://www.fatturapa.gov.it/sdi/fatturapa/v1.0";
        string XslUri10 = "http://www.fatturapa.gov.it/export/fatturazione/sdi/fatturapa/v1.0/fatturapa_v1.0.xsl";
        string XslFile10 = "fatturapa_v1.0.xsl";

        string nameSpaceFat11 = "http://www.fatturapa.gov.it/sdi/fatturapa/v1.1";       
        string XslUri11 = "http://www.fatturapa.gov.it/export/fatturazione/sdi/fatturapa/v1.1/fatturapa_v1.1.xsl";
        string XslFile11 = "fatturapa_v1.1.xsl";

        /// <summary>
        /// Versions 1.2 and 1.2.1 use this same namespace. A file in it can therefore be accepted
        /// by the v12 serializer, which ReadFile tries before the v121 one, so such files normally
        /// load as v12.
        /// </summary>
        string nameSpaceFat12 = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2";
        string XslUri12 = "http://www.fatturapa.gov.it/export/fatturazione/sdi/fatturapa/v1.2/fatturapa_v1.2.1.xsl";
        string XslFile12 = "fatturapa_v1.2.1.xsl";

        string nameSpaceFat121 = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2";
        string XslUri121 = "https://www.fatturapa.gov.it/export/documenti/fatturapa/v1.2.1/Foglio_di_stile_fatturaordinaria_v1.2.1.xsl";
        string XslFile121 = "fatturaordinaria_v1.2.1.xsl";

        /// <summary>
        /// Holds the validation messages, one line each, built by DocValidationEventHandler.
        /// IsSignedFile and ValidateFile both reset and fill it. ValidateFile calls IsSignedFile
        /// first, so its final text can include messages gathered by that signature pass.
        /// </summary>
        [ComVisible(false)]
        public string ValidateFileResult { get; private set; }

        /// <summary>
        /// These hold the parsed invoice for each schema version, and only the one matching
        /// Versione is read by the getters. A successful ReadFile assigns only the property it
        /// deserialized, so the other three keep whatever they held before. That is null after
        /// construction, or an older graph after an earlier read of a different version.
        /// </summary>
        [ComVisible(false)]
        public ValroVex.FEPAlib.FatturaPAxsd10.FatturaElettronicaType Fattura10 { get; private set; }
        [ComVisible(false)]
        public ValroVex.FEPAlib.FatturaPAxsd11.FatturaElettronicaType Fattura11 { get; private set; }
        [ComVisible(false)]
        public ValroVex.FEPAlib.FatturaPAxsd12.FatturaElettronicaType Fattura12 { get; private set; }
        [ComVisible(false)]
        public ValroVex.FEPAlib.FatturaPAxsd121.FatturaElettronicaType Fattura121 { get; private set; }

        /// <summary>
        /// Gives the file name to use for the invoice. If FileName is set by ReadFile or SaveFile,
        /// it returns PathItem.Name(true) for that path. Otherwise it builds country code,
        /// transmitter code, "_", progressive number and ".xml" from DatiTrasmissione of the active
        /// version. If any of those three fields is null, it keeps the default name.
        /// </summary>
        public string FileCanonicalName
        {
            get
            {
                // These fallback values only reach the result through the Format call in the else
                // branch. The switch overwrites sRetval only when all three header fields are
                // present, and then replaces both values with header data.
                string sPaese = "IT";
                string sCodice = "00000000000";
                PathItem piFile;
                string sRetval;
                if (!this.FileName.IsNullOrEmpty())
                {
                    piFile = new PathItem(this.FileName);
                    sRetval = piFile.Name(true);
                }
                else
                {
                    // This is the default name. The "{2:D5}" format pads 0 to five digits, giving
                    // "IT00000000000_00000.xml", which is returned when no header data is usable.
                    sRetval = string.Format("{0}{1}_{2:D5}.xml", sPaese, sCodice, 0);
                    // Any exception while reading the header is swallowed here, so a broken graph
                    // still yields the default name instead of failing the getter.
                    try
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                // Every level from the invoice object down is tested with
                                // null-conditional access. A graph with no header, no
                                // DatiTrasmissione or no IdTrasmittente falls through to the
                                // default name instead of throwing.
                                if ((Fattura10?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdPaese != null) &&
                                    (Fattura10?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdCodice != null) &&
                                    (Fattura10?.FatturaElettronicaHeader?.DatiTrasmissione?.ProgressivoInvio != null))
                                {
                                    sPaese = Fattura10.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                    sCodice = Fattura10.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                    string sProgr = Fattura10.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                    while (sProgr.Length < 5) sProgr = "0" + sProgr;
                                    sRetval = sPaese + sCodice + "_" + sProgr + ".xml";
                                }
                                break;
                            case FatturaPAversione.v11:
                                if ((Fattura11?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdPaese != null) &&
                                    (Fattura11?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdCodice != null) &&
                                    (Fattura11?.FatturaElettronicaHeader?.DatiTrasmissione?.ProgressivoInvio != null))
                                {
                                    sPaese = Fattura11.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                    sCodice = Fattura11.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                    string sProgr = Fattura11.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                    while (sProgr.Length < 5) sProgr = "0" + sProgr;
                                    sRetval = sPaese + sCodice + "_" + sProgr + ".xml";
                                }
                                break;
                            case FatturaPAversione.v12:
                                if ((Fattura12?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdPaese != null) && 
                                    (Fattura12?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdCodice != null) &&
                                    (Fattura12?.FatturaElettronicaHeader?.DatiTrasmissione?.ProgressivoInvio != null))
                                {
                                    sPaese = Fattura12.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                    sCodice = Fattura12.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                    string sProgr = Fattura12.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                    while (sProgr.Length < 5) sProgr = "0" + sProgr;
                                    sRetval = sPaese + sCodice + "_" + sProgr + ".xml";
                                }
                                break;
                            case FatturaPAversione.v121:
                                if ((Fattura121?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdPaese != null) &&
                                    (Fattura121?.FatturaElettronicaHeader?.DatiTrasmissione?.IdTrasmittente?.IdCodice != null) &&
                                    (Fattura121?.FatturaElettronicaHeader?.DatiTrasmissione?.ProgressivoInvio != null))
                                {
                                    sPaese = Fattura121.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                    sCodice = Fattura121.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                    string sProgr = Fattura121.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                    while (sProgr.Length < 5) sProgr = "0" + sProgr;
                                    sRetval = sPaese + sCodice + "_" + sProgr + ".xml";
                                }
                                break;
                        }
                    }
                    catch { }
                }

                return sRetval;
            }
        }

        /// <summary>
        /// Holds the path passed to the last ReadFile or SaveFile. Both assign it before doing any
        /// work, so it keeps the path even when that call failed. FileCanonicalName prefers it over
        /// header data once it is set.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Returns the transmission format of the loaded invoice as the enum member name. Header
        /// and DatiTrasmissione are read with no null checks and no try block, so both must exist
        /// for the active version, otherwise the getter throws. For a Versione outside the four
        /// cases it returns "".
        /// </summary>
        public string FormatoTrasmissione
        {
            get
            {
                switch (this.Versione)
                {
                    case FatturaPAversione.v10:
                        return this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.FormatoTrasmissione.ToString();
                    case FatturaPAversione.v11:
                        return this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.FormatoTrasmissione.ToString();
                    case FatturaPAversione.v12:
                        return this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.FormatoTrasmissione.ToString();
                    case FatturaPAversione.v121:
                        return this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.FormatoTrasmissione.ToString();
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Holds the full formatted exception text from the last failed ReadFile or SaveFile. Each
        /// of those calls clears it first, so an empty value means the last one did not fail.
        /// ValidateFile does not write it directly; it writes only through the ReadFile call it
        /// makes.
        /// </summary>
        public string LastErr { get; private set; }


        /// <summary>
        /// Selects the schema version that every switch in the class works with. The constructor
        /// sets it through CreaIstanza, and a successful ReadFile changes it to the version whose
        /// serializer accepted the file. ValidateFile reads it before loading, so the schema it
        /// picks depends on the version set beforehand.
        /// </summary>
        public FatturaPAversione Versione { get; private set; } = FatturaPAversione.v121;

        /// <summary>
        /// Returns the online stylesheet location for the current version, or "" for a Versione
        /// outside the four known cases.
        /// </summary>
        public string XslUri
        {
            get
            {
                switch (this.Versione)
                {
                    case FatturaPAversione.v10:
                        return XslUri10;
                    case FatturaPAversione.v11:
                        return XslUri11;
                    case FatturaPAversione.v12:
                        return XslUri12;
                    case FatturaPAversione.v121:
                        return XslUri121;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Returns the stylesheet file name for the current version. SaveFile writes it as a
        /// relative href in the xml-stylesheet instruction for 1.2 and 1.2.1, and ExtractStyle uses
        /// it as the default resource name. The style can therefore be extracted under the same
        /// name next to a saved file.
        /// </summary>
        public string XslFile
        {
            get
            {
                switch (this.Versione)
                {
                    case FatturaPAversione.v10:
                        return XslFile10;
                    case FatturaPAversione.v11:
                        return XslFile11;
                    case FatturaPAversione.v12:
                        return XslFile12;
                    case FatturaPAversione.v121:
                        return XslFile121;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Returns the invoice namespace for the current version, which SaveFile binds to prefix
        /// "e". Versions 1.2 and 1.2.1 return the same URI, so their saved files differ only by the
        /// content of the graph and by the stylesheet name.
        /// </summary>
        public string NamespaceXsd
        {
            get
            {
                switch (this.Versione)
                {
                    case FatturaPAversione.v10:
                        return nameSpaceFat10;
                    case FatturaPAversione.v11:
                        return nameSpaceFat11;
                    case FatturaPAversione.v12:
                        return nameSpaceFat12;
                    case FatturaPAversione.v121:
                        return nameSpaceFat121;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The parameterless constructor, needed by COM activation and by IsSignedFile, starts with
        /// an empty 1.2.1 invoice. A later ReadFile can switch the instance to any of the other
        /// versions.
        /// </summary>
        public FatturaPA() : this(FatturaPAversione.v121)
        {
        }

        /// <summary>
        /// Creates an empty invoice of the requested version, ready to be filled and saved. The
        /// version is not fixed: ReadFile replaces it with whatever version the read file turns out
        /// to be.
        /// </summary>
        public FatturaPA(FatturaPAversione versioneFattura)
        {
            this.CreaIstanza(versioneFattura);
        }

        /// <summary>
        /// Sets Versione and builds all four serializers. It then creates only the graph for the
        /// requested version, with an empty header and exactly one empty body, and leaves the other
        /// three graphs null. An enum value outside the four cases leaves all four graphs null, so
        /// TotDocumenti returns 0 and every single-document getter returns its empty default.
        /// </summary>
        private void CreaIstanza(FatturaPAversione versioneFattura)
        {
            this.Versione = versioneFattura;
            fatturaSerializer10 = new XmlSerializer(typeof(FatturaPAxsd10.FatturaElettronicaType));
            fatturaSerializer11 = new XmlSerializer(typeof(FatturaPAxsd11.FatturaElettronicaType));
            fatturaSerializer12 = new XmlSerializer(typeof(FatturaPAxsd12.FatturaElettronicaType));
            fatturaSerializer121 = new XmlSerializer(typeof(FatturaPAxsd121.FatturaElettronicaType));

            switch (this.Versione)
            {
                case FatturaPAversione.v10:
                    {
                        FatturaPAxsd10.FatturaElettronicaType fatturaPA10 = new FatturaPAxsd10.FatturaElettronicaType();
                        fatturaPA10.versione = FatturaPAxsd10.VersioneSchemaType.Item10;
                        fatturaPA10.FatturaElettronicaHeader = new FatturaPAxsd10.FatturaElettronicaHeaderType();
                        // The one-element body array makes TotDocumenti return 1 on a new
                        // instance. As a result, IsLottoDocumenti is false and the single-document
                        // getters are active before any file is read.
                        fatturaPA10.FatturaElettronicaBody = new FatturaPAxsd10.FatturaElettronicaBodyType[] { new FatturaPAxsd10.FatturaElettronicaBodyType() };
                        this.Fattura10 = fatturaPA10;
                    }
                    break;
                case FatturaPAversione.v11:
                    {
                        FatturaPAxsd11.FatturaElettronicaType fatturaPA11 = new FatturaPAxsd11.FatturaElettronicaType();
                        fatturaPA11.versione = FatturaPAxsd11.VersioneSchemaType.Item11;
                        fatturaPA11.FatturaElettronicaHeader = new FatturaPAxsd11.FatturaElettronicaHeaderType();
                        fatturaPA11.FatturaElettronicaBody = new FatturaPAxsd11.FatturaElettronicaBodyType[] { new FatturaPAxsd11.FatturaElettronicaBodyType() };
                        this.Fattura11 = fatturaPA11;
                    }
                    break;
                case FatturaPAversione.v12:
                    {
                        FatturaPAxsd12.FatturaElettronicaType fatturaPA12 = new FatturaPAxsd12.FatturaElettronicaType();
                        // From 1.2 onward the versione attribute is typed FormatoTrasmissioneType
                        // instead of VersioneSchemaType. Both 1.2 and 1.2.1 set it to FPA12, so
                        // this value alone does not tell the two apart.
                        fatturaPA12.versione = FatturaPAxsd12.FormatoTrasmissioneType.FPA12;
                        fatturaPA12.FatturaElettronicaHeader = new FatturaPAxsd12.FatturaElettronicaHeaderType();
                        fatturaPA12.FatturaElettronicaBody = new FatturaPAxsd12.FatturaElettronicaBodyType[] { new FatturaPAxsd12.FatturaElettronicaBodyType() };
                        this.Fattura12 = fatturaPA12;
                    }
                    break;
                case FatturaPAversione.v121:
                    {
                        FatturaPAxsd121.FatturaElettronicaType fatturaPA121 = new FatturaPAxsd121.FatturaElettronicaType();
                        fatturaPA121.versione = FatturaPAxsd121.FormatoTrasmissioneType.FPA12;
                        fatturaPA121.FatturaElettronicaHeader = new FatturaPAxsd121.FatturaElettronicaHeaderType();
                        fatturaPA121.FatturaElettronicaBody = new FatturaPAxsd121.FatturaElettronicaBodyType[] { new FatturaPAxsd121.FatturaElettronicaBodyType() };
                        this.Fattura121 = fatturaPA121;
                    }
                    break;
            }
        }

        /// <summary>
        /// COM entry point that writes the embedded stylesheet named sStyleName to the file sFile.
        /// It wraps the path in a PathItem and delegates to the PathItem overload, which is hidden
        /// from COM.
        /// </summary>
        public bool ExtractStyle(string sFile, string sStyleName)
        {
            return this.ExtractStyle(new PathItem(sFile), sStyleName);
        }

        /// <summary>
        /// COM entry point that writes the stylesheet for the current Versione to sFile. It passes
        /// no name, so the overload falls back to XslFile; calling it after ReadFile therefore
        /// writes the style for the version just read.
        /// </summary>
        public bool ExtractStyleDef(string sFile)
        {
            return this.ExtractStyle(new PathItem(sFile));
        }

        [ComVisible(false)]
        public bool ExtractStyle(PathItem piStyle, string sStyleName = "")
        {
            bool bRetVal = false;
            try
            {
                using (Fault.ActionThrow())
                {
                    // A null or empty name falls back to XslFile, so the default style depends on
                    // Versione at the moment of the call.
                    if (sStyleName.IsNullOrEmpty()) sStyleName = this.XslFile;
                    PathItem piFile = sStyleName;
                    // Dots become underscores to form the resource key, so a name without
                    // extension such as "fatturapa_v1.2.1" is looked up as "fatturapa_v1_2_1".
                    string sFile = piFile.RemoveExtension();
                    sFile = sFile.Replace(".", "_");
                    // GetObject returns null for an unknown key, which makes the result false
                    // without writing anything. The object is cast to string below, so the
                    // resource has to be stored as text.
                    object objRes = Quamezo.Styles.ResourceManager.GetObject(sFile);
                    bRetVal = (objRes != null);
                    if (bRetVal)
                    {
                        // WriteAllText creates the file or overwrites an existing one. Success is
                        // then confirmed by checking that the file exists rather than assumed from
                        // the call.
                        File.WriteAllText(piStyle, (string)objRes);
                        bRetVal = piStyle.FileExists();
                    }
                }
            }
            catch (Exception ex)
            {
                using (Fault.ActionMessage())
                {
                    Fault.Catch(ex);
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Loads an invoice by trying the serializers in the fixed order v12, v121, v11, v10,
        /// keeping the first that deserializes without an exception. That success sets Versione and
        /// the matching FatturaXX property, and the method returns true. On failure, whether from a
        /// missing file or because no version matched, it returns false with the exception text in
        /// LastErr and leaves Versione and the graphs unchanged.
        /// </summary>
        public bool ReadFile(string fileXmlName)
        {
            bool bRetVal = false;
            PathItem piFile = fileXmlName;
            // FileName is set and LastErr cleared before anything can fail, so both always
            // describe this call, even when it returns false.
            this.FileName = fileXmlName;
            this.LastErr = "";
            try
            {
                // A missing file is reported by throwing, so it reaches LastErr through the outer
                // catch in the same way as any other failure.
                if (!piFile.FileExists()) throw new InvalidOperationException("File non trovato.");

                using (Fault.ActionThrow())
                {
                    // bRetVal is still false here, so the v12 attempt always runs. The same guard
                    // on the later blocks stops probing once one version has succeeded.
                    if (!bRetVal)
                    {
                        try
                        {
                            using (FileStream fsFattura = new FileStream(piFile, FileMode.Open, FileAccess.Read))
                            {
                                // Deserialize throws when the root element or its namespace does
                                // not match the v12 classes, and the empty catch moves on to the
                                // next version. Each attempt opens a fresh FileStream, so every
                                // probe starts from the beginning of the file.
                                this.Fattura12 = (FatturaPAxsd12.FatturaElettronicaType)fatturaSerializer12.Deserialize(fsFattura);
                            }
                            // Versione changes only after the graph has been assigned, so an
                            // attempt that throws halfway leaves the current version untouched.
                            this.Versione = FatturaPAversione.v12;
                            bRetVal = true;
                        }
                        catch { }
                    }

                    // This is reached only when the v12 serializer rejected the file. Because 1.2
                    // and 1.2.1 share a namespace, a file that both could read stays at v12 and
                    // never gets here.
                    if (!bRetVal)
                    {
                        try
                        {
                            using (FileStream fsFattura = new FileStream(fileXmlName, FileMode.Open, FileAccess.Read))
                            {
                                this.Fattura121 = (FatturaPAxsd121.FatturaElettronicaType)fatturaSerializer121.Deserialize(fsFattura);
                            }
                            this.Versione = FatturaPAversione.v121;
                            bRetVal = true;
                        }
                        catch { }
                    }

                    // The older schemas are tried last. Each has its own namespace, so at most one
                    // of these two can accept a given file.
                    if (!bRetVal)
                    {
                        try
                        {
                            using (FileStream fsFattura = new FileStream(fileXmlName, FileMode.Open, FileAccess.Read))
                            {
                                this.Fattura11 = (FatturaPAxsd11.FatturaElettronicaType)fatturaSerializer11.Deserialize(fsFattura);
                            }
                            this.Versione = FatturaPAversione.v11;
                            bRetVal = true;
                        }
                        catch { }
                    }

                    if (!bRetVal)
                    {
                        try
                        {
                            using (FileStream fsFattura = new FileStream(fileXmlName, FileMode.Open, FileAccess.Read))
                            {
                                this.Fattura10 = (FatturaPAxsd10.FatturaElettronicaType)fatturaSerializer10.Deserialize(fsFattura);
                            }
                            this.Versione = FatturaPAversione.v10;
                            bRetVal = true;
                        }
                        catch { }
                    }

                    // No serializer accepted the file. Throwing here sends the message to LastErr
                    // through the outer catch, and the method returns false.
                    if (!bRetVal) throw new InvalidOperationException("Il formato del file non è conforme alle specifiche tecniche.");
                }
            }
            catch (Exception exp)
            {
                // Every failure, including a missing file, is stored as the full exception text
                // instead of being thrown to the caller. Callers must check the return value and
                // read LastErr themselves.
                this.LastErr = exp.Format(ExceptionFormat.Full);
            }
            return bRetVal;
        }

        [ComVisible(false)]
        public bool SaveFile(string fileXmlName)
        {
            this.FileName = fileXmlName;
            this.LastErr = "";
            // Output is UTF-8 with tab indentation and an explicit XML declaration at the top.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true,
                IndentChars = "\t",
                OmitXmlDeclaration = false,
            };
            try
            {
                using (Fault.ActionThrow())
                {
                    // FileMode.Create truncates an existing file, so a failed serialization can
                    // leave a partial or empty file behind.
                    using (FileStream fs = new FileStream(fileXmlName, FileMode.Create))
                    {
                        using (XmlWriter writer = XmlWriter.Create(fs, settings))
                        {
                            // Fixed prefixes are bound here: "e" for the current version's invoice
                            // namespace, "ds" for XML-DSig and "xsi" for schema instance. Elements
                            // in those namespaces are written with these prefixes instead of
                            // generated ones.
                            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                            ns.Add("e", NamespaceXsd);
                            ns.Add("ds", "http://www.w3.org/2000/09/xmldsig#");
                            ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
                            switch (this.Versione)
                            {
                                case FatturaPAversione.v10:
                                    fatturaSerializer10.Serialize(writer, this.Fattura10, ns);
                                    break;
                                case FatturaPAversione.v11:
                                    fatturaSerializer11.Serialize(writer, this.Fattura11, ns);
                                    break;
                                case FatturaPAversione.v12:
                                    // For 1.2 and 1.2.1 an xml-stylesheet processing instruction
                                    // is written before the root element. Its href is the bare
                                    // XslFile name, which an XSLT-capable viewer resolves relative
                                    // to the saved file. Versions 1.0 and 1.1 get no such
                                    // instruction.
                                    writer.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + XslFile + "\"");
                                    fatturaSerializer12.Serialize(writer, this.Fattura12, ns);
                                    break;
                                case FatturaPAversione.v121:
                                    writer.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + XslFile + "\"");
                                    fatturaSerializer121.Serialize(writer, this.Fattura121, ns);
                                    break;
                            }
                            // Flush runs before returning. The return inside the using blocks
                            // still disposes the writer and then the stream, so the file is closed
                            // when the caller gets true.
                            writer.Flush();
                            return true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                this.LastErr = exp.Format(ExceptionFormat.Full);
            }
            return false;
        }

        [ComVisible(false)]
        public bool ValidateFile(string fileXmlName)
        {
            bool bRetVal = false;
            this.ValidateFileResult = "";

            string sSchemaRes = "";

            XmlReader rdrVal = null;
            System.IO.Stream strmXsd = null;
            XmlReader rdrXsd = null;
            string sTargetNameSpaceUri = "";

            try
            {
                using (Fault.ActionNone())
                {
                    // IsSignedFile runs first and shares ValidateFileResult. It clears the text
                    // again, and any messages from its own validation pass stay in it, so they
                    // count toward the empty-result test below.
                    bool bIsSigned = this.IsSignedFile(fileXmlName);
                    if (!bIsSigned)
                    {
                        // An unsigned file gets the "_nosign" schema for the current version, and
                        // a signed one gets the full schema. For a Versione outside the four cases
                        // sSchemaRes stays "", no stream is found, and no schema is added.
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_0_nosign.xsd";
                                break;
                            case FatturaPAversione.v11:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_1_nosign.xsd";
                                break;
                            case FatturaPAversione.v12:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_2_nosign.xsd";
                                break;
                            case FatturaPAversione.v121:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_2_1_nosign.xsd";
                                break;
                        }
                    }
                    else
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_0.xsd";
                                break;
                            case FatturaPAversione.v11:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_1.xsd";
                                break;
                            case FatturaPAversione.v12:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_2.xsd";
                                break;
                            case FatturaPAversione.v121:
                                sSchemaRes = "Quamezo.FEPA.FatturaPA.fatturapa_v1_2_1.xsd";
                                break;
                        }
                    }
                    
                    // The schema stream is read from the assembly that holds the generated
                    // classes. XmlSchemaSet.Add throws if sTargetNameSpaceUri differs from the
                    // namespace the schema declares, so each resource must be paired with its own
                    // namespace.
                    switch (this.Versione)
                    {
                        case FatturaPAversione.v10:
                            sTargetNameSpaceUri = "http://www.fatturapa.gov.it/sdi/fatturapa/v1.0";
                            strmXsd = Assembly.GetAssembly(typeof(FatturaPAxsd10.FatturaElettronicaType)).GetManifestResourceStream(sSchemaRes);
                            break;
                        case FatturaPAversione.v11:
                            sTargetNameSpaceUri = "http://www.fatturapa.gov.it/sdi/fatturapa/v1.1";
                            strmXsd = Assembly.GetAssembly(typeof(FatturaPAxsd11.FatturaElettronicaType)).GetManifestResourceStream(sSchemaRes);
                            break;
                        case FatturaPAversione.v12:
                            sTargetNameSpaceUri = nameSpaceFat12;
                            strmXsd = Assembly.GetAssembly(typeof(FatturaPAxsd12.FatturaElettronicaType)).GetManifestResourceStream(sSchemaRes);
                            break;
                        case FatturaPAversione.v121:
                            sTargetNameSpaceUri = nameSpaceFat121;
                            strmXsd = Assembly.GetAssembly(typeof(FatturaPAxsd12.FatturaElettronicaType)).GetManifestResourceStream(sSchemaRes);
                            break;
                    }

                    // GetManifestResourceStream returns null for an unknown resource name. In that
                    // case no schema is added, yet the file is still read with schema validation
                    // switched on.
                    if (strmXsd != null)
                    {
                        rdrXsd = XmlReader.Create(strmXsd);
                    }

                    XmlReaderSettings settings = new XmlReaderSettings();
                    if (rdrXsd != null)
                    {
                        settings.Schemas.Add(sTargetNameSpaceUri, rdrXsd);
                    }
                    settings.ValidationType = ValidationType.Schema;
                    // With a handler attached, schema errors and warnings are passed to
                    // DocValidationEventHandler instead of thrown, so the loop below reads the
                    // whole document and collects every message. Malformed XML still throws
                    // XmlException, which the catch below records.
                    settings.ValidationEventHandler += new ValidationEventHandler(DocValidationEventHandler);
                    rdrVal = XmlReader.Create(fileXmlName, settings);

                    // Reading every node is what drives validation; the content itself is
                    // discarded.
                    while (rdrVal.Read()) { }

                    // An empty text means no message was reported in either pass, from
                    // IsSignedFile or from this one. A single warning is enough to make the result
                    // false.
                    bRetVal = this.ValidateFileResult.IsNullOrEmpty();
                    if (bRetVal)
                    {
                        // After successful validation the file is loaded. ReadFile may switch
                        // Versione, and its result is not checked here, so a load failure shows
                        // only in LastErr while this method still returns true.
                        this.ReadFile(fileXmlName);
                    }
                    // The prefix is added only on failure, so a successful validation leaves
                    // ValidateFileResult empty.
                    if (!bRetVal)
                        this.ValidateFileResult = "Convalida XML fallita:\n" + this.ValidateFileResult;
                }
            }
            catch (Exception exp)
            {
                // Any exception, such as malformed XML, a missing file or a schema mismatch, is
                // appended after the prefix and the messages gathered so far. It is then passed to
                // Fault.Catch.
                this.ValidateFileResult = "Convalida XML fallita:\n" + this.ValidateFileResult + "\n" + exp.Message;
                Fault.Catch(exp);
            }
            finally
            {
                // The readers and the schema stream are closed in reverse order of creation,
                // whether validation finished or threw. Each is checked for null because an
                // exception can occur before it is created.
                if (rdrVal != null) rdrVal.Close();
                if (rdrXsd != null) rdrXsd.Close();
                if (strmXsd != null) strmXsd.Close();
            }

            return bRetVal;
        }

        /// <summary>
        /// Turns each validation event into one text line, prefixed "ERRORE: " for errors and
        /// "ATTENZIONE: " for warnings. ValidateFile and IsSignedFile only test whether the text is
        /// empty, so warnings and errors weigh the same.
        /// </summary>
        private void DocValidationEventHandler(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    this.ValidateFileResult += "ERRORE: " + e.Message + "\n";
                    break;
                case XmlSeverityType.Warning:
                    this.ValidateFileResult += "ATTENZIONE: " + e.Message + "\n";
                    break;
            }
        }

        /// <summary>
        /// Returns true when the file raises no validation message with the XML-DSig schema
        /// registered, and a separate FatturaPA instance reads it and finds a Signature with a
        /// non-empty SignatureValue. The separate instance keeps this object's Versione and graphs
        /// unchanged. It clears ValidateFileResult and leaves any messages of its pass in it.
        /// </summary>
        public bool IsSignedFile(string fileXmlName)
        {
            bool bRetVal = false;
            this.ValidateFileResult = "";

            XmlReader rdrVal = null;
            System.IO.Stream strmXsd = null;
            XmlReader rdrXsd = null;
            using (Fault.ActionNone())
            {
                try
                {
                    // Only the XML-DSig schema is registered, so the validator has definitions
                    // only for elements in that namespace. A missing resource leaves the reader
                    // with no schema at all.
                    strmXsd = Assembly.GetAssembly(typeof(FatturaPAxsd10.FatturaElettronicaType)).GetManifestResourceStream("Quamezo.FEPA.FatturaPA.xmldsig-core-schema.xsd");
                    if (strmXsd != null)
                    {
                        rdrXsd = XmlReader.Create(strmXsd);
                    }
                    XmlReaderSettings settings = new XmlReaderSettings();
                    if (rdrXsd != null)
                    {
                        settings.Schemas.Add("http://www.w3.org/2000/09/xmldsig#", rdrXsd);
                    }
                    settings.ValidationType = ValidationType.Schema;
                    settings.ValidationEventHandler += new ValidationEventHandler(DocValidationEventHandler);
                    rdrVal = XmlReader.Create(fileXmlName, settings);

                    while (rdrVal.Read()) { }

                    // The file is read to look for a signature only when this pass produced no
                    // message; otherwise the result stays false.
                    if (this.ValidateFileResult.IsNullOrEmpty())
                    {
                        // The default constructor builds a complete instance with all four
                        // serializers just to probe the file, and it is discarded after the check.
                        FatturaPA testFattura = new FatturaPA();
                        using (Fault.ActionThrow())
                        {
                            if (testFattura.ReadFile(fileXmlName))
                            {
                                switch (testFattura.Versione)
                                {
                                    case FatturaPAversione.v10:
                                        // If SignatureValue is null, the null-conditional makes
                                        // the length null, and a null compared with 0 is false. An
                                        // empty value gives false too, so only a signature with
                                        // content counts as signed.
                                        if (((testFattura.Fattura10.Signature != null) && (testFattura.Fattura10.Signature.SignatureValue?.Value.Length > 0))) bRetVal = true;
                                        break;
                                    case FatturaPAversione.v11:
                                            if (((testFattura.Fattura11.Signature != null) && (testFattura.Fattura11.Signature.SignatureValue?.Value.Length > 0))) bRetVal = true;
                                            break;
                                    case FatturaPAversione.v12:
                                        if (((testFattura.Fattura12.Signature != null) && (testFattura.Fattura12.Signature.SignatureValue?.Value.Length > 0))) bRetVal = true;
                                        break;
                                    case FatturaPAversione.v121:
                                        if (((testFattura.Fattura121.Signature != null) && (testFattura.Fattura121.Signature.SignatureValue?.Value.Length > 0))) bRetVal = true;
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    // A failure is reported in ValidateFileResult under its own prefix and passed
                    // to Fault.Catch. bRetVal is set to true only as the last step, so an
                    // exception leaves it false.
                    this.ValidateFileResult = "Convalida firma XML fallita:\n" + this.ValidateFileResult + "\n" + exp.Message;
                    Fault.Catch(exp);
                }
                finally
                {
                    if (rdrVal != null) rdrVal.Close();
                    if (rdrXsd != null) rdrXsd.Close();
                    if (strmXsd != null) strmXsd.Close();
                }
            }
            return bRetVal;
        }


        /// <summary>
        ///  Numero di documenti nel file.
        /// </summary>
        public int TotDocumenti
        {
            // Counts the FatturaElettronicaBody entries of the active graph using LINQ Count over
            // the array. It returns 0 when the graph or the body array is null, or when Versione
            // matches none of the cases. Every single-document getter below calls it again on each
            // access.
            get
            {
                switch (this.Versione)
                {
                    case FatturaPAversione.v10:
                        if (this.Fattura10 != null) if (this.Fattura10.FatturaElettronicaBody != null) return this.Fattura10.FatturaElettronicaBody.Count();
                        break;
                    case FatturaPAversione.v11:
                        if (this.Fattura11 != null) if (this.Fattura11.FatturaElettronicaBody != null) return this.Fattura11.FatturaElettronicaBody.Count();
                        break;
                    case FatturaPAversione.v12:
                        if (this.Fattura12 != null) if (this.Fattura12.FatturaElettronicaBody != null) return this.Fattura12.FatturaElettronicaBody.Count();
                        break;
                    case FatturaPAversione.v121:
                        if (this.Fattura121 != null) if (this.Fattura121.FatturaElettronicaBody != null) return this.Fattura121.FatturaElettronicaBody.Count();
                        break;
                }
                return 0;
            }
        }

        /// <summary>
        /// se True file = LOTTO   se False, il file contiene un unico documento.
        /// </summary>
        public bool IsLottoDocumenti
        {
            get
            {
                // A file with two or more bodies counts as a lot. Zero bodies also gives false, so
                // false does not guarantee a readable single document.
                return this.TotDocumenti > 1;
            }
        }

        /// <summary>
        /// The getters from here on share one rule. They return data only when TotDocumenti is
        /// exactly 1 and return "" or 0 otherwise. Any exception from a missing intermediate
        /// element is swallowed and also yields the default.
        /// </summary>
        public string TipoDocumento
        {
            get
            {
                string sDoc = "";
                try
                {
                // Index 0 is used because the check below guarantees exactly one body.
                if (this.TotDocumenti == 1)
                {
                    switch (this.Versione)
                    {
                        case FatturaPAversione.v10:
                                // The document type is an enum in the generated classes, so
                                // ToString returns the enum member name rather than a stored
                                // string.
                                FatturaPAxsd10.TipoDocumentoType sTipo = this.Fattura10.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.TipoDocumento;
                            sDoc = sTipo.ToString();
                            break;
                        case FatturaPAversione.v11:
                            sDoc = this.Fattura11.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.TipoDocumento.ToString();
                            break;
                        case FatturaPAversione.v12:
                            sDoc = this.Fattura12.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.TipoDocumento.ToString();
                            break;
                        case FatturaPAversione.v121:
                            sDoc = this.Fattura121.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.TipoDocumento.ToString();
                            break;
                    }
                }
                }
                catch { }

                return sDoc;
            }
        }

        public string Numero
        {
            get
            {
                try
                {
                    // Returns the document number of the single body as stored. It can be null
                    // when the element is absent, because only a lot, a missing document or an
                    // exception leads to the final "".
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Numero;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Numero;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Numero;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Numero;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        public string Data
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        // dt starts at the default DateTime value. That value would be formatted
                        // if Versione matched none of the cases.
                        DateTime dt = new DateTime();
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                dt = this.Fattura10.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Data;
                                break;
                            case FatturaPAversione.v11:
                                dt = this.Fattura11.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Data;
                                break;
                            case FatturaPAversione.v12:
                                dt = this.Fattura12.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Data;
                                break;
                            case FatturaPAversione.v121:
                                dt = this.Fattura121.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.Data;
                                break;
                        }
                        // Uses a fixed year-month-day layout that does not depend on culture. The
                        // year is zero-padded to four digits and month and day to two, so month 3
                        // and day 7 end in "-03-07".
                        return string.Format("{0,4:D4}-{1,2:D2}-{2,2:D2}", dt.Year, dt.Month, dt.Day);
                    }
                }
                catch { }
                return "";
            }
        }
        public string ImportoTotaleDocumento
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        // The invoice total is returned as text; a missing body element makes the
                        // dereference throw, which the catch turns into "".
                        decimal d;
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                d = this.Fattura10.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento;
                                // Formatting uses the current culture, so the separator follows
                                // the user's settings. Decimal keeps its scale, so 1234.50m prints
                                // "1234,50" under an Italian culture and "1234.50" under the
                                // invariant one.
                                return d.ToString(System.Globalization.CultureInfo.CurrentCulture);
                            case FatturaPAversione.v11:
                                d = this.Fattura11.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento;
                                return d.ToString(System.Globalization.CultureInfo.CurrentCulture);
                            case FatturaPAversione.v12:
                                d = this.Fattura12.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento;
                                return d.ToString(System.Globalization.CultureInfo.CurrentCulture);
                            case FatturaPAversione.v121:
                                d = this.Fattura121.FatturaElettronicaBody[0].DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento;
                                return d.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        }
                    }
                }
                catch { }
                return "";
            }
        }
        /// <summary>
        /// This is a header field, yet it is still gated on TotDocumenti == 1, so a lot returns ""
        /// even though its header exists. The explicit null check turns a missing value into ""
        /// instead of null.
        /// </summary>
        public string IdTrasmittente_IdPaese
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese != null)
                                    return this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese != null)
                                    return this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese != null)
                                    return this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese != null)
                                    return this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdPaese;
                                break;
                        }
                    }
                }
                catch { }
                return "";
            }
        }
        /// <summary>
        /// Same rule for the transmitter's IdCodice: "" for a lot, a null value, or any missing
        /// element on the way.
        /// </summary>
        public string IdTrasmittente_IdCodice
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice != null)
                                    return this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice != null)
                                    return this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice != null)
                                    return this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice != null)
                                    return this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.IdTrasmittente.IdCodice;
                                break;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Returns the recipient code from DatiTrasmissione of the single-document file, or "" when
        /// it is null, the file is a lot, or an exception occurs.
        /// </summary>
        public string CodiceDestinatario
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario != null)
                                    return this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario;
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario != null)
                                    return this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario;
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario != null)
                                    return this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario;
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario != null)
                                    return this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.CodiceDestinatario;
                                break;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// PECDestinatario exists only in the 1.2 and 1.2.1 graphs. For 1.0 and 1.1 no case matches
        /// and the getter returns "".
        /// </summary>
        public string PecDestinatario
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.PECDestinatario != null)
                                    return this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.PECDestinatario;
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.PECDestinatario != null)
                                    return this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.PECDestinatario;
                                break;
                        }
                    }
                }
                catch { }
                return "";
            }
        }
        /// <summary>
        /// Returns ProgressivoInvio exactly as stored, without padding. FileCanonicalName, by
        /// contrast, left-pads it to five digits when building a name.
        /// </summary>
        public string ProgressivoInvio
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio != null)
                                    return this.Fattura10.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio != null)
                                    return this.Fattura11.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio != null)
                                    return this.Fattura12.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio != null)
                                    return this.Fattura121.FatturaElettronicaHeader.DatiTrasmissione.ProgressivoInvio;
                                break;
                        }
                    }
                }
                catch { }
                return "";
            }
        }
        /// <summary>
        /// Returns the buyer's display name, taken from CessionarioCommittente. Anagrafica holds
        /// parallel arrays: Items with the values and ItemsElementName naming the element each
        /// value came from. Precedence is Denominazione, then "Cognome Nome" joined by a space,
        /// then Cognome alone, then Nome alone, else "".
        /// </summary>
        public string Denominazione_CessComm
        {
            get
            {
                string sNome = "";
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    // Items and ItemsElementName are paired by index. If either
                                    // array is null, the result stays "".
                                    string[] sItems = this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd10.ItemsChoiceType3[] objItemType = this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        // The arrays are used only when their upper bounds match.
                                        // A length mismatch returns "" rather than pairing values
                                        // with the wrong element kinds.
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            // If an element kind occurs more than once, the last
                                            // occurrence wins because each match overwrites the
                                            // variable.
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd10.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd10.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd10.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                // For example, Cognome "A" and Nome "B" with no
                                                // Denominazione give "A B", while only Cognome "A"
                                                // gives "A".
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                            // The 1.1 case repeats the 1.0 logic with the 1.1 generated types,
                            // whose ItemsChoiceType3 enum is a distinct type from the 1.0 one.
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd11.ItemsChoiceType3[] objItemType = this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd11.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd11.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd11.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd12.ItemsChoiceType3[] objItemType = this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd12.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd12.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd12.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd121.ItemsChoiceType3[] objItemType = this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd121.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd121.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd121.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch { }
                return sNome;
            }
        }
        /// <summary>
        /// Returns only the Nome item of the buyer's Anagrafica. It is "" when that holds just a
        /// Denominazione, and it follows the same index pairing and last-wins rule as
        /// Denominazione_CessComm.
        /// </summary>
        public string Nome_CessComm
        {
            get
            {
                string sNome = "";
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd10.ItemsChoiceType3[] objItemType = this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                // Each matching entry overwrites sNome, so with
                                                // duplicate Nome items the last one is returned.
                                                if (objItemType[i] == FatturaPAxsd10.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd11.ItemsChoiceType3[] objItemType = this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd11.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd12.ItemsChoiceType3[] objItemType = this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd12.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd121.ItemsChoiceType3[] objItemType = this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd121.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch { }
                return sNome;
            }
        }
        /// <summary>
        /// Returns only the Cognome item of the buyer's Anagrafica. Unequal array lengths or null
        /// arrays give "", and duplicates resolve to the last entry.
        /// </summary>
        public string Cognome_CessComm
        {
            get
            {
                string sCognome = "";
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd10.ItemsChoiceType3[] objItemType = this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd10.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd11.ItemsChoiceType3[] objItemType = this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd11.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd12.ItemsChoiceType3[] objItemType = this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd12.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd121.ItemsChoiceType3[] objItemType = this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd121.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch { }
                return sCognome;
            }
        }

        /// <summary>
        /// Returns the buyer's CodiceFiscale as stored, which can be null when the element is
        /// absent. The result is "" only for a lot, no document, or an exception such as a missing
        /// DatiAnagrafici.
        /// </summary>
        public string CodiceFiscale_CessComm
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Returns the buyer's VAT country code. A missing IdFiscaleIVA element makes the
        /// dereference throw, which is caught and gives "".
        /// </summary>
        public string IdFiscaleIVA_IdPaese_CessComm
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Returns the buyer's VAT code, with the same rule: a missing IdFiscaleIVA throws inside
        /// the try and yields "", while a present element with a null IdCodice returns null.
        /// </summary>
        public string IdFiscaleIVA_IdCodice_CessComm
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaHeader.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Returns the seller's display name, taken from CedentePrestatore. It uses the same
        /// precedence as the buyer version: Denominazione, then "Cognome Nome", then Cognome, then
        /// Nome.
        /// </summary>
        public string Denominazione_CedePres
        {
            get
            {
                string sNome = "";
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd10.ItemsChoiceType3[] objItemType = this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd10.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd10.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd10.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            // A non-empty Denominazione always wins, even when
                                            // Cognome and Nome are also present.
                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd11.ItemsChoiceType3[] objItemType = this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd11.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd11.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd11.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd12.ItemsChoiceType3[] objItemType = this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd12.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd12.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd12.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd121.ItemsChoiceType3[] objItemType = this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        string sDenominazione = "";
                                        string sCognome0 = "";
                                        string sNome0 = "";
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                switch (objItemType[i])
                                                {
                                                    case FatturaPAxsd121.ItemsChoiceType3.Denominazione:
                                                        sDenominazione = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd121.ItemsChoiceType3.Cognome:
                                                        sCognome0 = sItems[i].ValidString();
                                                        break;
                                                    case FatturaPAxsd121.ItemsChoiceType3.Nome:
                                                        sNome0 = sItems[i].ValidString();
                                                        break;
                                                }
                                            }

                                            if (!sDenominazione.IsNullOrEmpty())
                                            {
                                                sNome = sDenominazione;
                                            }
                                            else
                                              if ((!sCognome0.IsNullOrEmpty()) && (!sNome0.IsNullOrEmpty()))
                                            {
                                                sNome = sCognome0 + " " + sNome0;
                                            }
                                            else
                                              if (!sCognome0.IsNullOrEmpty())
                                            {
                                                sNome = sCognome0;
                                            }
                                            else
                                              if (!sNome0.IsNullOrEmpty())
                                            {
                                                sNome = sNome0;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch { }
                return sNome;
            }
        }
        /// <summary>
        /// Returns only the seller's Nome item. Null arrays, unequal lengths, a lot or an exception
        /// give "".
        /// </summary>
        public string Nome_CedePres
        {
            get
            {
                string sNome = "";
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd10.ItemsChoiceType3[] objItemType = this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd10.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd11.ItemsChoiceType3[] objItemType = this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd11.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd12.ItemsChoiceType3[] objItemType = this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd12.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd121.ItemsChoiceType3[] objItemType = this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd121.ItemsChoiceType3.Nome) sNome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch { }
                return sNome;
            }
        }
        /// <summary>
        /// Returns only the seller's Cognome item, with the last duplicate winning and "" when it
        /// is absent.
        /// </summary>
        public string Cognome_CedePres
        {
            get
            {
                string sCognome = "";
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                if (this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd10.ItemsChoiceType3[] objItemType = this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd10.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v11:
                                if (this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd11.ItemsChoiceType3[] objItemType = this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd11.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v12:
                                if (this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd12.ItemsChoiceType3[] objItemType = this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd12.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                            case FatturaPAversione.v121:
                                if (this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica != null)
                                {
                                    string[] sItems = this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.Items;
                                    FatturaPAxsd121.ItemsChoiceType3[] objItemType = this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.Anagrafica.ItemsElementName;
                                    if ((sItems != null) && (objItemType != null))
                                    {
                                        int iUbi = sItems.GetUpperBound(0);
                                        int iUit = objItemType.GetUpperBound(0);
                                        if (iUbi == iUit)
                                        {
                                            for (int i = 0; i <= iUbi; i++)
                                            {
                                                if (objItemType[i] == FatturaPAxsd121.ItemsChoiceType3.Cognome) sCognome = sItems[i].ValidString();
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch { }
                return sCognome;
            }
        }

        /// <summary>
        /// Returns the seller's CodiceFiscale as stored, which can be null when absent. The result
        /// is "" only for a lot, no document, or an exception.
        /// </summary>
        public string CodiceFiscale_CedePres
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.CodiceFiscale;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.CodiceFiscale;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.CodiceFiscale;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.CodiceFiscale;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Returns the seller's VAT country code. A missing IdFiscaleIVA throws inside the try and
        /// yields "".
        /// </summary>
        public string IdFiscaleIVA_IdPaese_CedePres
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                        }
                    }
                }
                catch { }
                return "";
            }
        }
        /// <summary>
        /// Returns the seller's VAT code, with "" when IdFiscaleIVA is missing or the file is a
        /// lot.
        /// </summary>
        public string IdFiscaleIVA_IdCodice_CedePres
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaHeader.CedentePrestatore.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                        }
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Returns the number of attachments in the single body. A null Allegati array throws on
        /// Length and is caught, so a body without attachments gives 0, as does a lot.
        /// </summary>
        public int AllegatiNum
        {
            get
            {
                try
                {
                    if (this.TotDocumenti == 1)
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaBody[0].Allegati.Length;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaBody[0].Allegati.Length;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaBody[0].Allegati.Length;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaBody[0].Allegati.Length;
                        }
                    }
                }
                catch { }
                return 0;
            }
        }

        /// <summary>
        /// Returns the file name of attachment i as stored. An index outside 0 to AllegatiNum - 1
        /// returns "", so negative values and a file without attachments are both covered.
        /// </summary>
        public string AllegatoName(int i)
        {
            try
            {
                if (this.TotDocumenti == 1)
                {
                    // AllegatiNum is read again here, which also rechecks the single-document rule
                    // before indexing.
                    if ((i >= 0) && (i < this.AllegatiNum))
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaBody[0].Allegati[i].NomeAttachment;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaBody[0].Allegati[i].NomeAttachment;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaBody[0].Allegati[i].NomeAttachment;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaBody[0].Allegati[i].NomeAttachment;
                        }
                    }
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Returns the description of attachment i, or "" when the index is out of range. The
        /// stored value is returned unchanged and can be null when that element was absent.
        /// </summary>
        public string AllegatoDescr(int i)
        {
            try
            {
                if (this.TotDocumenti == 1)
                {
                    if ((i >= 0) && (i < this.AllegatiNum))
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                return this.Fattura10.FatturaElettronicaBody[0].Allegati[i].DescrizioneAttachment;
                            case FatturaPAversione.v11:
                                return this.Fattura11.FatturaElettronicaBody[0].Allegati[i].DescrizioneAttachment;
                            case FatturaPAversione.v12:
                                return this.Fattura12.FatturaElettronicaBody[0].Allegati[i].DescrizioneAttachment;
                            case FatturaPAversione.v121:
                                return this.Fattura121.FatturaElettronicaBody[0].Allegati[i].DescrizioneAttachment;
                        }
                    }
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Returns the content of attachment i by treating its Attachment bytes as base64 text and
        /// decoding them. If decoding throws FormatException, the raw bytes are returned unchanged.
        /// An out-of-range index, a lot or any other exception gives an empty array.
        /// </summary>
        public byte[] AllegatoContent(int i)
        {
            // byDecoded starts empty and is assigned only after decoding completes, so any failure
            // other than FormatException returns an empty array rather than partial output.
            byte[] byTemp = new byte[0];
            byte[] byDecoded = new byte[0];
            try
            {
                if (this.TotDocumenti == 1)
                {
                    if ((i >= 0) && (i < this.AllegatiNum))
                    {
                        switch (this.Versione)
                        {
                            case FatturaPAversione.v10:
                                byTemp = this.Fattura10.FatturaElettronicaBody[0].Allegati[i].Attachment;
                                break;
                            case FatturaPAversione.v11:
                                byTemp = this.Fattura11.FatturaElettronicaBody[0].Allegati[i].Attachment;
                                break;
                            case FatturaPAversione.v12:
                                byTemp = this.Fattura12.FatturaElettronicaBody[0].Allegati[i].Attachment;
                                break;
                            case FatturaPAversione.v121:
                                byTemp = this.Fattura121.FatturaElettronicaBody[0].Allegati[i].Attachment;
                                break;
                        }


                        // IgnoreWhiteSpaces lets the transform skip line breaks and spaces inside
                        // the base64 text.
                        using (FromBase64Transform transform = new FromBase64Transform(FromBase64TransformMode.IgnoreWhiteSpaces))
                        {
                            using (MemoryStream msRead = new MemoryStream())
                            {
                                using (MemoryStream msDecoded = new MemoryStream())
                                {
                                    // read base64 stream in 4 byte blocks, write binary to decoded stream
                                    // This is the only block size FromBase64Transform.TransformBlock will accept
                                    byte[] outBytes = new byte[transform.OutputBlockSize];
                                    msRead.Read(byTemp, 0, byTemp.Length);
                                    // Worked example for 12 bytes of text: the loop decodes bytes
                                    // 0-3 and 4-7, then stops with 4 left, since it needs more
                                    // than 4. TransformFinalBlock then decodes bytes 8-11, for 9
                                    // output bytes in total.
                                    int i0 = 0;
                                    while (byTemp.Length - i0 > 4)
                                    {
                                        int nBytes = transform.TransformBlock(byTemp, i0, 4, outBytes, 0);
                                        i0 += 4;
                                        msDecoded.Write(outBytes, 0, nBytes);
                                    }
                                    // call FromBase64Transform.TransformFinalBlock with last blocks
                                    outBytes = transform.TransformFinalBlock(byTemp, i0, byTemp.Length - i0);
                                    msDecoded.Write(outBytes, 0, outBytes.Length);

                                    // ToArray copies the decoded stream into the result before the
                                    // streams are disposed.
                                    byDecoded = msDecoded.ToArray();
                                    transform.Clear();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.FormatException)
            {
                // The given array length is not multiple of 4 so it cannot be a valid Base64 string!
                byDecoded = byTemp;
            }
            catch { }
            // The result is an empty array, the decoded bytes, or the raw bytes after a
            // FormatException. It is never null unless the attachment itself was null and no
            // exception occurred.
            return byDecoded;
        }

    }
}
