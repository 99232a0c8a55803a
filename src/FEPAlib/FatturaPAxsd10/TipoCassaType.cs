namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}TipoCassaType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum TipoCassaType
    {
        [EnumString("TC01 - Cassa nazionale previdenza e assistenza avvocati e procuratori legali")]
        TC01,
        [EnumString("TC02 - Cassa previdenza dottori commercialisti")]
        TC02,
        [EnumString("TC03 - Cassa previdenza e assistenza geometri")]
        TC03,
        [EnumString("TC04 - Cassa nazionale previdenza e assistenza ingegneri e architetti liberi professionisti")]
        TC04,
        [EnumString("TC05 - Cassa nazionale del notariato")]
        TC05,
        [EnumString("TC06 - Cassa nazionale previdenza e assistenza ragionieri e periti commerciali")]
        TC06,
        [EnumString("TC07 - Ente nazionale assistenza agenti e rappresentanti di commercio (ENASARCO)")]
        TC07,
        [EnumString("TC08 - Ente nazionale previdenza e assistenza consulenti del lavoro (ENPACL)")]
        TC08,
        [EnumString("TC09 - Ente nazionale previdenza e assistenza medici (ENPAM)")]
        TC09,
        [EnumString("TC10 - Ente nazionale previdenza e assistenza farmacisti (ENPAF)")]
        TC10,
        [EnumString("TC11 - Ente nazionale previdenza e assistenza veterinari (ENPAV)")]
        TC11,
        [EnumString("TC12 - Ente nazionale previdenza e assistenza impiegati dell'agricoltura (ENPAIA)")]
        TC12,
        [EnumString("TC13 - Fondo previdenza impiegati imprese di spedizione e agenzie marittime")]
        TC13,
        [EnumString("TC14 - Istituto nazionale previdenza giornalisti italiani (INPGI)")]
        TC14,
        [EnumString("TC15 - Opera nazionale assistenza orfani sanitari italiani (ONAOSI)")]
        TC15,
        [EnumString("TC16 - Cassa autonoma assistenza integrativa giornalisti italiani (CASAGIT)")]
        TC16,
        [EnumString("TC17 - Ente previdenza periti industriali e periti industriali laureati (EPPI)")]
        TC17,
        [EnumString("TC18 - Ente previdenza e assistenza pluricategoriale (EPAP)")]
        TC18,
        [EnumString("TC19 - Ente nazionale previdenza e assistenza biologi (ENPAB)")]
        TC19,
        [EnumString("TC20 - Ente nazionale previdenza e assistenza professione infermieristica (ENPAPI)")]
        TC20,
        [EnumString("TC21 - Ente nazionale previdenza e assistenza psicologi (ENPAP)")]
        TC21,
        [EnumString("TC22 - INPS")]
        TC22,
    }
}
