using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace cyviRix.Framework.InterfaceEngine.PersiviaService
{
    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "java:///d1/pes/types")]
    public enum ackTypeCode
    {

        /// <remarks/>
        AA,

        /// <remarks/>
        AR,

        /// <remarks/>
        AE
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum actClassClinicalDocument
    {

        /// <remarks/>
        DOCCLIN,

        /// <remarks/>
        CDALVLONE
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum actClassControlAct
    {

        /// <remarks/>
        CACT,

        /// <remarks/>
        ACTN,

        /// <remarks/>
        INFO,

        /// <remarks/>
        STC
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum actRelationshipFulfills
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum actRelationshipHasComponent
    {

        /// <remarks/>
        COMP,

        /// <remarks/>
        ARR,

        /// <remarks/>
        DEP,

        /// <remarks/>
        CTRLV
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum actRelationshipReason
    {

        /// <remarks/>
        RSON,

        /// <remarks/>
        MITGT
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum communicationFunctionType
    {

        /// <remarks/>
        RCV,

        /// <remarks/>
        RSP,

        /// <remarks/>
        SND
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csAddressPartType
    {

        /// <remarks/>
        DEL,

        /// <remarks/>
        CNT,

        /// <remarks/>
        STA,

        /// <remarks/>
        CPA,

        /// <remarks/>
        CTY,

        /// <remarks/>
        ZIP,

        /// <remarks/>
        SAL,

        /// <remarks/>
        BNR,

        /// <remarks/>
        BNN,

        /// <remarks/>
        DIR,

        /// <remarks/>
        STR,

        /// <remarks/>
        STB,

        /// <remarks/>
        STTYP,

        /// <remarks/>
        ADL,

        /// <remarks/>
        UNID,

        /// <remarks/>
        UNIT,

        /// <remarks/>
        CAR,

        /// <remarks/>
        CEN
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csBinaryDataEncoding
    {

        /// <remarks/>
        B64,

        /// <remarks/>
        TXT
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csCalendarCycle
    {

        /// <remarks/>
        CY,

        /// <remarks/>
        MY,

        /// <remarks/>
        CM,

        /// <remarks/>
        CW,

        /// <remarks/>
        WY,

        /// <remarks/>
        DM,

        /// <remarks/>
        CD,

        /// <remarks/>
        DY,

        /// <remarks/>
        DW,

        /// <remarks/>
        HD,

        /// <remarks/>
        CH,

        /// <remarks/>
        NH,

        /// <remarks/>
        CN,

        /// <remarks/>
        SN,

        /// <remarks/>
        CS
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csCompressionAlgorithm
    {

        /// <remarks/>
        DF,

        /// <remarks/>
        GZ,

        /// <remarks/>
        ZL,

        /// <remarks/>
        Z
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csEntityNamePartQualifier
    {

        /// <remarks/>
        BR,

        /// <remarks/>
        SP,

        /// <remarks/>
        VV,

        /// <remarks/>
        AC,

        /// <remarks/>
        PR,

        /// <remarks/>
        NB,

        /// <remarks/>
        LS,

        /// <remarks/>
        CL,

        /// <remarks/>
        IN
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csEntityNamePartType
    {

        /// <remarks/>
        FAM,

        /// <remarks/>
        GIV,

        /// <remarks/>
        PFX,

        /// <remarks/>
        SFX,

        /// <remarks/>
        DEL
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csEntityNameUse
    {

        /// <remarks/>
        L,

        /// <remarks/>
        A,

        /// <remarks/>
        I,

        /// <remarks/>
        R,

        /// <remarks/>
        ABC,

        /// <remarks/>
        SYL,

        /// <remarks/>
        IDE
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csIntegrityCheckAlgorithm
    {

        /// <remarks/>
        [XmlEnum("SHA-1")]
        SHA1,

        /// <remarks/>
        [XmlEnum("SHA-256")]
        SHA256
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csNullFlavor
    {

        /// <remarks/>
        NI,

        /// <remarks/>
        MSK,

        /// <remarks/>
        NA,

        /// <remarks/>
        UNK,

        /// <remarks/>
        NASK,

        /// <remarks/>
        ASKU,

        /// <remarks/>
        NAV,

        /// <remarks/>
        OTH,

        /// <remarks/>
        PINF,

        /// <remarks/>
        NINF
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(TypeName = "csNullFlavor", Namespace = "java:///d1/pes/types")]
    public enum csNullFlavor1
    {

        /// <remarks/>
        NI,

        /// <remarks/>
        MSK,

        /// <remarks/>
        NA,

        /// <remarks/>
        UNK,

        /// <remarks/>
        NASK,

        /// <remarks/>
        ASKU,

        /// <remarks/>
        NAV,

        /// <remarks/>
        OTH,

        /// <remarks/>
        PINF,

        /// <remarks/>
        NINF
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csPostalAddressUse
    {

        /// <remarks/>
        PHYS,

        /// <remarks/>
        PST,

        /// <remarks/>
        TMP,

        /// <remarks/>
        BAD,

        /// <remarks/>
        H,

        /// <remarks/>
        HP,

        /// <remarks/>
        HV,

        /// <remarks/>
        WP,

        /// <remarks/>
        ABC,

        /// <remarks/>
        SYL,

        /// <remarks/>
        IDE
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csProbabilityDistributionType
    {

        /// <remarks/>
        U,

        /// <remarks/>
        N,

        /// <remarks/>
        LN,

        /// <remarks/>
        G,

        /// <remarks/>
        E,

        /// <remarks/>
        X2,

        /// <remarks/>
        T,

        /// <remarks/>
        F,

        /// <remarks/>
        B
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csSetOperator
    {

        /// <remarks/>
        I,

        /// <remarks/>
        E,

        /// <remarks/>
        A,

        /// <remarks/>
        H,

        /// <remarks/>
        P
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum csTelecommunicationAddressUse
    {

        /// <remarks/>
        H,

        /// <remarks/>
        HP,

        /// <remarks/>
        HV,

        /// <remarks/>
        WP,

        /// <remarks/>
        AS,

        /// <remarks/>
        EC,

        /// <remarks/>
        PG,

        /// <remarks/>
        MC
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "java:///d1/pes/types")]
    public enum enrolledTypes
    {

        /// <remarks/>
        NOT_ENROLLED,

        /// <remarks/>
        ENROLLED_ACTIVE,

        /// <remarks/>
        ENROLLED_SUSPENDED
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum entityClassDevice
    {

        /// <remarks/>
        DEV,

        /// <remarks/>
        CER,

        /// <remarks/>
        MODDV
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum entityClassNonPersonLivingSubject
    {

        /// <remarks/>
        NLIV,

        /// <remarks/>
        ANM,

        /// <remarks/>
        MIC,

        /// <remarks/>
        PLNT
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum entityClassPlace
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum licensedEntityRole
    {

        /// <remarks/>
        LIC,

        /// <remarks/>
        PROV,

        /// <remarks/>
        NOT
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "java:///d1/pes/types")]
    public enum logLevelType
    {

        /// <remarks/>
        DEBUG,

        /// <remarks/>
        INFO,

        /// <remarks/>
        WARN,

        /// <remarks/>
        ERROR
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "java:///d1/pes/types")]
    public enum onOffType
    {

        /// <remarks/>
        ON,

        /// <remarks/>
        OFF
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum participationInformationRecipient
    {

        /// <remarks/>
        IRCP,

        /// <remarks/>
        REFB,

        /// <remarks/>
        REFT,

        /// <remarks/>
        PRCP,

        /// <remarks/>
        TRC,

        /// <remarks/>
        NOT
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum participationTargetLocation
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
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum participationTargetSubject
    {

        /// <remarks/>
        SBJ,

        /// <remarks/>
        SPC
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "java:///d1/pes/types")]
    public enum prdUnit
    {

        /// <remarks/>
        sec,

        /// <remarks/>
        min,

        /// <remarks/>
        hr,

        /// <remarks/>
        day,

        /// <remarks/>
        wk,

        /// <remarks/>
        mon,

        /// <remarks/>
        yr
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum roleClassContact
    {

        /// <remarks/>
        CON,

        /// <remarks/>
        ECON,

        /// <remarks/>
        NOK
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum roleClassEmployee
    {

        /// <remarks/>
        EMP,

        /// <remarks/>
        MIL
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum roleClassLocatedEntity
    {

        /// <remarks/>
        LOCE,

        /// <remarks/>
        STOR
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum roleClassServiceDeliveryLocation
    {

        /// <remarks/>
        SDLOC,

        /// <remarks/>
        DSDLOC,

        /// <remarks/>
        ISDLOC
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xActMoodDefEvn
    {

        /// <remarks/>
        DEF,

        /// <remarks/>
        EVN
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xActRelationshipDocument
    {

        /// <remarks/>
        APND,

        /// <remarks/>
        RPLC,

        /// <remarks/>
        XFRM
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xDocumentSubject
    {

        /// <remarks/>
        PAT,

        /// <remarks/>
        PRS
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xEncounterParticipant
    {

        /// <remarks/>
        ADM,

        /// <remarks/>
        ATND,

        /// <remarks/>
        CON,

        /// <remarks/>
        DIS,

        /// <remarks/>
        REF
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xInformationRecipient
    {

        /// <remarks/>
        PRCP,

        /// <remarks/>
        TRC
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xInformationRecipientRole
    {

        /// <remarks/>
        ASSIGNED,

        /// <remarks/>
        HLTHCHRT
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xParticipationAuthorPerformer
    {

        /// <remarks/>
        AUT,

        /// <remarks/>
        PRF
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xParticipationVrfRespSprfWit
    {

        /// <remarks/>
        RESP,

        /// <remarks/>
        SPRF,

        /// <remarks/>
        VRF,

        /// <remarks/>
        WIT
    }

    /// <remarks/>
    [GeneratedCode("System.Xml", "4.0.30319.34230")]
    [Serializable]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum xServiceEventPerformer
    {

        /// <remarks/>
        PRF,

        /// <remarks/>
        SPRF
    }
}
