namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum TipoCassaType {
        
        /// <remarks/>
        [EnumString("TC01 - Cassa nazionale previdenza e assistenza avvocati e procuratori legali")]
        TC01,
        
        /// <remarks/>
        [EnumString("TC02 - Cassa previdenza dottori commercialisti")]
        TC02,
        
        /// <remarks/>
        [EnumString("TC03 - Cassa previdenza e assistenza geometri")]
        TC03,
        
        /// <remarks/>
        [EnumString("TC04 - Cassa nazionale previdenza e assistenza ingegneri e architetti liberi professionisti")]
        TC04,
        
        /// <remarks/>
        [EnumString("TC05 - Cassa nazionale del notariato")]
        TC05,
        
        /// <remarks/>
        [EnumString("TC06 - Cassa nazionale previdenza e assistenza ragionieri e periti commerciali")]
        TC06,
        
        /// <remarks/>
        [EnumString("TC07 - Ente nazionale assistenza agenti e rappresentanti di commercio (ENASARCO)")]
        TC07,
        
        /// <remarks/>
        [EnumString("TC08 - Ente nazionale previdenza e assistenza consulenti del lavoro (ENPACL)")]
        TC08,
        
        /// <remarks/>
        [EnumString("TC09 - Ente nazionale previdenza e assistenza medici (ENPAM)")]
        TC09,
        
        /// <remarks/>
        [EnumString("TC10 - Ente nazionale previdenza e assistenza farmacisti (ENPAF)")]
        TC10,
        
        /// <remarks/>
        [EnumString("TC11 - Ente nazionale previdenza e assistenza veterinari (ENPAV)")]
        TC11,
        
        /// <remarks/>
        [EnumString("TC12 - Ente nazionale previdenza e assistenza impiegati dell'agricoltura (ENPAIA)")]
        TC12,
        
        /// <remarks/>
        [EnumString("TC13 - Fondo previdenza impiegati imprese di spedizione e agenzie marittime")]
        TC13,
        
        /// <remarks/>
        [EnumString("TC14 - Istituto nazionale previdenza giornalisti italiani (INPGI)")]
        TC14,
        
        /// <remarks/>
        [EnumString("TC15 - Opera nazionale assistenza orfani sanitari italiani (ONAOSI)")]
        TC15,
        
        /// <remarks/>
        [EnumString("TC16 - Cassa autonoma assistenza integrativa giornalisti italiani (CASAGIT)")]
        TC16,
        
        /// <remarks/>
        [EnumString("TC17 - Ente previdenza periti industriali e periti industriali laureati (EPPI)")]
        TC17,
        
        /// <remarks/>
        [EnumString("TC18 - Ente previdenza e assistenza pluricategoriale (EPAP)")]
        TC18,
        
        /// <remarks/>
        [EnumString("TC19 - Ente nazionale previdenza e assistenza biologi (ENPAB)")]
        TC19,
        
        /// <remarks/>
        [EnumString("TC20 - Ente nazionale previdenza e assistenza professione infermieristica (ENPAPI)")]
        TC20,
        
        /// <remarks/>
        [EnumString("TC21 - Ente nazionale previdenza e assistenza psicologi (ENPAP)")]
        TC21,
        
        /// <remarks/>
        [EnumString("TC22 - INPS")]
        TC22,
    }
}
