namespace ValroVex.FEPAlib.FatturaPAxsd121 {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    public enum NaturaType {
        
        /// <remarks/>
        N1,
        
        /// <remarks/>
        N2,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N2.1")]
        N21,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N2.2")]
        N22,
        
        /// <remarks/>
        N3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N3.1")]
        N31,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N3.2")]
        N32,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N3.3")]
        N33,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N3.4")]
        N34,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N3.5")]
        N35,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N3.6")]
        N36,
        
        /// <remarks/>
        N4,
        
        /// <remarks/>
        N5,
        
        /// <remarks/>
        N6,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.1")]
        N61,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.2")]
        N62,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.3")]
        N63,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.4")]
        N64,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.5")]
        N65,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.6")]
        N66,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.7")]
        N67,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.8")]
        N68,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("N6.9")]
        N69,
        
        /// <remarks/>
        N7,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    public enum RegimeFiscaleType {
        
        /// <remarks/>
        RF01,
        
        /// <remarks/>
        RF02,
        
        /// <remarks/>
        RF04,
        
        /// <remarks/>
        RF05,
        
        /// <remarks/>
        RF06,
        
        /// <remarks/>
        RF07,
        
        /// <remarks/>
        RF08,
        
        /// <remarks/>
        RF09,
        
        /// <remarks/>
        RF10,
        
        /// <remarks/>
        RF11,
        
        /// <remarks/>
        RF12,
        
        /// <remarks/>
        RF13,
        
        /// <remarks/>
        RF14,
        
        /// <remarks/>
        RF15,
        
        /// <remarks/>
        RF16,
        
        /// <remarks/>
        RF17,
        
        /// <remarks/>
        RF19,
        
        /// <remarks/>
        RF18,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    public enum TipoCassaType {
        
        /// <remarks/>
        TC01,
        
        /// <remarks/>
        TC02,
        
        /// <remarks/>
        TC03,
        
        /// <remarks/>
        TC04,
        
        /// <remarks/>
        TC05,
        
        /// <remarks/>
        TC06,
        
        /// <remarks/>
        TC07,
        
        /// <remarks/>
        TC08,
        
        /// <remarks/>
        TC09,
        
        /// <remarks/>
        TC10,
        
        /// <remarks/>
        TC11,
        
        /// <remarks/>
        TC12,
        
        /// <remarks/>
        TC13,
        
        /// <remarks/>
        TC14,
        
        /// <remarks/>
        TC15,
        
        /// <remarks/>
        TC16,
        
        /// <remarks/>
        TC17,
        
        /// <remarks/>
        TC18,
        
        /// <remarks/>
        TC19,
        
        /// <remarks/>
        TC20,
        
        /// <remarks/>
        TC21,
        
        /// <remarks/>
        TC22,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    public enum TipoDocumentoType {
        
        /// <remarks/>
        TD01,
        
        /// <remarks/>
        TD02,
        
        /// <remarks/>
        TD03,
        
        /// <remarks/>
        TD04,
        
        /// <remarks/>
        TD05,
        
        /// <remarks/>
        TD06,
        
        /// <remarks/>
        TD16,
        
        /// <remarks/>
        TD17,
        
        /// <remarks/>
        TD18,
        
        /// <remarks/>
        TD19,
        
        /// <remarks/>
        TD20,
        
        /// <remarks/>
        TD21,
        
        /// <remarks/>
        TD22,
        
        /// <remarks/>
        TD23,
        
        /// <remarks/>
        TD24,
        
        /// <remarks/>
        TD25,
        
        /// <remarks/>
        TD26,
        
        /// <remarks/>
        TD27,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    public enum TipoRitenutaType {
        
        /// <remarks/>
        RT01,
        
        /// <remarks/>
        RT02,
        
        /// <remarks/>
        RT03,
        
        /// <remarks/>
        RT04,
        
        /// <remarks/>
        RT05,
        
        /// <remarks/>
        RT06,
    }
}
