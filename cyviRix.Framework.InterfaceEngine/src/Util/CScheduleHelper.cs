using cyviRix.Framework.Interfaces;
using cyviRix.Framework.InterfaceEngine.Processor.CSV;
using log4net;
using Neo;
using Neo.ApplicationFramework.Interfaces;
using Neo.Core;
using Neo.Data;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace cyviRix.Framework.InterfaceEngine.Util
{
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActClassSupply
    {

        /// <remarks/>
        SPLY,

        /// <remarks/>
        DIET
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActClinicalDocument
    {

        /// <remarks/>
        DOCCLIN,

        /// <remarks/>
        CDALVLONE
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActRelationshipFulfills
    {

        /// <remarks/>
        FLFS,

        /// <remarks/>
        OCCR,

        /// <remarks/>
        OREF,

        /// <remarks/>
        SCH
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActRelationshipHasComponent
    {

        /// <remarks/>
        COMP,

        /// <remarks/>
        ARR,

        /// <remarks/>
        CTRLV,

        /// <remarks/>
        DEP
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum BinaryDataEncoding
    {

        /// <summary>Base64</summary>
        B64,

        /// <remarks/>
        TXT
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum CompressionAlgorithm
    {

        /// <remarks/>
        DF,

        /// <remarks/>
        GZ,

        /// <remarks/>
        Z,

        /// <remarks/>
        ZL
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityClassDevice
    {

        /// <remarks/>
        DEV,

        /// <remarks/>
        CER,

        /// <remarks/>
        MODDV
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityClassPlace
    {

        /// <remarks/>
        PLC,

        /// <remarks/>
        CITY,

        /// <remarks/>
        COUNTRY,

        /// <remarks/>
        COUNTY,

        /// <remarks/>
        PROVINCE
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityDeterminerDetermined
    {

        /// <remarks/>
        KIND,

        /// <remarks/>
        QUANTIFIED_KIND
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum IntegrityCheckAlgorithm
    {

        /// <remarks/>
        [XmlEnum("SHA-1")]
        SHA1,

        /// <remarks/>
        [XmlEnum("SHA-256")]
        SHA256
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3", IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        /// <remarks/>
        center,

        /// <remarks/>
        high,

        /// <remarks/>
        low,

        /// <remarks/>
        width
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3", IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        /// <remarks/>
        center,

        /// <remarks/>
        high,

        /// <remarks/>
        low,

        /// <remarks/>
        width
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3", IncludeInSchema = false)]
    public enum ItemsChoiceType2
    {
        /// <remarks/>
        center,

        /// <remarks/>
        high,

        /// <remarks/>
        low,

        /// <remarks/>
        width
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3", IncludeInSchema = false)]
    public enum ItemsChoiceType3
    {
        /// <remarks/>
        center,

        /// <remarks/>
        high,

        /// <remarks/>
        low,

        /// <remarks/>
        width
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3", IncludeInSchema = false)]
    public enum ItemsChoiceType4
    {
        /// <remarks/>
        center,

        /// <remarks/>
        high,

        /// <remarks/>
        low,

        /// <remarks/>
        width
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3", IncludeInSchema = false)]
    public enum ItemsChoiceType5
    {
        /// <remarks/>
        center,

        /// <remarks/>
        high,

        /// <remarks/>
        low,

        /// <remarks/>
        width
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3", IncludeInSchema = false)]
    public enum ItemsChoiceType6
    {
        /// <remarks/>
        center,

        /// <remarks/>
        high,

        /// <remarks/>
        low,

        /// <remarks/>
        width
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ParticipationPhysicalPerformer
    {

        /// <remarks/>
        PRF,

        /// <remarks/>
        DIST,

        /// <remarks/>
        PPRF,

        /// <remarks/>
        SPRF
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ParticipationTargetLocation
    {

        /// <remarks/>
        LOC,

        /// <remarks/>
        DST,

        /// <remarks/>
        ELOC,

        /// <remarks/>
        ORG,

        /// <remarks/>
        RML,

        /// <remarks/>
        VIA
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ParticipationTargetSubject
    {

        /// <remarks/>
        SBJ,

        /// <remarks/>
        SPC
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ProbabilityDistributionType
    {

        /// <remarks/>
        B,

        /// <remarks/>
        E,

        /// <remarks/>
        F,

        /// <remarks/>
        G,

        /// <remarks/>
        LN,

        /// <remarks/>
        N,

        /// <remarks/>
        T,

        /// <remarks/>
        U,

        /// <remarks/>
        X2
    }

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum RoleClassManufacturedProduct
    {

        /// <remarks/>
        MANU,

        /// <remarks/>
        THER
    }
}
