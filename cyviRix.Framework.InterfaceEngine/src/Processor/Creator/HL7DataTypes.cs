using System;
using System.Text;

namespace cyviRix.Framework.InterfaceEngine.Processor.Creator 
{
    /// <summary>
    /// This class is implementation of HL7 v2.5.1 data types.
    /// This class is part of HL7PacketCreator and HL7PacketParser. It is used to create or parse individual
    /// HL7 data type.
    /// </summary>
    /// <remarks>
    /// <para>The HL7 data types which can be used in HL7 messages. This class provides the methods to create or parse HL7 data fields in the form such as
    /// ST, TX, FT, NM, SI, ID, CQ, CP, CE, CX, XCN, XPN, XAD, XTN, XON, IS, TS, DT, EI, HD</para>
    /// <para>
    /// eg.     string sValue = objHL7DataTypes.ST("string value");
    /// </para>
    /// </remarks>
    public class HL7DataTypes
    {
        /// <summary>
        /// Object of the the delimiter class to store the HL7 message separator in the process sequential order.
        /// </summary>
        private Delimiter objDelimiter = new Delimiter();

        /// <summary>
        /// Constructor which accepts the delimiters as input parameters.
        /// </summary>
        /// <param name="FieldSeparator">Field Separator</param>
        /// <param name="ComponentSeparator">Component Separator</param>
        /// <param name="SubComponentSeparator">Sub component separator</param>
        /// <param name="RepeationSeparator">Repeation separator</param>
        /// <param name="EscapeCharacter">Escape character</param>
        public HL7DataTypes(string FieldSeparator, string ComponentSeparator, string SubComponentSeparator, string RepeationSeparator,
            string EscapeCharacter)
        {
            // The separators are stored as given, with no checks. Every builder reads them from
            // here, through GetDelimiter for joining and DelimiterCheck for rejecting text. The
            // segment terminator is not a parameter, so DelimiterCheck uses whatever the Delimiter
            // object holds for it.
            objDelimiter = new Delimiter();
            objDelimiter.FieldSeparator = FieldSeparator;
            objDelimiter.ComponentSeparator = ComponentSeparator;
            objDelimiter.SubComponentSeparator = SubComponentSeparator;
            objDelimiter.RepeationSeparator = RepeationSeparator;
            objDelimiter.EscapeCharacter = EscapeCharacter;

        }

        /// <summary>
        /// This method is used to check the valid string value and returns the string
        /// </summary>
        /// <param name="Value">The string value</param>
        /// <returns>The valid string value</returns>
        /// <remarks>
        /// The maximum string size would be 200 chars length, also HL7 delimiters will be verified.
        /// </remarks>
        public string ST(string Value)
        {
            // The limit is inclusive: 200 characters pass and 201 throw. The length test comes
            // first, so an over-long value reports overflow even if it also holds separators. A
            // null value throws NullReferenceException here rather than either message.
            if (Value.Length > 200)
            {
                throw GenerateException("Data Overflow", "HL7DataTypes.ST()");
            }

            if (!(DelimiterCheck(ref Value)))
            {
                throw GenerateException("Invalid use of escape characters", "HL7DataTypes.ST()");
            }

            return Value;
        }

        /// <summary>
        /// Returns the valid formatted string.
        /// </summary>
        /// <param name="Value">HL7 formatted data (Encoded with all standard HL7 escape sequences) of type ST</param>
        /// <returns>Returns the HL7 formatted data</returns>
        public string FT(string Value)
        {

            // FT has no length limit; only the separator check applies.
            if (!(DelimiterCheck(ref Value)))
            {
                throw GenerateException("Invalid use of escape characters", "HL7DataTypes.FT()");
            }

            return Value;
        }

        /// <summary>
        /// This method is used to provide the valid formatted string
        /// </summary>
        /// <param name="Value">String value of the type TX</param>
        /// <returns>Valid string formatted based on TX type</returns>
        public string TX(string Value)
        {
            // TX has no length limit; only the separator check applies.
            if (!(DelimiterCheck(ref Value)))
            {
                throw GenerateException("Invalid use of escape characters", "HL7DataTypes.TX()");
            }

            return Value;
        }

        /// <summary>
        /// This method returns the valid numeric format (checks only for valid numeric value)
        /// </summary>
        /// <param name="Value">A numeric value either integer or fraction</param>
        /// <param name="isFractional">indicates whether value contains fractions or not</param>
        /// <returns>Validated numeric value formatted based on NM type</returns>
        public string NM(string Value, bool isFractional)
        {
            // An exactly empty value passes without parsing and comes back as "". Otherwise the
            // value is parsed only to prove it is numeric, and the original string is returned.
            // For example, " 12" passes int.Parse and comes back with its space.
            if (Value != "")
            {
                try
                {
                    if (isFractional)
                    {
                        // double.Parse uses the current thread culture, so the decimal mark that
                        // is accepted depends on it.
                        double Val = double.Parse(Value);
                    }
                    else
                    {
                        // int.Parse rejects fractions and anything outside -2147483648 to
                        // 2147483647. The resulting OverflowException is caught below like a
                        // format error.
                        int Val = int.Parse(Value);
                    }
                }
                catch (System.Exception)
                {
                    // A null Value also ends here, because it is not equal to "" and the parse
                    // throws.
                    throw GenerateException("Invalid numeric format", "HL7DataTypes.NM()");
                }
            }
            return Value;
        }
        
        /// <summary>
        /// This method returns the valid CQ type
        /// </summary>
        /// <param name="isSubComponent">boolean which indicates whether the fields are separated by sub component
        /// or component separator</param>
        /// <param name="Quantity">A numeric value either integer or fraction specifying the quantity.</param>
        /// <param name="Units">paramterized units as array of string values (eg. CE()) or a single string value</param>
        /// <returns>Valid CQ type formatted string</returns>
        public string CQ(bool isSubComponent, string Quantity, params string[] Units)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(NM(Quantity, true));
                Builder.Append(sDelimiter);
                // The units are always joined by the sub-component separator. isSubComponent only
                // chooses the separator between the quantity and the units.
                Builder.Append(CE(true, Units));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataTypes.CQ() -> " + e.Source);
            }
            return Builder.ToString();
        }

        /// <summary>
        /// Validates the sequence id value based on SI type standards
        /// </summary>
        /// <param name="SequenceID">Value of the type SI</param>
        /// <returns>Valid string of SI type</returns>
        public string SI(string SequenceID)
        {
            // An empty sequence ID is allowed and returned as "". Zero passes, while negative
            // values and anything outside int range are rejected.
            if (SequenceID != "")
            {
                int Value = 0;
                try
                {
                    Value = int.Parse(SequenceID);
                }
                catch (Exception)
                {
                    throw GenerateException("Invalid sequence id", "HL7DataType.CQ()");
                }

                if (Value < 0)
                {
                    throw GenerateException("Invalid sequence id", "HL7DataType.CQ()");
                }

            }

            return SequenceID;
        }

        /// <summary>
        /// Returns the valid MO structure
        /// </summary>
        /// <param name="isSubComponent">boolean which indicates whether the fields are separated by sub component
        /// or component separator</param>
        /// <param name="Quantity">Quantity value </param>
        /// <param name="Denomination">Denomination</param>
        /// <returns>A HL7 MO formatted structure</returns>
        public string MO(bool isSubComponent, string Quantity, string Denomination)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(NM(Quantity, true));
                // The amount may be fractional. The denomination passes ST, so it is limited to
                // 200 characters and may not contain unescaped separators.
                Builder.Append(sDelimiter);
                Builder.Append(ST(Denomination));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.MO() -> " + e.Source);
            }
            return Builder.ToString();
        }

        /// <summary>
        /// Returns the vailid CP structure
        /// </summary>
        /// <param name="isSubComponent">boolean which indicates whether the fields are separated by sub component
        /// or component separator</param>
        /// <param name="Quantity">Quantity</param>
        /// <param name="Denomination">Denomination</param>
        /// <param name="PriceType">Price Type</param>
        /// <param name="FromValue">From Value</param>
        /// <param name="ToValue">To Value</param>
        /// <param name="RangeUnitID">Range Unit ID</param>
        /// <param name="RangeUnitText">Range Unit Text</param>
        /// <param name="RangeUnitCodingSystem">Range Unit Coding System</param>
        /// <param name="RangeType">Range Type</param>
        /// <returns>A HL7 v.2.5.1 compatible CP structure</returns>
        public string CP(bool isSubComponent, string Quantity, string Denomination, string PriceType,
            string FromValue, string ToValue, string RangeUnitID, string RangeUnitText, string RangeUnitCodingSystem,string RangeType)
        {
            // The requirement applies only when PriceType is given and is not TP. TP is compared
            // after upper-casing and trimming, so " tp " is exempt. The empty test uses the
            // untrimmed value, so a PriceType made only of spaces is not exempt and requires both
            // range values. FromValue and ToValue are trimmed only for this test. When the rule
            // applies, a null one throws here, outside the try, and is not wrapped.
            if (PriceType.ToUpper().Trim() != "TP" && PriceType != "")
            {
                if (FromValue.Trim() == "" || ToValue.Trim() == "")
                {
                    throw GenerateException("The FromValue or ToValue can not be null if PriceType is no TP", "HL7DataType.CP()");
                }
            }

            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            string[] TT_130 = new string[] { "AP", "PF", "UP", "TF", "DC", "IC", "TP" };
            string[] TT_0505 = new string[] { "P", "F" };

            try
            {
                // MO is built with sub-component separators, so the amount and the denomination
                // share the first part of CP.
                Builder.Append(MO(true, Quantity, Denomination));
                Builder.Append(sDelimiter);
                // PriceType must be AP, PF, UP, TF, DC, IC or TP, in any case, or empty.
                Builder.Append(ID(PriceType, ref TT_130,true));
                Builder.Append(sDelimiter);
                // Both range values accept fractions. An empty one passes NM unchanged.
                Builder.Append(NM(FromValue, true));
                Builder.Append(sDelimiter);
                Builder.Append(NM(ToValue, true));
                Builder.Append(sDelimiter);
                // The range-unit CE also uses sub-component separators. Its three parts must total
                // 60 characters or fewer.
                Builder.Append(CE(true, new string[] { RangeUnitID, RangeUnitText, RangeUnitCodingSystem }));
                Builder.Append(sDelimiter);
                // RangeType must be P or F, in any case, or empty.
                Builder.Append(ID(RangeType, ref TT_0505,true));

            }
            catch (System.Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.CP() -> ");
            }

            return Builder.ToString();

        }

        /// <summary>
        /// Returns the vailid CP structure
        /// </summary>
        /// <param name="isSubComponent">boolean which indicates whether the fields are separated by sub component
        /// or component separator</param>
        /// <param name="Quantity">Quantity</param>
        /// <param name="Denomination">Denomination</param>
        /// <param name="PriceType">Price Type</param>
        /// <param name="FromValue">From Value</param>
        /// <param name="ToValue">To Value</param>
        /// <param name="RangeUnitID">Range Unit ID</param>
        /// <param name="RangeUnitText">Range Unit Text</param>
        /// <param name="RangeUnitCodingSystem">Range Unit Coding System</param>
        /// <param name="AltRangeUnitID">Alt Range Unit ID</param>
        /// <param name="AltRangeUnitText">Alt Range Unit Text</param>
        /// <param name="AltRangeUnitCodingSystem">Alt Range Unit Coding System</param>
        /// <param name="RangeType">Range Type</param>
        /// <returns>A HL7 v.2.5.1 compatible CP structure</returns>
        public string CP(bool isSubComponent, string Quantity, string Denomination, string PriceType,
            string FromValue, string ToValue, string RangeUnitID, string RangeUnitText, string RangeUnitCodingSystem,
            string AltRangeUnitID, string AltRangeUnitText, string AltRangeUnitCodingSystem, string RangeType)
        {
            // In this overload only TP, after upper-casing and trimming, waives the requirement.
            // Every other PriceType, empty included, needs a non-empty FromValue and ToValue.
            if (PriceType.ToUpper().Trim() != "TP")
            {
                if (FromValue.Trim() == "" || ToValue.Trim() == "")
                {
                    throw GenerateException("The FromValue or ToValue can not be null if PriceType is no TP", "HL7DataType.CP()");
                }
            }
            
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            string[] TT_130 = new string[] { "AP", "PF", "UP", "TF", "DC", "IC", "TP" };
            string[] TT_0505 = new string[] { "P", "F" };

            try
            {
                Builder.Append(MO(true, Quantity, Denomination));
                Builder.Append(sDelimiter);
                Builder.Append(ID(PriceType, ref TT_130,true));
                Builder.Append(sDelimiter);
                Builder.Append(NM(FromValue, true));
                Builder.Append(sDelimiter);
                Builder.Append(NM(ToValue, true));
                Builder.Append(sDelimiter);
                // Six parts is CE's upper limit, and their combined length must still be 60
                // characters or fewer.
                Builder.Append(CE(true, new string[] { RangeUnitID, RangeUnitText, RangeUnitCodingSystem,
                    AltRangeUnitID, AltRangeUnitText, AltRangeUnitCodingSystem}));
                Builder.Append(sDelimiter);
                Builder.Append(ID(RangeType, ref TT_0505,true));

            }
            catch (System.Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.CP() -> ");
            }
            return Builder.ToString();
        }

        /// <summary>
        /// Returns valid CE structure
        /// </summary>
        /// <param name="isSubComponent">boolean which indicates whether the fields are separated by sub component
        /// or component separator</param>
        /// <param name="Components">Component</param>
        /// <returns>returns a CE structure of string type</returns>
        public string CE(bool isSubComponent, params string[] Components)
        {
            #region Basic validations
                    
            // At most six components are accepted, which is exactly the count the longer CP
            // overload passes for its range units. A seventh raises "Invalid number of
            // parameters".
            if (Components.Length > 6)
            {
                throw GenerateException("Invalid number of parameters", "HL7DataTypes.CE()");
            }

            int iCounter = 0;
            int iSize = 0;
            // The size budget is the sum of the raw component lengths, and separators are not
            // counted. Three components of 20, 20 and 21 characters total 61 and are rejected.
            // Three of 20 each pass, even though the joined output is 62 characters with two
            // one-character separators. A null entry throws here, before the try, so that
            // exception is not wrapped.
            for (iCounter = 0; iCounter < Components.Length; iCounter++)
            {
                iSize = iSize + Components[iCounter].Length;
            }

            if (iSize > 60)
            {
                throw GenerateException("Data overflow", "HL7DataType.CE()");
            }

            string sDelimiter = GetDelimiter(isSubComponent);

            StringBuilder Builder = new StringBuilder();

            #endregion
        
            try
            {
                // The loop stops one short of the end so that no separator trails the last
                // component. When it ends, iCounter equals Components.Length - 1, and the block
                // below appends that last component. Example with "&" as the separator: {"A", "B",
                // "C"} gives "A&B&C".
                for (iCounter = 0; iCounter < Components.Length - 1; iCounter++)
                {
                    // Each component also goes through ST, so it must be free of unescaped
                    // separators. The 60-character total above is tighter than ST's 200-character
                    // limit.
                    Builder.Append(ST(Components[iCounter]));
                    Builder.Append(sDelimiter);
                }

                // This guards the empty array. In that case iCounter is 0 but there is no element
                // 0, so the result is "".
                if (Components.Length > 0)
                {
                    Builder.Append(ST(Components[iCounter]));
                }
            }
            catch (System.Exception e)
            {
                throw GenerateException(e.Message, "HL7DataTypes.CE() -> " + e.Source);
            }

            return Builder.ToString();

        }

        /// <summary>
        /// Returns a valid CX structure
        /// </summary>
        /// <param name="isSubComponent">boolean which indicates whether the fields are separated by sub component
        /// or component separator</param>
        /// <param name="sID">ID</param>
        /// <param name="CheckDigit">Check digit</param>
        /// <param name="CheckDigitScheme">Check dogit scheme</param>
        /// <returns>valid CX structure as string</returns>
        public string CX(bool isSubComponent, string sID, string CheckDigit, string CheckDigitScheme)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_1766 = { "M10", "M11" };
            string sDelimiter = GetDelimiter(isSubComponent);
            
            try
            {

                // Trimming before the regex keeps surrounding spaces from counting as non-digits.
                // The trimmed ID is also what gets written.
                sID = sID.Trim();
                // The pattern matches any single character that is not a digit 0 to 9, so Success
                // means the trimmed ID is not purely numeric. Example: "12A4" matches at "A",
                // while "" and "1234" do not match.
                System.Text.RegularExpressions.Regex rgxNMVerify = new System.Text.RegularExpressions.Regex(@"([^0-9])");
                System.Text.RegularExpressions.Match match = rgxNMVerify.Match(sID);

                if(match.Success)
                {
                    // A non-numeric ID may carry neither a check digit nor a check digit scheme. A
                    // numeric or empty ID may carry both.
                    if(CheckDigit != "" || CheckDigitScheme != "")
                    {
                        throw GenerateException("Invalid CheckDigit or CheckDigitScheme","");
                    }
                }

                Builder.Append(ST(sID));
                Builder.Append(sDelimiter);
                Builder.Append(ST(CheckDigit));
                Builder.Append(sDelimiter);
                // The scheme must be M10 or M11, in any case, or empty.
                Builder.Append(ID(CheckDigitScheme, ref TT_1766,true));
            }
            catch (System.Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.CX() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid CX structure
        /// </summary>
        /// <param name="isSubComponent">boolean which indicates whether the fields are separated by sub component
        /// or component separator</param>
        /// <param name="sID">ID</param>
        /// <param name="CheckDigit">Check digit</param>
        /// <param name="CheckDigitScheme">Check digit scheme</param>
        /// <param name="authNameSpaceID">Authority form name space</param>
        /// <param name="authUniversalID">Authority from universal id</param>
        /// <param name="authUniversalIDType">Authority form universal id type</param>
        /// <returns>validated CX type structure as string variable</returns>
        public string CX(bool isSubComponent, string sID, string CheckDigit, string CheckDigitScheme,
            string authNameSpaceID, string authUniversalID, string authUniversalIDType)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            
            try
            {
                // The base CX gets the caller's isSubComponent, so its three parts sit beside the
                // authority. The authority HD is always built with sub-component separators.
                Builder.Append(CX(isSubComponent, sID, CheckDigit, CheckDigitScheme));
                Builder.Append(sDelimiter);
                Builder.Append(HD(true,authNameSpaceID, authUniversalID, authUniversalIDType));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.CX() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid CX structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="sID">Id number part of the structure</param>
        /// <param name="CheckDigit">Check digit number part of the structure</param>
        /// <param name="CheckDigitScheme">Check digit scheme part of the structure (can have ANSI and M11 values)</param>
        /// <param name="authNameSpaceID">Authority NAme space part of the structure</param>
        /// <param name="authUniversalID">Authority Universal id part of the structure</param>
        /// <param name="authUniversalIDType">Authority Universal id type part of the structure (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <param name="IdentifierTypeCode">Identifier type code part of the structure 
        /// (AM, AN, BR, DI, DL,DN, DS, EI, EN, GI, GN, MS, MA, MC, MR, PI, PN, PT, RR, SS, UPIN, VS, VN, or XX)</param>
        /// <returns>Returns a valid CX structure of chiled string type</returns>
        public string CX(bool isSubComponent, string sID, string CheckDigit, string CheckDigitScheme, string authNameSpaceID, 
            string authUniversalID, string authUniversalIDType,string IdentifierTypeCode)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_0203 = new string[]{"AM","AN","BR","DI", "DL","DN","DS","EI","EN","GI", "GN","MS","MA","MC","MR","PI","PN","PT","RR","SS","UPIN","VS","VN", "XX" };

            string sDelimiter = GetDelimiter(isSubComponent);
            
            try
            {
                Builder.Append(CX(isSubComponent, sID, CheckDigit, CheckDigitScheme, authNameSpaceID, 
                    authUniversalID, authUniversalIDType));
                Builder.Append(sDelimiter);
                // IdentifierTypeCode is trimmed and matched against TT_0203 ignoring case. Empty
                // passes, and any other unknown value throws.
                Builder.Append(IS(IdentifierTypeCode, ref TT_0203));
                
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.CX() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid CX structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="sID">Id number part of the structure</param>
        /// <param name="CheckDigit">Check digit number part of the structure</param>
        /// <param name="CheckDigitScheme">Check digit scheme part of the structure (can have ANSI and M11 values)</param>
        /// <param name="authNameSpaceID">Authority NAme space part of the structure</param>
        /// <param name="authUniversalID">Authority Universal id part of the structure</param>
        /// <param name="authUniversalIDType">Authority Universal id type part of the structure (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <param name="IdentifierTypeCode">Identifier type code part of the structure 
        /// (AM, AN, BR, DI, DL,DN, DS, EI, EN, GI, GN, MS, MA, MC, MR, PI, PN, PT, RR, SS, UPIN, VS, VN, or XX)</param>
        /// <param name="facNameSpaceID">Assigning facility name space part of the structure</param>
        /// <param name="facUniversalID">Assigning facility  Universal id part of the structure </param>
        /// <param name="facUniversalIDType">Assigning facility  Universal id type part of the structure  (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <returns>Returns a valid CX structure of childe string type</returns>
        public string CX(bool isSubComponent, string sID, string CheckDigit, string CheckDigitScheme, string authNameSpaceID, 
            string authUniversalID, string authUniversalIDType, string IdentifierTypeCode, string facNameSpaceID, string facUniversalID, 
            string facUniversalIDType)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(CX(isSubComponent, sID, CheckDigit, CheckDigitScheme, authNameSpaceID,
                    authUniversalID, authUniversalIDType, IdentifierTypeCode));
                Builder.Append(sDelimiter);
                // The assigning facility, like the authority, is built with sub-component
                // separators inside one part.
                Builder.Append(HD(true,facNameSpaceID, facUniversalID, facUniversalIDType));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.CX() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XCN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="sID">ID number part of the structure</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <param name="Prefix">Prefix part of the structure</param>
        /// <param name="Degree">The degree part of the structure</param>
        /// <param name="SourceTable">Source table part of the structure</param>
        /// <param name="authNameSpaceID">Authority NAme space part of the structure</param>
        /// <param name="authUniversalID">Authority Universal id part of the structure</param>
        /// <param name="authUniversalIDType">Authority Universal id type part of the structure (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <param name="NameTypeCode">Name type code part of the structure (either A, L, D, M, or C)</param>
        /// <returns>Returns a valid XCN structure of child string type</returns>
        public string XCN(bool isSubComponent, string sID, string FamilyName, string GivenName, string MiddleName, string Suffix,
            string Prefix, string Degree, string SourceTable, string authNameSpaceID, string authUniversalID,
            string authUniversalIDType, string NameTypeCode)
        {
            // This runs before anything is built. A non-empty ID needs at least one of
            // SourceTable, authNameSpaceID, authUniversalID or authUniversalIDType to be
            // non-empty. The comparisons are exact, so a part holding only spaces counts as given.
            if(sID != "" && SourceTable == "" && authNameSpaceID == "" && authUniversalID == "" && authUniversalIDType == "")
            {
                throw GenerateException("Invalid ID value in XCN data type","HL7Datatype.XCN()");
            }
            
            StringBuilder Builder = new StringBuilder();
            string[] TT_0200 = new string[] {"A","L","D","M","C"};
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(ST(sID));
                Builder.Append(sDelimiter);
                // The name parts go through XPN with the same isSubComponent flag. They therefore
                // sit at the same level as the ID rather than nested inside one part.
                Builder.Append(XPN(isSubComponent,FamilyName,GivenName, MiddleName, Suffix, Prefix, Degree));
                Builder.Append(sDelimiter);
                Builder.Append(IS(SourceTable));
                Builder.Append(sDelimiter);
                // The assigning authority is always built with sub-component separators, inside
                // its single part.
                Builder.Append(HD(true, authNameSpaceID, authUniversalID, authUniversalIDType));
                Builder.Append(sDelimiter);
                // NameTypeCode must be A, L, D, M or C, in any case, or empty.
                Builder.Append(ID(NameTypeCode,ref TT_0200, true));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XCN() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XCN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="sID">ID number part of the structure</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <param name="Prefix">Prefix part of the structure</param>
        /// <param name="Degree">The degree part of the structure</param>
        /// <param name="SourceTable">Source table part of the structure</param>
        /// <param name="authNameSpaceID">Authority NAme space part of the structure</param>
        /// <param name="authUniversalID">Authority Universal id part of the structure</param>
        /// <param name="authUniversalIDType">Authority Universal id type part of the structure (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <param name="NameTypeCode">Name type code part of the structure (either A, L, D, M, or C)</param>
        /// <param name="CheckDigit">Check digit part of the structure</param>
        /// <param name="CheckDigitScheme">Check digit scheme (Either ANSI or M11)</param>
        /// <param name="IdentifierTypeCode">Identifier Type code (either AM, AN, BR, DI, DL,DN, DS, EI, EN, GI, GN,
        /// MS, MA, MC, MR, PI, PN, PT, RR, SS, UPIN, VS, VN, or XX)</param>
        /// <returns>Returns a valid XCN structure of child string type</returns>
        public string XCN(bool isSubComponent, string sID, string FamilyName, string GivenName, string MiddleName, string Suffix,
            string Prefix, string Degree, string SourceTable, string authNameSpaceID, string authUniversalID,
            string authUniversalIDType, string NameTypeCode, string CheckDigit, string CheckDigitScheme, 
            string IdentifierTypeCode)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_1766 = { "M10", "M11" };
            string[] TT_0203 = new string[]{"AM","AN","BR","DI", "DL","DN","DS","EI","EN","GI", "GN","MS","MA","MC","MR","PI","PN","PT","RR","SS","UPIN","VS","VN", "XX" };

            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                // The base overload's rule on sID runs first, before the added parts are checked.
                Builder.Append(XCN(isSubComponent,sID,FamilyName,GivenName, MiddleName, Suffix, Prefix, Degree,
                    SourceTable, authNameSpaceID, authUniversalID, authUniversalIDType, NameTypeCode));
                Builder.Append(sDelimiter);
                // The check digit goes through ST, so any text up to 200 characters passes. No
                // numeric test ties it to the ID here.
                Builder.Append(ST(CheckDigit));
                Builder.Append(sDelimiter);
                Builder.Append(ID(CheckDigitScheme,ref TT_1766,true));
                Builder.Append(sDelimiter);
                Builder.Append(IS(IdentifierTypeCode, ref TT_0203));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XCN() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XCN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="sID">ID number part of the structure</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <param name="Prefix">Prefix part of the structure</param>
        /// <param name="Degree">The degree part of the structure</param>
        /// <param name="SourceTable">Source table part of the structure</param>
        /// <param name="authNameSpaceID">Authority NAme space part of the structure</param>
        /// <param name="authUniversalID">Authority Universal id part of the structure</param>
        /// <param name="authUniversalIDType">Authority Universal id type part of the structure (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <param name="NameTypeCode">Name type code part of the structure (either A, L, D, M, or C)</param>
        /// <param name="CheckDigit">Check digit part of the structure</param>
        /// <param name="CheckDigitScheme">Check digit scheme (Either ANSI or M11)</param>
        /// <param name="IdentifierTypeCode">Identifier Type code (either AM, AN, BR, DI, DL,DN, DS, EI, EN, GI, GN,
        /// MS, MA, MC, MR, PI, PN, PT, RR, SS, UPIN, VS, VN, or XX)</param>
        /// <param name="facNameSpaceID">Assigning facility name space part of the structure</param>
        /// <param name="facUniversalID">Assigning facility  Universal id part of the structure</param>
        /// <param name="facUniversalIDType">Assigning facility  Universal id type part of the structure  (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <returns>Returns a valid XCN structure of child string type</returns>
        public string XCN(bool isSubComponent, string sID, string FamilyName, string GivenName, string MiddleName, string Suffix,
            string Prefix, string Degree, string SourceTable, string authNameSpaceID, string authUniversalID,
            string authUniversalIDType, string NameTypeCode, string CheckDigit, string CheckDigitScheme,
            string IdentifierTypeCode, string facNameSpaceID, string facUniversalID, string facUniversalIDType)
        {
            StringBuilder Builder = new StringBuilder();

            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XCN(isSubComponent,sID,FamilyName,GivenName, MiddleName, Suffix, Prefix, Degree,
                    SourceTable, authNameSpaceID, authUniversalID, authUniversalIDType, NameTypeCode, CheckDigit,
                    CheckDigitScheme, IdentifierTypeCode));
                Builder.Append(sDelimiter);
                Builder.Append(HD(true, facNameSpaceID, facUniversalID, facUniversalIDType));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XCN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XON structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="OrgName">Organization name part of the structure</param>
        /// <param name="OrgNameTypeCode">Organization type code part of the structure (either A, L, D, or SL)</param>
        /// <param name="IDNumber">ID number part of the structure</param>
        /// <returns>Returns a valid XON structure of child string type</returns>
        public string XON(bool isSubComponent, string OrgName, string OrgNameTypeCode, string IDNumber)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            string[] TT_0204 = new string[] { "A", "L", "D", "SL" };
            try
            {
                Builder.Append(ST(OrgName));
                Builder.Append(sDelimiter);
                Builder.Append(IS(OrgNameTypeCode, ref TT_0204));
                Builder.Append(sDelimiter);
                // The ID number must parse as int if given, so "12.5" and values above 2147483647
                // are rejected.
                Builder.Append(NM(IDNumber,false));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XON() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XON structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="OrgName">Organization name part of the structure</param>
        /// <param name="OrgNameTypeCode">Organization type code part of the structure (either A, L, D, or SL)</param>
        /// <param name="IDNumber">ID number part of the structure</param>
        /// <param name="CheckDigit">Check digit part of the structure</param>
        /// <param name="CheckDigitScheme">Check digit scheme (Either ANSI or M11)</param>
        /// <returns>Returns a valid XON structure of child string type</returns>
        public string XON(bool isSubComponent, string OrgName, string OrgNameTypeCode, string IDNumber,
            string CheckDigit, string CheckDigitScheme)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            string[] TT_1766 = { "M10", "M11" };
            try
            {
                Builder.Append(XON(isSubComponent, OrgName, OrgNameTypeCode, IDNumber));
                Builder.Append(sDelimiter);
                // The check digit here must parse as int if present.
                Builder.Append(NM(CheckDigit,false));
                Builder.Append(sDelimiter);
                Builder.Append(ID(CheckDigitScheme, ref TT_1766,true));
                
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XON()");
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XON structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="OrgName">Organization name part of the structure</param>
        /// <param name="OrgNameTypeCode">Organization type code part of the structure (either A, L, D, or SL)</param>
        /// <param name="IDNumber">ID number part of the structure</param>
        /// <param name="CheckDigit">Check digit part of the structure</param>
        /// <param name="CheckDigitScheme">Check digit scheme (Either ANSI or M11)</param>
        /// <param name="authNameSpaceID">Authority NAme space part of the structure</param>
        /// <param name="authUniversalID">Authority Universal id part of the structure</param>
        /// <param name="authUniversalIDType">Authority Universal id type part of the structure (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <param name="IdentifierTypeCode">Identifier Type code (either AM, AN, BR, DI, DL,DN, DS, EI, EN, GI, GN,
        /// MS, MA, MC, MR, PI, PN, PT, RR, SS, UPIN, VS, VN, or XX)</param>
        /// <returns>Returns a valid XCN structure of child string type</returns>
        public string XON(bool isSubComponent, string OrgName, string OrgNameTypeCode, string IDNumber, 
            string CheckDigit, string CheckDigitScheme, string authNameSpaceID, 
            string authUniversalID, string authUniversalIDType,string IdentifierTypeCode)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            string[] TT_0203 = new string[]{"AM","AN","BR","DI", "DL","DN","DS","EI","EN","GI", "GN","MS","MA","MC","MR","PI","PN","PT","RR","SS","UPIN","VS","VN", "XX" };
            try
            {
                Builder.Append(XON(isSubComponent, OrgName, OrgNameTypeCode, IDNumber, CheckDigit, CheckDigitScheme));
                Builder.Append(sDelimiter);
                // The authority is built with sub-component separators inside one part.
                Builder.Append(HD(true, authNameSpaceID, authUniversalID, authUniversalIDType));
                Builder.Append(sDelimiter);
                Builder.Append(IS(IdentifierTypeCode, ref TT_0203));

            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XON()");
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XON structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="OrgName">Organization name part of the structure</param>
        /// <param name="OrgNameTypeCode">Organization type code part of the structure (either A, L, D, or SL)</param>
        /// <param name="IDNumber">ID number part of the structure</param>
        /// <param name="CheckDigit">Check digit part of the structure</param>
        /// <param name="CheckDigitScheme">Check digit scheme (Either ANSI or M11)</param>
        /// <param name="authNameSpaceID">Authority NAme space part of the structure</param>
        /// <param name="authUniversalID">Authority Universal id part of the structure</param>
        /// <param name="authUniversalIDType">Authority Universal id type part of the structure (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <param name="IdentifierTypeCode">Identifier Type code (either AM, AN, BR, DI, DL,DN, DS, EI, EN, GI, GN,
        /// MS, MA, MC, MR, PI, PN, PT, RR, SS, UPIN, VS, VN, or XX)</param>
        /// <param name="facNameSpaceID">Assigning facility name space part of the structure</param>
        /// <param name="facUniversalID">Assigning facility  Universal id part of the structure</param>
        /// <param name="facUniversalIDType">Assigning facility  Universal id type part of the structure  (either ISO, HCD, L, Randam,UUID, DNS or GUID values</param>
        /// <returns>Returns a valid XCN structure of child string type</returns>
        public string XON(bool isSubComponent, string OrgName, string OrgNameTypeCode, string IDNumber, 
            string CheckDigit, string CheckDigitScheme, string authNameSpaceID, 
            string authUniversalID, string authUniversalIDType,string IdentifierTypeCode,
            string facNameSpaceID, string facUniversalID, string facUniversalIDType)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XON(isSubComponent, OrgName, OrgNameTypeCode, IDNumber, CheckDigit, 
                    CheckDigitScheme, authNameSpaceID, authUniversalID, 
                    authUniversalIDType, IdentifierTypeCode));
                Builder.Append(sDelimiter);
                Builder.Append(HD(true, facNameSpaceID, facUniversalID, facUniversalIDType));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XON()");
            }

            return Builder.ToString();
        }
         
        /// <summary>
        /// This method checks whether the IS structure exists in the specified
        /// user table
        /// </summary>
        /// <param name="sValue">The value which needs to be checked in IS structure</param>
        /// <returns>returns a valid string value if it exists in IS structure</returns>
        public string IS(string sValue)
        {
            // This overload checks nothing and returns the value unchanged. The fields that PL,
            // HD, EI, XAD, DLN, FC and XCN pass through it are therefore accepted as given.
            return sValue;
        }

        public string IS(string sValue, ref string[] ISTable)
        {
            // Unlike ID, this trims before the empty test, so a value made only of spaces counts
            // as empty and passes. The lookup is also skipped when the table is empty, so an empty
            // table accepts any value. With a non-empty table there is no lenient mode: an unknown
            // non-empty value always throws.
            sValue = sValue.Trim();
            sValue = sValue.ToLower();

            if (ISTable.Length != 0 && sValue != "")
            {
                bool isFound = false;
                for (int iCounter = 0; iCounter < ISTable.Length; iCounter++)
                {
                    // Case is ignored as in ID, so "pi" matches the table entry "PI".
                    if (ISTable[iCounter].ToLower() == sValue)
                    {
                        isFound = true;
                        sValue = ISTable[iCounter];
                        break;
                    }
                }

                if (!isFound)
                {
                    throw GenerateException("The IS value does not exist in specified user defined table", "HL7DataType.IS()");
                }
            }

            return sValue;
        }

        /// <summary>
        /// Returns a valid ID structure
        /// </summary>
        /// <param name="IDTable">
        /// The value as per ID structure are System.RFC3071(oid), System.ISO(iso), M10(m10), M11(m11), ANSI(ansi)
        /// </param>
        /// <returns>Returns a valid ID structure of child string type</returns>
        public string ID(string sValue, ref string[] IDTable, bool StrictCheck)
        {
            // An exactly empty value skips the lookup and comes back as "", so every coded part
            // stays optional even under StrictCheck. A null value is not equal to "" and throws at
            // Trim.
            if (sValue != "")
            {
                bool isFound = false;

                // Trimming and lower-casing happen only inside this branch, after the empty test.
                // A value made only of spaces therefore gets past the empty test and becomes "".
                // It then matches no table entry, so with StrictCheck it throws, for example "  "
                // given as a name type code.
                sValue = sValue.Trim();
                sValue = sValue.ToLower();

                // Matching ignores case on both sides, so "ap", "Ap" and "AP" all match the table
                // entry "AP". With StrictCheck false, an unknown code passes without error.
                for (int iCounter = 0; iCounter < IDTable.Length; iCounter++)
                {
                    if (IDTable[iCounter].ToLower() == sValue)
                    {
                        isFound = true;
                        sValue = IDTable[iCounter];
                        break;
                    }
                }

                if (!isFound & StrictCheck)
                {
                    throw GenerateException("The ID does not exist in specified HL7 table", "HL7DataType.ID()");
                }
            }

            return sValue;
        }

        /// <summary>
        /// Returns a valid HD structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="NameSpaceID">Namespace part of the structure
        /// (It must be validated by user defined table of normative HL7 coding schemes by organizaional unites that assign 
        /// identification numbers)
        /// </param>
        /// <param name="UniversalID">Universal id part of the structure   (The universal identifier for the system named in component 1. 
        /// This is usually expressed as an OID, UUID, or an ISO number)</param>
        /// <param name="UniversalIDType">universal id type part of the structure (Either ISO, HCD, L, Randam,UUID, DNS or GUID values)</param>
        /// <returns>Returns a valid HD structure of child string type</returns>
        public string HD(bool isSubComponent, string NameSpaceID, string UniversalID, string UniversalIDType)
        {
            string[] TT_0301 = new string[] { "DNS", "GUID", "HCD", "HL7", "ISO", "L", "M", "N", "L,M,N", "Random", "UUID", "x400", "x500" };

            string sDelimiter = GetDelimiter(isSubComponent);
            StringBuilder Builder = new StringBuilder();
            try
            {

                Builder.Append(IS(NameSpaceID));
                // The universal ID and its type are written only when both are non-empty. If only
                // one is given, both are dropped without error and the result is the namespace ID
                // alone, with no trailing separators.
                if (UniversalID != "" && UniversalIDType != "")
                {
                    Builder.Append(sDelimiter);
                    Builder.Append(ST(UniversalID));
                    Builder.Append(sDelimiter);
                    Builder.Append(ID(UniversalIDType, ref TT_0301,true));
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.HD() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valide PT structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="ProcessingID">Processing ID (Either D, P or T)</param>
        /// <param name="ProcessingMode">Processing mode (Either A, R or I)</param>
        /// <returns> Returns a valide PT structure of child string type</returns>
        public string PT(bool isSubComponent, string ProcessingID, string ProcessingMode)
        {
            string[] TT_0103 = new string[] { "D", "P", "T" };
            string[] TT_0207 = new string[] { "A", "R", "I" };
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);

            try
            {
                // An empty processing ID passes and leaves the first part blank. The mode and its
                // separator are written only when the mode is non-empty, and it must then be A, R
                // or I.
                Builder.Append(ID(ProcessingID, ref TT_0103,true));
                if (ProcessingMode != "")
                {
                    Builder.Append(sDelimiter);
                    Builder.Append(ID(ProcessingMode, ref TT_0207,true));
                }

                return Builder.ToString();
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.PT() -> " + e.Source);
            }

        }

        /// <summary>
        /// Returns a valid EI structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="EntityId">Entity id part of the structure</param>
        /// <param name="NameSpaceID">Namespace part of the structure
        /// (It must be validated by user defined table of normative HL7 coding schemes by organizaional unites that assign 
        /// identification numbers)
        /// </param>
        /// <param name="UniversalID">Universal id part of the structure   (The universal identifier for the system named in component 1. 
        /// This is usually expressed as an OID, UUID, or an ISO number)</param>
        /// <param name="UniversalIDType">universal id type part of the structure (Either ISO, HCD, L, Randam,UUID, DNS or GUID values)</param>
        /// <returns>Returns a valid EI structure of child string type</returns>
        public string EI(bool isSubComponent, string EntityId, string NameSpaceID, string UniversalID, string UniversalIDType)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_0301 = new string[] { "DNS", "GUID", "HCD", "HL7", "ISO", "L", "M", "N", "L,M,N", "Random", "UUID", "x400", "x500" };
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(ST(EntityId));
                Builder.Append(sDelimiter);
                Builder.Append(IS(NameSpaceID));
                // As in HD, the universal ID and type appear only when both are given. The entity
                // ID and namespace parts are always written, so the result holds at least one
                // separator.
                if (UniversalID != "" && UniversalIDType != "")
                {
                    Builder.Append(sDelimiter);
                    Builder.Append(ST(UniversalID));
                    Builder.Append(sDelimiter);
                    Builder.Append(ID(UniversalIDType, ref TT_0301,true));
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.HD() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid PL structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="PointOfCare">Point of care part of the structure</param>
        /// <param name="Room">Room part of the structure</param>
        /// <param name="Bed">Bed part of the structure</param>
        /// <param name="facNameSpaceID">Namespace part of the structure
        /// (It must be validated by user defined table of normative HL7 coding schemes by organizaional unites that assign 
        /// identification numbers)
        /// </param>
        /// <param name="facUniversalID"> Universal id part of the structure   (The universal identifier for the system named in component 1. 
        /// This is usually expressed as an OID, UUID, or an ISO number)</param>
        /// <param name="facUniversalIDType">universal id type part of the structure (Either ISO, HCD, L, Randam,UUID, DNS or GUID values)</param>
        /// <param name="LocationStatus">Location status part of the structure (Number from user defined table 0306)</param>
        /// <param name="LocationType">Location type part of the structure (Number from user defined table 0305)</param>
        /// <param name="Building">Building part of the structure (Number from user defined table 0300)</param>
        /// <param name="Floor">Floor part of the structure (Number from user defined table 0303)</param>
        /// <param name="LocationDescription">Location Description part of the structure</param>
        /// <returns>Returns a valid PL structure of child string type</returns>
        public string PL(bool isSubComponent, string PointOfCare, string Room, string Bed, string facNameSpaceID,
            string facUniversalID, string facUniversalIDType, string LocationStatus, string LocationType,
            string Building, string Floor, string LocationDescription)
        {

            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(PointOfCare));
                Builder.Append(sDelimiter);
                Builder.Append(IS(Room));
                Builder.Append(sDelimiter);
                Builder.Append(IS(Bed));
                Builder.Append(sDelimiter);
                // The facility HD uses sub-component separators. The other coded parts pass
                // through the table-less IS unchanged, and only the description is checked, by ST.
                Builder.Append(HD(true,facNameSpaceID, facUniversalID, facUniversalIDType));
                Builder.Append(sDelimiter);
                Builder.Append(IS(LocationStatus));
                Builder.Append(sDelimiter);
                Builder.Append(IS(LocationType));
                Builder.Append(sDelimiter);
                Builder.Append(IS(Building));
                Builder.Append(sDelimiter);
                Builder.Append(IS(Floor));
                Builder.Append(sDelimiter);
                Builder.Append(ST(LocationDescription));

            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.PL() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(string Year, string Month, string Day)
        {
            try
            {
                #region Parameter Validation
                
                Year = Year.Trim();
                Month = Month.Trim();
                Day = Day.Trim();
                
                // These are the rules for partial dates: no Month or Day without a Year, and no
                // Day without a Month. The exceptions thrown here carry an empty message, which
                // the catch at the end replaces with "Invalid time stamp".
                if (Year == "")
                {
                    if (Month != "" || Day != "")
                    {
                        throw GenerateException("", "");
                    }
                }

                if (Month == "" && Day != "")
                {
                    throw GenerateException("", "");
                }

                // All three parts empty is the only way to get an empty timestamp. A Year without
                // a Month, or a Year and Month without a Day, still fails at int.Parse below. In
                // practice all three parts are needed once any one is given.
                if (Year == "" && Month == "" && Day == "")
                {
                    return "";
                }

                #endregion
            
                int nYear = int.Parse(Year);
                int nMonth = int.Parse(Month);
                int nDay = int.Parse(Day);

                // The DateTime is built only for its range checks: year 1 to 9999, month 1 to 12,
                // and a day that exists in that month, so day 29 of month 2 passes only in a leap
                // year. The value itself is discarded, and the output is built from the trimmed
                // input strings.
                DateTime dtTest = new DateTime(nYear, nMonth, nDay);

                //returning formatted value
                StringBuilder Builder = new StringBuilder();
                // Padding gives the widths YYYY, MM and DD, so Month "3" becomes "03" and Year
                // "987" becomes "0987". PadLeft never shortens a string.
                Year = Year.PadLeft(4, '0');
                Month = Month.PadLeft(2, '0');
                Day = Day.PadLeft(2, '0');

                Builder.Append(Year);
                Builder.Append(Month);
                Builder.Append(Day);

                return Builder.ToString();
            }
            catch (System.Exception)
            {
                // Every failure in this overload, including the guard exceptions and any DateTime
                // range error, surfaces with the same "Invalid time stamp" message. The original
                // message is lost.
                throw GenerateException("Invalid time stamp", "HL7DataTypes.TS()");
            }
        }

        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <param name="Zone">Zone part of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(string Year, string Month, string Day, string Zone)
        {
            try
            {
                StringBuilder Builder = new StringBuilder();
                // The zone is appended directly after the date, with no separator between them. An
                // empty date with a non-empty zone yields the zone alone.
                Builder.Append(TS(Year, Month, Day));
                // The zone goes through ST, so it is limited to 200 characters and may not contain
                // unescaped separators.
                Builder.Append(ST(Zone));
                return Builder.ToString();

            }
            catch (System.Exception)
            {
                throw GenerateException("Invalid time stamp", "HL7DataTypes.TS()");
            }
        }
        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <param name="Zone">Zone part of the structure</param>
        /// <param name="DegreeOfPrecision">Degree of precision part of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(bool isSubComponent, string Year, string Month, string Day, string Zone, string DegreeOfPrecision)
        {
            try
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append(TS(Year, Month, Day, Zone));
                // The separator is always appended, even when DegreeOfPrecision is empty, in which
                // case the result ends with the separator. DegreeOfPrecision is written as given.
                string sDelimiter = GetDelimiter(isSubComponent);
                Builder.Append(sDelimiter);
                Builder.Append(DegreeOfPrecision);

                return Builder.ToString();
            }
            catch (System.Exception)
            {
                throw GenerateException("Invalid time stamp", "HL7DataTypes.TS()");
            }
        }
        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <param name="Hours">Hours part of the structure</param>
        /// <param name="Minutes">Minutes part of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(string Year, string Month, string Day, string Hours, string Minutes)
        {
            try
            {
                #region Parameter Validation

                Year = Year.Trim();
                Month = Month.Trim();
                Day = Day.Trim();
                Hours = Hours.Trim();
                Minutes = Minutes.Trim();

                if (Year == "")
                {
                    if (Month != "" || Day != "")
                    {
                        throw GenerateException("", "");
                    }
                }

                if (Month == "" && Day != "")
                {
                    throw GenerateException("", "");
                }

                // A time without a date is rejected.
                if (Year == "" && Month == "" && Day == "")
                {
                    if (Hours != "" || Minutes != "")
                    {
                        throw GenerateException("", "");
                    }
                }

                // Only all five parts empty gives an empty result.
                if (Year == "" && Month == "" && Day == "" && Hours == "" && Minutes == "")
                {
                    return "";
                }

                #endregion

                // Once a date is given, Hours and Minutes are mandatory too, because int.Parse
                // fails on an empty string and lands in the catch.
                int nYear = int.Parse(Year);
                int nMonth = int.Parse(Month);
                int nDay = int.Parse(Day);
                int nHours = int.Parse(Hours);
                int nMinutes = int.Parse(Minutes);

                // Seconds are fixed at 0 and used only for the range check. Hours must be 0 to 23
                // and minutes 0 to 59. The output is YYYYMMDDHHMM, so Hours "7" and Minutes "5"
                // are written as "0705".
                DateTime dtTest = new DateTime(nYear, nMonth, nDay, nHours, nMinutes, 0);

                //returning formatted value
                StringBuilder Builder = new StringBuilder();
                Year = Year.PadLeft(4, '0');
                Month = Month.PadLeft(2, '0');
                Day = Day.PadLeft(2, '0');
                Hours = Hours.PadLeft(2, '0');
                Minutes = Minutes.PadLeft(2, '0');

                Builder.Append(Year);
                Builder.Append(Month);
                Builder.Append(Day);
                Builder.Append(Hours);
                Builder.Append(Minutes);

                return Builder.ToString();
            }
            catch (System.Exception)
            {
                throw GenerateException("Invalid time stamp", "HL7DataTypes.TS()");
            }
        }
        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <param name="Hours">Hours part of the structure</param>
        /// <param name="Minutes">Minutes part of the structure</param>
        /// <param name="Zone">Zone part of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(string Year, string Month, string Day, string Hours, string Minutes, string Zone)
        {
            try
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append(TS(Year, Month, Day, Hours, Minutes));
                // The zone follows the minutes directly, with no separator.
                Builder.Append(Zone);
                return Builder.ToString();
            }
            catch (System.Exception)
            {
                throw GenerateException("Invalid time stamp", "HL7DataTypes.TS()");
            }
        }
        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <param name="Hours">Hours part of the structure</param>
        /// <param name="Minutes">Minutes part of the structure</param>
        /// <param name="Zone">Zone part of the structure</param>
        /// <param name="DegreeOfPrecision">Degree of precision part of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(bool isSubComponent, string Year, string Month, string Day, string Hours, string Minutes, string Zone, string DegreeOfPrecision)
        {
            try
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append(TS(Year, Month, Day, Hours, Minutes, Zone));

                string sDelimiter = GetDelimiter(isSubComponent);
                Builder.Append(sDelimiter);
                Builder.Append(DegreeOfPrecision);

                return Builder.ToString();
            }
            catch (System.Exception)
            {
                throw GenerateException("Invalid time stamp", "HL7DataTypes.TS()");
            }
        }
        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <param name="Hours">Hours part of the structure</param>
        /// <param name="Minutes">Minutes part of the structure</param>
        /// <param name="Second">Second part of the structure</param>
        /// <param name="MilliSecond">Milli Second of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(string Year, string Month, string Day, string Hours, string Minutes, string Second, string MilliSecond)
        {
            try
            {
                #region Parameter Validation

                Year = Year.Trim();
                Month = Month.Trim();
                Day = Day.Trim();
                Hours = Hours.Trim();
                Minutes = Minutes.Trim();
                Second = Second.Trim();
                MilliSecond = MilliSecond.Trim();

                if (Year == "")
                {
                    if (Month != "" || Day != "")
                    {
                        throw GenerateException("", "");
                    }
                }

                if (Month == "" && Day != "")
                {
                    throw GenerateException("", "");
                }

                if (Year == "" && Month == "" && Day == "")
                {
                    if (Hours != "" || Minutes != "")
                    {
                        throw GenerateException("", "");
                    }
                }

                // Seconds and milliseconds are refused when every date and time part is empty.
                // Once a date is given, all seven parts are required, because each goes through
                // int.Parse below.
                if (Year == "" && Month == "" && Day == "" && Hours == "" && Minutes == "")
                {
                    if (Second != "" || MilliSecond!="")
                    {
                        throw GenerateException("", "");
                    }
                             
                }
                                
                if (Year == "" && Month == "" && Day == "" && Hours == "" && Minutes == "" && Second == "" 
                    && MilliSecond=="")
                {
                    return "";
                }

                #endregion

                int nYear = int.Parse(Year);
                int nMonth = int.Parse(Month);
                int nDay = int.Parse(Day);
                int nHours = int.Parse(Hours);
                int nMinutes = int.Parse(Minutes);
                int nSecond = int.Parse(Second);
                int nMiliSec = int.Parse(MilliSecond);

                // The range checks are as above, plus seconds 0 to 59 and milliseconds 0 to 999.
                DateTime dtTest = new DateTime(nYear, nMonth, nDay, nHours, nMinutes, nSecond, nMiliSec);

                //returning formatted value
                Year = Year.PadLeft(4, '0');
                Month = Month.PadLeft(2, '0');
                Day = Day.PadLeft(2, '0');
                Hours = Hours.PadLeft(2, '0');
                Minutes = Minutes.PadLeft(2, '0');
                Second = Second.PadLeft(2, '0');
                MilliSecond = '.'+MilliSecond.PadLeft(3, '0');

                StringBuilder Builder = new StringBuilder();

                Builder.Append(Year);
                Builder.Append(Month);
                Builder.Append(Day);
                Builder.Append(Hours);
                Builder.Append(Minutes);
                Builder.Append(Second);
                Builder.Append(MilliSecond);

                return Builder.ToString();
            }
            catch (System.Exception)
            {
                // Every failure here surfaces as "Invalid time stamp format", so the original
                // message is lost.
                throw GenerateException("Invalid time stamp format", "HL7DataTypes.TS()");
            }
        }
        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Dat part of the structure</param>
        /// <param name="Hours">Hours part of the structure</param>
        /// <param name="Minutes">Minutes part of the structure</param>
        /// <param name="Second">Second part of the structure</param>
        /// <param name="MilliSecond">Milli Second of the structure</param>
        /// <param name="Zone">Zone of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(string Year, string Month, string Day, string Hours, string Minutes, string Second, string MilliSecond, string Zone)
        {
            try
            {
                StringBuilder Builder = new StringBuilder();

                Builder.Append(TS(Year, Month, Day, Hours, Minutes, Second, MilliSecond));
                Builder.Append(Zone);
                return Builder.ToString();
            }
            catch (System.Exception)
            {
                throw GenerateException("Invalid time stamp format", "HL7DataTypes.TS()");
            }
        }
        /// <summary>
        /// Returns a valid TS structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <param name="Hours">Hours part of the structure</param>
        /// <param name="Minutes">Minutes part of the structure</param>
        /// <param name="Second">Second part of the structure</param>
        /// <param name="MilliSecond">Milli Second of the structure</param>
        /// <param name="Zone">Zone of the structure</param>
        /// <param name="DegreeOfPrecision">Degree of precision part of the structure</param>
        /// <returns>Returns a valid TS structure of child string type</returns>
        public string TS(bool isSubComponent, string Year, string Month, string Day, string Hours, string Minutes,
            string Second, string MilliSecond, string Zone, string DegreeOfPrecision)
        {
            try
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append(TS(Year, Month, Day, Hours, Minutes, Second, MilliSecond, Zone));
                string sDelimiter = GetDelimiter(isSubComponent);
                Builder.Append(sDelimiter);
                Builder.Append(DegreeOfPrecision);
             
                return Builder.ToString();
            }
            catch (System.Exception)
            {
                throw GenerateException("Invalid time stamp format", "HL7DataTypes.TS()");
            }
        }

        /// <summary>
        /// Returns a valid DT type structure
        /// </summary>
        /// <param name="Year">Year part of the structure</param>
        /// <param name="Month">Month part of the structure</param>
        /// <param name="Day">Day part of the structure</param>
        /// <returns>Returns a DT structure as child string type value</returns>
        public string DT(string Year, string Month, string Day)
        {
            StringBuilder Builder = new StringBuilder();
            try
            {
                Year = Year.Trim();
                Month = Month.Trim();
                Day = Day.Trim();

                if (Year == "") { if (Month != "" || Day != "") { throw GenerateException("", ""); } }
                if (Month == "" && Day != "") { throw GenerateException("", ""); }

                // This check alone rejects any missing part, so unlike TS a DT is never empty. The
                // two checks above throw with an empty message. All of them reach the caller
                // through the catch below, which keeps e.Message and sets Source to
                // "HL7DataType.DT()".
                if (Year == "" || Month == "" || Day == "") { throw GenerateException("Invalid Year, Month or Day", ""); }

                int nYear = int.Parse(Year);
                int nMonth = int.Parse(Month);
                int nDay = int.Parse(Day);
              
                
                // This is a range check only, as in TS. The output is YYYYMMDD built from the
                // padded strings.
                DateTime dtTest = new DateTime(nYear, nMonth, nDay);

                //returning formatted value
                Year = Year.PadLeft(4, '0');
                Month = Month.PadLeft(2, '0');
                Day = Day.PadLeft(2, '0');

                Builder.Append(Year + Month + Day);
            }
            catch (System.Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.DT()");
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XPN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <returns>Returns a valid XPN structure</returns>
        public string XPN(bool isSubComponent, string FamilyName, string GivenName, string MiddleName)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(ST(FamilyName));
                Builder.Append(sDelimiter);
                Builder.Append(ST(GivenName));
                Builder.Append(sDelimiter);
                Builder.Append(ST(MiddleName));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XPN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XPN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <returns>Returns a valid XPN structure</returns>
        public string XPN(bool isSubComponent, string FamilyName, string GivenName, string MiddleName, string Suffix)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                // Each XPN overload builds the shorter one and adds one part. A failure in an
                // early part therefore gains one "HL7DataType.XPN() -> " per level in its Source.
                Builder.Append(XPN(isSubComponent, FamilyName, GivenName, MiddleName));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Suffix));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XPN() -> " + e.Source);
            }

            return Builder.ToString();
        }
         
        /// <summary>
        /// Returns a valid XPN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <param name="Prefix">Prefix part of the structure</param>
        /// <returns>Returns a valid XPN structure</returns>
        public string XPN(bool isSubComponent, string FamilyName, string GivenName, string MiddleName, 
            string Suffix, string Prefix)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XPN(isSubComponent,FamilyName, GivenName, MiddleName, Suffix));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Prefix));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XPN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XPN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <param name="Prefix">Prefix part of the structure</param>
        /// <param name="Degree">Degree part of the structure</param>
        /// <returns>Returns a valid XPN structure</returns>
        public string XPN(bool isSubComponent, string FamilyName, string GivenName, string MiddleName, 
            string Suffix, string Prefix, string Degree)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XPN(isSubComponent, FamilyName, GivenName, MiddleName, Suffix, Prefix));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Degree));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XPN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XPN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <param name="Prefix">Prefix part of the structure</param>
        /// <param name="Degree">Degree part of the structure</param>
        /// <param name="NameTypeCode">Name type code part of the structure (either A, L, D, M, or C)</param>
        /// <returns>Returns a valid XPN structure</returns>
        public string XPN(bool isSubComponent, string FamilyName, string GivenName, string MiddleName, 
            string Suffix, string Prefix, string Degree, string NameTypeCode)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            string[] TT_0200 = new string[] { "A", "L", "D", "M", "C" };
            try
            {
                Builder.Append(XPN(isSubComponent,FamilyName, GivenName, MiddleName, Suffix, Prefix, Degree));
                Builder.Append(sDelimiter);
                Builder.Append(ID(NameTypeCode, ref TT_0200,true));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XPN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XPN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FamilyName">Family name part of the structure</param>
        /// <param name="GivenName">Given name part of the structure</param>
        /// <param name="MiddleName">Middle name part of the structure</param>
        /// <param name="Suffix">Suffix part of the structure</param>
        /// <param name="Prefix">Prefix part of the structure</param>
        /// <param name="Degree">Degree part of the structure</param>
        /// <param name="NameTypeCode">Name type code part of the structure (either A, L, D, M, or C)</param>
        /// <param name="NameRepresentationCode">Name representation code part of the structure (either I, A or P)</param>
        /// <returns>Returns a valid XPN structure</returns>
        public string XPN(bool isSubComponent, string FamilyName, string GivenName, string MiddleName,
            string Suffix, string Prefix, string Degree, string NameTypeCode, string NameRepresentationCode)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            string[] TT_0465 = new string[] { "I", "A", "P" };
            try
            {
                Builder.Append(XPN(isSubComponent,FamilyName, GivenName, MiddleName, Suffix, Prefix, Degree, NameTypeCode));
                Builder.Append(sDelimiter);
                // StrictCheck is false here, so a representation code other than I, A or P is
                // accepted. NameTypeCode, in the overload above, is strict.
                Builder.Append(ID(NameRepresentationCode, ref TT_0465,false));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XPN() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(string AreaOrCityCode, string PhoneNo)
        {
            StringBuilder Builder = new StringBuilder();
            try
            {
                // Trimming first keeps surrounding spaces out of the exact length tests and out of
                // the output.
                AreaOrCityCode = AreaOrCityCode.Trim();
                PhoneNo = PhoneNo.Trim();

                // Both parts empty returns "", so the longer overloads can leave the number out
                // entirely.
                if (AreaOrCityCode == "" && PhoneNo == "")
                {
                    return "";
                }

                // Once either part is given, both are required. The area or city code must be
                // exactly 3 characters and the number exactly 7.
                if (AreaOrCityCode.Length != 3){ throw GenerateException("Invalid Area/City Code ", ""); }
                if (PhoneNo.Length != 7){ throw GenerateException("Invalid Phone Number ", ""); }
                
                // NM with isFractional false makes both parts parse as int, which rejects letters.
                // Seven digits fit easily within int range.
                AreaOrCityCode = NM(AreaOrCityCode, false);
                NM(PhoneNo, false);

                AreaOrCityCode = "(" + AreaOrCityCode + ")";

                // The number is split after its third character. Example: area "012" and number
                // "3456789" give "(012)345-6789".
                string sFront = PhoneNo.Substring(0, 3);
                string sRear = PhoneNo.Substring(3);

                PhoneNo = sFront + "-" + sRear;

                Builder.Append(AreaOrCityCode);
                Builder.Append(PhoneNo);
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="CountryCode">Country code part of the structure</param>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <param name="ExtensionNo">Extension number part of the structure</param>
        /// <param name="BeeperCode">Beeper code part of the structure</param>
        /// <param name="Message">Message part of the structure</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(string CountryCode, string AreaOrCityCode, string PhoneNo, string ExtensionNo, 
            string BeeperCode, string Message)
        {
            StringBuilder Builder = new StringBuilder();
            try
            {              
                CountryCode = CountryCode.Trim();
                if (CountryCode != "")
                {
                    NM(CountryCode, false);
                }
                // The country code need only parse as int, and it is written directly before the
                // bracketed area code with no separator. Example: "1" with the number above gives
                // "1(012)345-6789".
                Builder.Append(CountryCode);

                Builder.Append(XTN(AreaOrCityCode, PhoneNo));

                ExtensionNo = ExtensionNo.Trim();

                if (ExtensionNo != "")
                {
                    NM(ExtensionNo, false);
                    // Extension, beeper and message are appended in this fixed order, tagged "X",
                    // "B" and "C" with no separators. Example: extension "12" after the number
                    // above gives "1(012)345-6789X12".
                    ExtensionNo = "X" + ExtensionNo;
                    Builder.Append(ExtensionNo);
                }

                BeeperCode = BeeperCode.Trim();

                if (BeeperCode != "")
                {
                    NM(BeeperCode, false);
                    BeeperCode = "B" + BeeperCode;
                    Builder.Append(BeeperCode);
                }

                Message = Message.Trim();

                if (Message != "")
                {
                    // The message text is trimmed and prefixed with "C". Unlike the extension and
                    // beeper, it is not parsed.
                    Builder.Append("C" + Message);
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="CountryCode">Country code part of the structure</param>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <param name="ExtensionNo">Extension number part of the structure</param>
        /// <param name="BeeperCode">Beeper code part of the structure</param>
        /// <param name="Message">Message part of the structure</param>
        /// <param name="TelComUseCode">Telematics communication use  code part of the structure (either PRN, ORN, WPN, VHN, ASN, EMR, NET or BPN)</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(bool isSubComponent, string CountryCode, string AreaOrCityCode, string PhoneNo, 
            string ExtensionNo, string BeeperCode, string Message, string TelComUseCode)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_0201 = new string[] { "PRN", "ORN", "WPN", "VHN", "ASN", "EMR", "NET", "BPN" };
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                // The six-part XTN is joined without separators. Only the use code below gets one.
                Builder.Append(XTN(CountryCode, AreaOrCityCode,PhoneNo, ExtensionNo, BeeperCode, Message));
                
                TelComUseCode = TelComUseCode.Trim();
                // The use code and its separator are written only when the trimmed code is
                // non-empty. It must then be PRN, ORN, WPN, VHN, ASN, EMR, NET or BPN, in any
                // case.
                if (TelComUseCode != "")
                {
                    Builder.Append(sDelimiter);
                    Builder.Append(ID(TelComUseCode,ref TT_0201,true));
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="CountryCode">Country code part of the structure</param>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <param name="ExtensionNo">Extension number part of the structure</param>
        /// <param name="BeeperCode">Beeper code part of the structure</param>
        /// <param name="Message">Message part of the structure</param>
        /// <param name="TelComUseCode">Telematics communication use  code part of the structure (either PRN, ORN, WPN, VHN, ASN, EMR, NET or BPN)</param>
        /// <param name="TelComEquipmentID">Telematics communication equipment id part of the structure (either PH, FX, MD, CP, BP, Internet or x.400)</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(bool isSubComponent, string CountryCode, string AreaOrCityCode, string PhoneNo, 
            string ExtensionNo, string BeeperCode, string Message, string TelComUseCode, string TelComEquipmentID)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_0202 = new string[] { "PH", "FX", "MD", "CP", "BP", "Internet", "x.400" };
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XTN(isSubComponent, CountryCode, AreaOrCityCode, PhoneNo, ExtensionNo, BeeperCode, 
                    Message, TelComUseCode));

                TelComEquipmentID = TelComEquipmentID.Trim();
                // The equipment type and its separator likewise appear only when given. The table
                // match ignores case, so "internet" and "X.400" also pass.
                if (TelComEquipmentID != "")
                {
                    Builder.Append(sDelimiter);
                    Builder.Append(ID(TelComEquipmentID,ref TT_0202,true));
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="CountryCode">Country code part of the structure</param>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <param name="ExtensionNo">Extension number part of the structure</param>
        /// <param name="BeeperCode">Beeper code part of the structure</param>
        /// <param name="Message">Message part of the structure</param>
        /// <param name="TelComUseCode">Telematics communication use  code part of the structure (either PRN, ORN, WPN, VHN, ASN, EMR, NET or BPN)</param>
        /// <param name="TelComEquipmentID">Telematics communication equipment id part of the structure (either PH, FX, MD, CP, BP, Internet or x.400)</param>
        /// <param name="Email">Email address part of the structure</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(bool isSubComponent, string CountryCode, string AreaOrCityCode, string PhoneNo,
            string ExtensionNo, string BeeperCode, string Message, string TelComUseCode,
            string TelComEquipmentID, string Email)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XTN(isSubComponent, CountryCode, AreaOrCityCode, PhoneNo, ExtensionNo, BeeperCode, 
                    Message, TelComUseCode, 
                    TelComEquipmentID));
                // The separator before Email is always written, and Email is appended as given.
                Builder.Append(sDelimiter);
                Builder.Append(Email);
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <param name="TelComUseCode">Telematics communication use  code part of the structure 
        /// (either PRN, ORN, WPN, VHN, ASN, EMR, NET or BPN)</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(bool isSubComponent, string AreaOrCityCode, string PhoneNo, string TelComUseCode)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_0201 = new string[] { "PRN", "ORN", "WPN", "VHN", "ASN", "EMR", "NET", "BPN" };
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XTN(AreaOrCityCode, PhoneNo));                
                // Here the use code is not trimmed before the empty test. A code made only of
                // spaces therefore gets a separator and then fails the strict lookup in ID.
                if (TelComUseCode != "")
                {
                    Builder.Append(sDelimiter);
                    Builder.Append(ID(TelComUseCode,ref TT_0201,true));
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        
        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <param name="TelComUseCode">Telematics communication use  code part of the structure 
        /// (either PRN, ORN, WPN, VHN, ASN, EMR, NET or BPN)</param>
        /// <param name="TelComEquipmentID">Telematics communication equipment id part of the structure 
        /// (either PH, FX, MD, CP, BP, Internet or x.400)</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(bool isSubComponent ,string AreaOrCityCode, string PhoneNo, string TelComUseCode,
            string TelComEquipmentID)
        {
            StringBuilder Builder = new StringBuilder();
            string[] TT_0202 = new string[] { "PH", "FX", "MD", "CP", "BP", "Internet", "x.400" };
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XTN(isSubComponent, AreaOrCityCode, PhoneNo, TelComUseCode));
                // This uses the same untrimmed empty test as above, so spaces alone lead to a
                // table error.
                if (TelComEquipmentID != "")
                {
                    Builder.Append(sDelimiter);
                    Builder.Append(ID(TelComEquipmentID,ref TT_0202,true));
                }
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid XCT structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="AreaOrCityCode">Area or city code part of the structure</param>
        /// <param name="PhoneNo">Phone number part of the structure</param>
        /// <param name="TelComUseCode">Telematics communication use  code part of the structure 
        /// (either PRN, ORN, WPN, VHN, ASN, EMR, NET or BPN)</param>
        /// <param name="TelComEquipmentID">Telematics communication equipment id part of the structure
        /// (either PH, FX, MD, CP, BP, Internet or x.400)</param>
        /// <param name="Email">Email address part of the structure</param>
        /// <returns>Returns a valid XCT structure</returns>
        public string XTN(bool isSubComponent, string AreaOrCityCode, string PhoneNo, string TelComUseCode,
            string TelComEquipmentID, string Email)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(XTN(isSubComponent, AreaOrCityCode, PhoneNo, TelComUseCode, TelComEquipmentID));
                // The separator before Email is always written, and Email is appended as given.
                Builder.Append(sDelimiter);
                Builder.Append(Email);
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.XTN() -> " + e.Source);
            }

            return Builder.ToString();
        }

        /// <summary>
        /// Returns a valid XAD structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="StreetAddress">Street address part of the structure</param>
        /// <param name="OtherDesignation">Other designaton part of the structure</param>
        /// <param name="City">City part of the structure</param>
        /// <param name="State">State part of the structure</param>
        /// <param name="Zip">Zip part of the structure</param>
        /// <param name="Country">Country part of the structure</param>
        /// <param name="AddressType">Address type part of the structure</param>
        /// <param name="OtherGeographicDesignation">Other geographic part of the the structure</param>
        /// <param name="CountryCode">Country code part of the structure</param>
        /// <param name="CensusTract">Census tract part of the structure</param>
        /// <returns>Returns a valid XAD structure</returns>
        public string XAD(bool isSubComponent, string StreetAddress, string OtherDesignation, string City, 
            string State, string Zip, string Country, string AddressType, string OtherGeographicDesignation,
            string CountryCode, string CensusTract)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                // StreetAddress through AddressType go through ST. CountryCode and CensusTract go
                // through the table-less IS, so the result always has nine parts.
                Builder.Append(ST(StreetAddress));
                Builder.Append(sDelimiter);
                Builder.Append(ST(OtherDesignation));
                Builder.Append(sDelimiter);
                Builder.Append(ST(City));
                Builder.Append(sDelimiter);
                Builder.Append(ST(State));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Zip));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Country));
                Builder.Append(sDelimiter);
                Builder.Append(ST(AddressType));
                Builder.Append(sDelimiter);
                Builder.Append(IS(CountryCode));
                Builder.Append(sDelimiter);
                Builder.Append(IS(CensusTract));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataTypes.XAD() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid DLN structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="LicenseNumber">License number part of the structure</param>
        /// <param name="IssuingState">Issuing state part of the structure</param>
        /// <param name="Year">Expiry Year part of the structure</param>
        /// <param name="Month">Expiry Month part of the structure</param>
        /// <param name="Day">Expiry Day part of the structure</param>
        /// <returns>Returns a valid DLN structure</returns>
        public string DLN(bool isSubComponent, string LicenseNumber, string IssuingState, string Year, string Month, string Day)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);

            #region Parameter Validation

            // An empty license number combined with any other part is an error. These checks run
            // before the try, so this exception reaches the caller without a "->" Source chain.
            // The comparisons are exact, so a part made only of spaces counts as given.
            if (LicenseNumber == "")
            {
                if (IssuingState != "" || Year != "" || Month != "" || Day != "")
                {
                    throw GenerateException("Invalid License Number", "HL7DataType.DLN() ");
                }
            }
            
            // Past the check above, an empty license number means every other part is empty too,
            // and the result is "".
            if (LicenseNumber == "") { return ""; }

            #endregion

            try
            {
                Builder.Append(ST(LicenseNumber));
                Builder.Append(sDelimiter);
                Builder.Append(IS(IssuingState));
                Builder.Append(sDelimiter);
                // The expiry date goes through DT, so once a license number is given, Year, Month
                // and Day are all required and must form a real date.
                Builder.Append(DT(Year, Month, Day));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.DLN() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid FC structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FinacialClass">Finacial class part of the structure</param>
        /// <param name="Year">Effective Year part of the structure</param>
        /// <param name="Month">Effective Month part of the structure</param>
        /// <param name="Day">Effective Day part of the structure</param>
        /// <returns>Returns a valid FC structure</returns>
        public string FC(bool isSubComponent, string FinacialClass, string Year, string Month, string Day)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(FinacialClass));
                Builder.Append(sDelimiter);
                // This uses the three-part TS, so the effective date may be wholly empty but not
                // partly empty.
                Builder.Append(TS(Year, Month, Day));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.FC() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid FC structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FinacialClass">Finacial class part of the structure</param>
        /// <param name="Year">Effective Year part of the structure</param>
        /// <param name="Month">Effective Month part of the structure</param>
        /// <param name="Day">Effective Day part of the structure</param>
        /// <param name="Zone">Effective Zone part of the structure</param>
        /// <returns>Returns a valid FC structure</returns>
        public string FC(bool isSubComponent, string FinacialClass, string Year, string Month, string Day, string Zone)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(FinacialClass));
                Builder.Append(sDelimiter);
                Builder.Append(TS(Year, Month, Day, Zone));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.FC() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid FC structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FinacialClass">Finacial class part of the structure</param>
        /// <param name="Year">Effective Year part of the structure</param>
        /// <param name="Month">Effective Month part of the structure</param>
        /// <param name="Day">Effective Day part of the structure</param>
        /// <param name="Zone">Effective Zone part of the structure</param>
        /// <param name="DegreeOfPrecision">Degree of precision part of the structure</param>
        /// <returns>Returns a valid FC structure</returns>
        public string FC(bool isSubComponent, string FinacialClass, string Year, string Month, string Day, string Zone, 
            string DegreeOfPrecision)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(FinacialClass));
                Builder.Append(sDelimiter);
                // This passes true whatever isSubComponent says, so the precision is separated
                // from the date by the sub-component separator.
                Builder.Append(TS(true, Year, Month, Day, Zone, DegreeOfPrecision));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.FC() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid FC structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FinacialClass">Finacial class part of the structure</param>
        /// <param name="Year">Effective Year part of the structure</param>
        /// <param name="Month">Effective Month part of the structure</param>
        /// <param name="Day">Effective Day part of the structure</param>
        /// <param name="Hours">Effective Hours part of the structure</param>
        /// <param name="Minutes">Effective Minutes part of the structure</param>
        /// <param name="Zone">Effective Zone part of the structure</param>
        /// <returns>Returns a valid FC structure</returns>
        public string FC(bool isSubComponent, string FinacialClass, string Year, string Month, string Day, string Hours,
            string Minutes, string Zone)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(FinacialClass));
                Builder.Append(sDelimiter);
                Builder.Append(TS(Year, Month, Day, Hours, Minutes, Zone));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.FC() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid FC structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FinacialClass">Finacial class part of the structure</param>
        /// <param name="Year">Effective Year part of the structure</param>
        /// <param name="Month">Effective Month part of the structure</param>
        /// <param name="Day">Effective Day part of the structure</param>
        /// <param name="Hours">Effective Hours part of the structure</param>
        /// <param name="Minutes">Effective Minutes part of the structure</param>
        /// <param name="Zone">Effective Zone part of the structure</param>
        /// <param name="DegreeOfPrecision">Degree of precision part of the structure</param>
        /// <returns>Returns a valid FC structure</returns>
        public string FC(bool isSubComponent, string FinacialClass, string Year, string Month, string Day, string Hours, 
            string Minutes, string Zone, string DegreeOfPrecision)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(FinacialClass));
                Builder.Append(sDelimiter);
                // This passes true whatever isSubComponent says, so the precision is separated by
                // the sub-component separator.
                Builder.Append(TS(true,Year, Month, Day, Hours, Minutes, Zone, DegreeOfPrecision));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.FC() -> " + e.Source);
            }

            return Builder.ToString();
        }
       /// <summary>
       /// Returns a valid FC structure
       /// </summary>
       /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
       /// <param name="FinacialClass">Finacial class part of the structure</param>
       /// <param name="Year">Effective Year part of the structure</param>
       /// <param name="Month">Effective Month part of the structure</param>
       /// <param name="Day">Effective Day part of the structure</param>
       /// <param name="Hours">Effective Hours part of the structure</param>
       /// <param name="Minutes">Effective Minutes part of the structure</param>
       /// <param name="Second">Effective Second part of the structure</param>
       /// <param name="MilliSecond">Effective MilliSecond part of the structure</param>
       /// <param name="Zone">Effective Zone part of the structure</param>
       /// <returns>Returns a valid FC structure</returns>
        public string FC(bool isSubComponent, string FinacialClass, string Year, string Month, string Day, string Hours, 
            string Minutes, string Second, string MilliSecond, string Zone)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(FinacialClass));
                Builder.Append(sDelimiter);
                Builder.Append(TS(Year, Month, Day, Hours, Minutes, Second, MilliSecond, Zone));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.FC() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid FC structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="FinacialClass">Finacial class part of the structure</param>
        /// <param name="Year">Effective Year part of the structure</param>
        /// <param name="Month">Effective Month part of the structure</param>
        /// <param name="Day">Effective Day part of the structure</param>
        /// <param name="Hours">Effective Hours part of the structure</param>
        /// <param name="Minutes">Effective Minutes part of the structure</param>
        /// <param name="Second">Effective Second part of the structure</param>
        /// <param name="MilliSecond">Effective MilliSecond part of the structure</param>
        /// <param name="Zone">Effective Zone part of the structure</param>
        /// <param name="DegreeOfPrecision">Degree of precision part of the structure</param>
        /// <returns>Returns a valid FC structure</returns>
        public string FC(bool isSubComponent, string FinacialClass, string Year, string Month, string Day, string Hours, 
            string Minutes, string Second, string MilliSecond, string Zone, string DegreeOfPrecision)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                Builder.Append(IS(FinacialClass));
                Builder.Append(sDelimiter);
                // This passes true whatever isSubComponent says, so the precision is separated by
                // the sub-component separator.
                Builder.Append(TS(true,Year, Month, Day, Hours, Minutes, Second, MilliSecond, Zone, DegreeOfPrecision));
            }
            catch (Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.FC() -> " + e.Source);
            }

            return Builder.ToString();
        }
        /// <summary>
        /// Returns a valid TQ type structure
        /// </summary>
        /// <param name="isSubComponent">indicates whether the structure should be formed using sub delimiters</param>
        /// <param name="Quantity">Quantity part of the structure</param>
        /// <param name="Units">Units part of the structure</param>
        /// <param name="RepeatPattern">Repeat pattern of the structure (message server should send the quantity number of orders)</param>
        /// <param name="ExplicitTimeInterval">Explicit time interval of the structure</param>
        /// <param name="Duration">Duration part of the structure</param>
        /// <param name="StartYear">Start Year part of the structure</param>
        /// <param name="StartMonth">Start Month part of the structure</param>
        /// <param name="StartDay">Start Day part of the structure</param>
        /// <param name="StartHour">Start Hour part of the structure</param>
        /// <param name="StartMinute">Start Minute part of the structure</param>
        /// <param name="EndYear">End Year part of the structure</param>
        /// <param name="EndMonth">End Month part of the structure</param>
        /// <param name="EndDay">End Day part of the structure</param>
        /// <param name="EndHour">End Hours part of the structure</param>
        /// <param name="EndMinute">End Minutes part of the structure</param>
        /// <param name="Priority">Priority part of the structure (defaults to R if empty)</param>
        /// <param name="Condition">Condition part of the structure</param>
        /// <param name="Text">Text part of the structure</param>
        /// <param name="Conjuction">Conjuction part of the structre</param>
        /// <param name="OrderSeqComp">Order sequence component parts of the structure</param>
        /// <returns>Returns a valid TQ structure</returns>
        public string TQ(bool isSubComponent, string Quantity, string Units, string RepeatPattern,
            string ExplicitTimeInterval, string Duration, string StartYear, string StartMonth, string StartDay,
            string StartHour, string StartMinute, string EndYear, string EndMonth, string EndDay, string EndHour,
            string EndMinute, string Priority, string Condition, string Text,
            string Conjuction, params string[] OrderSeqComp)
        {
            StringBuilder Builder = new StringBuilder();
            string sDelimiter = GetDelimiter(isSubComponent);
            try
            {
                // Units is wrapped in a one-element array, so it forms a single CE component of at
                // most 60 characters. CQ joins it to the quantity with the sub-component
                // separator.
                Builder.Append(CQ(true, Quantity, new string[] { Units }));
                Builder.Append(sDelimiter);
                // The repeat pattern and the explicit time interval go through CM. Together they
                // may hold at most 60 characters.
                Builder.Append(CM(true, new string[] { RepeatPattern, ExplicitTimeInterval }));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Duration));
                Builder.Append(sDelimiter);
                // Start and end each use the five-part TS, so each is either wholly empty or has
                // all of year, month, day, hour and minute.
                Builder.Append(TS(StartYear, StartMonth, StartDay, StartHour, StartMinute));
                Builder.Append(sDelimiter);
                Builder.Append(TS(EndYear, EndMonth, EndDay, EndHour, EndMinute));
                Builder.Append(sDelimiter);
                
                // Only an exactly empty Priority defaults to "R". A value made only of spaces is
                // kept and passed to ST as it is.
                if (Priority == "")
                {
                    Priority = "R";
                }
                 
                Builder.Append(ST(Priority));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Condition));
                Builder.Append(sDelimiter);
                Builder.Append(TX(Text));
                Builder.Append(sDelimiter);
                Builder.Append(ST(Conjuction));
                Builder.Append(sDelimiter);
                // The order sequence parts follow CE's limits: at most six, totalling 60
                // characters. Passing none leaves an empty last part after the separator.
                Builder.Append(CM(true, OrderSeqComp));
            }
            catch (System.Exception e)
            {
                throw GenerateException(e.Message, "HL7DataType.TQ() -> " + e.Source);
            }
            return Builder.ToString();
        }
 
        /// <summary>
        /// Returns a valid CM structure
        /// </summary>
        /// <param name="Components">The CM as a element of strings</param>
        /// <returns>Returns a valid CM structure</returns>
        public string CM(bool isSubComponent, params string[] Components)
        {
            try
            {
                // CM delegates to CE, so the same limits of six components and 60 characters
                // apply. A failure gains one more "HL7DataTypes.CM() -> " prefix on its Source.
                return CE(isSubComponent, Components);
            }
            catch (System.Exception e)
            {
                throw GenerateException(e.Message, "HL7DataTypes.CM() -> " + e.Source);
            }
        }

        #region Private methods.

        /// <summary>
        /// Gnerates exceptions.
        /// </summary>
        /// <param name="sMessage">The system exception message.</param>
        /// <param name="sSource">The source of the error.</param>
        /// <returns>Returns HL7 compatible exception structure.</returns>
        private Exception GenerateException(string sMessage, string sSource)
        {
            // Every error in this class is a plain System.Exception, so callers can tell failures
            // apart only by Message. Source carries the call path, because each builder that
            // catches a failure rethrows with its own name in front. For example, a bad quantity
            // in CQ arrives with Source "HL7DataTypes.CQ() -> HL7DataTypes.NM()" and NM's message
            // unchanged.
            Exception ex;
            ex = new Exception(sMessage);
            ex.Source = sSource;

            return ex;
        }

        /// <summary>
        /// Checks for invalid use of delimiter in the value specified.
        /// </summary>
        /// <param name="sValue">The value in which the delimiters needs to be verified.</param>
        /// <returns>Returns a boolean value(true or false).</returns>
        private bool DelimiterCheck(ref string sValue)
        {
            // The segment terminator is rejected outright, with no escape allowance, and it is
            // tested before the separators. Each remaining separator goes through
            // IsDelimiterExist, so an escaped occurrence of it passes. The escape character must
            // occur an even number of times, as each escape sequence such as \F\ opens and closes
            // with one. Any hit returns false, which callers turn into "Invalid use of escape
            // characters". The value is passed by ref, but neither method shown assigns to it.
            if (sValue.IndexOf(objDelimiter.SegmentTerminator) != -1) { return false; }
            if (IsDelimiterExist(ref objDelimiter.FieldSeparator, ref sValue)) { return false; }
            if (IsDelimiterExist(ref objDelimiter.ComponentSeparator, ref sValue)) { return false; }
            if (IsDelimiterExist(ref objDelimiter.SubComponentSeparator, ref sValue)) { return false; }
            if (sValue.Split(new string[] { objDelimiter.EscapeCharacter }, StringSplitOptions.None).Length % 2 == 0) { return false; }
            if (IsDelimiterExist(ref objDelimiter.RepeationSeparator, ref sValue)) { return false; }

            return true;
        }

        /// <summary>
        /// Checks whether the delimiter exist in the value.
        /// </summary>
        /// <param name="sDelimiter">The delimiter in which existence has to be verified.</param>
        /// <param name="sValue">The value in which the existence of delimiter has to be verified.</param>
        /// <returns>Returns True if exist else returns False.</returns>
        private bool IsDelimiterExist(ref string sDelimiter, ref string sValue)
        {
            // An empty delimiter string makes IndexOf return 0, so this reports a hit for every
            // value, and every ST, FT and TX call then fails. A null delimiter makes IndexOf throw
            // ArgumentNullException.
            int position = sValue.IndexOf(sDelimiter); ;

            if (position != -1)
            {
                // An occurrence at index 0 counts as unescaped because nothing precedes it. The
                // short-circuit || also keeps sValue[position - 1] from reading index -1. At any
                // later index, the occurrence is allowed only when the character just before it
                // equals the escape character.
                if (position == 0 || sValue[position - 1].ToString() != objDelimiter.EscapeCharacter)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the component or sub component delimiter.
        /// </summary>
        /// <param name="isSubComponent">Indicates whether the sub component delimiter(if true) should be returned or component delimiter(if false).</param>
        /// <returns>returns the delimiter either a sub component or component delimiter(if false).</returns>
        private string GetDelimiter(bool isSubComponent)
        {
            // True picks the sub-component separator. Composites pass true for every type nested
            // inside one of their own parts, such as HD, MO and CE.
            if (isSubComponent)
            {
                return objDelimiter.SubComponentSeparator;
            }
            else
            {
                return objDelimiter.ComponentSeparator;
            }
        }

        #endregion
    }
}
