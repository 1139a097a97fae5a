/*
 * Holds shared string values for the interface engine: two filter names, a field name with the two
 * short codes that mark a contact as emergency or ordinary, and a group of dotted configuration
 * key names for FTP settings, together with two one-letter type identifiers.
 */
namespace cyviRix.Framework.InterfaceEngine.Constants
{
  /// <summary>
  /// All other cnstants of cyviRix.Framework.InterfaceEngine (generaly in HL7FieldMapping)
  /// </summary>
  public static class HL7FieldMappingConstants
  {
    //AdHoc Constants
    public static readonly string ResponsibleLiabilityFilterSuperbillStatus = "ResponsibleLiabilityFilterSuperbillStatus";
    public static readonly string PatientLiablityFilterSuperbillStatus = "PatientLiablityFilterSuperbillStatus";

    // emergency contact flag constants
    public static readonly string FIELDNAME_EMERGENCY_CONTACT = "EmergencyContact";
    public static readonly string CONTACT_IS_EMERGENCY_CONTACT = "EC";
    public static readonly string CONTACT_IS_NOT_EMERGENCY_CONTACT = "C";

    // Added Constants for AIHealth HL7 processing
    public static readonly string AIHealth_LPP_FtpServerAddress = "AIHealth.FTPServerAddress";
    public static readonly string AIHealth_LPP_FtpServerUsername = "AIHealth.FTPServerUsername";
    public static readonly string AIHealth_LPP_FtpServerPassword = "AIHealth.FTPServerPassword";
    public static readonly string AIHealth_LPP_FtpSendEncounterDirectory = "AIHealth.FTPSendEncounterDirectory";
    public static readonly string AIHealth_LPP_FtpSendAttachmentDirectory = "AIHealth.FTPSendAttachmentDirectory";
    public static readonly string AIHealth_LPP_FtpSendDftDirectory = "AIHealth.FTPSendDftDirectory";
    public static readonly string AIHealth_LPP_FtpReceiveDftDirectory = "AIHealth.FTPRecieveDFTDirectory";
    public static readonly string AIHealth_LPP_FtpPort = "AIHealth.FTPPort";
    public static readonly string AIHealth_LPP_FtpKey = "AIHealth.FTPServerKey";
    /// <summary>
    /// As readonly fields and not const, these identifiers cannot be used as switch case labels or
    /// attribute arguments.
    /// </summary>
    public static readonly string AIHealth_TypeIdentifier_Visit = "V";
    public static readonly string AIHealth_TypeIdentifier_Attachment = "A";
  }
}
