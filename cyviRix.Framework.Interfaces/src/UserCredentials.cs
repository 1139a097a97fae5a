/*
 * Serializable credential set for logon: each constructor picks a CredentialType and fills the
 * fields that type needs, and all four stamp the local machine name and set
 * PasswordExpirationInDays to -1. Other fields such as the new password, connection URI and host
 * IP are set later by callers. UserDirectoryEntry is a string dictionary whose named properties
 * read and write fixed camelCase keys.
 */
using System;
using System.Runtime.Serialization;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// UserCredentials represents a struct containing all possible
    /// server authentication mechanisms.
    /// 
    /// CredentialType Required
    /// ------------------------
    /// Windows
    /// CurrentUser
    /// ChallengeResponse   UserName
    /// DatabaseHashed      UserName, Password
    /// </summary>
    [DataContract]
    public class UserCredentials
    {
        /// <summary>
        /// CurrentUser takes a user and domain but no password.
        /// </summary>
        public UserCredentials(string user, string domain)
        {
            this.UserName = user;
            this.Domain = domain;
            this.CredentialType = CredentialTypes.CurrentUser;
            Hostname = System.Environment.MachineName;
            // Starts at -1 in every constructor; a real day count has to be assigned later.
            this.PasswordExpirationInDays = -1;
        }

        // Windows logon
        public UserCredentials(string user, string pswd, string domain, string sid)
        {
            // Windows
            this.UserName = user;
            // Windows logon keeps the password and SID along with user and domain.
            this.Password = pswd;
            this.Domain = domain;
            this.SID = sid;
            this.CredentialType = CredentialTypes.Windows;
            Hostname = System.Environment.MachineName;
            this.PasswordExpirationInDays = -1;
        }

        // Challenge/Response
        public UserCredentials(string user)
        {
            // Challenge/Response
            this.UserName = user;
            // Challenge/response needs only the user name; the Challenge bytes stay null.
            this.CredentialType = CredentialTypes.ChallengeResponse;
            Hostname = System.Environment.MachineName;
            this.PasswordExpirationInDays = -1;
        }

        // Hashed
        public UserCredentials(string user, CredentialTypes cred)
        {
            // Hashed
            this.UserName = user;
            // Any CredentialTypes value is accepted here, not only DatabaseHashed, and Domain and
            // Password stay null.
            this.CredentialType = cred;
            Hostname = System.Environment.MachineName;
            this.PasswordExpirationInDays = -1;
        }

        /// <summary>
        /// Declared order fixes the underlying numbers, Windows 0 through Replication 5, so
        /// reordering changes any stored or compared numeric value.
        /// </summary>
        public enum CredentialTypes
        {
            Windows,
            CurrentUser,
            ChallengeResponse,
            DatabaseHashed,
            SIDAuthentication,
            Replication
        }

        [DataMember]
        public CredentialTypes CredentialType { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string NewPassword { get; set; }
        [DataMember]
        public bool ForceChangePassword { get; set; }
        [DataMember]
        public string Domain { get; set; }
        [DataMember]
        public string SID { get; set; }
        /// <summary>
        /// Challenge and Hostname are public fields, not properties, yet are data members
        /// serialized with the rest.
        /// </summary>
        [DataMember]
        public byte[] Challenge;
        [DataMember]
        public string ConnectionURI { get; set; }
        [DataMember]
        public string DbContextString { get; set; }
        [DataMember]
        public string HostIPAddress { get; set; }
        [DataMember]
        public string Hostname;
        [DataMember]
        public int PasswordExpirationInDays { get; set; }
        [DataMember]
        public string PasswordExpirationException { get; set; }
        [DataMember]
        public bool IsCacheConnection { get; set; }
    }

    /// <summary>
    /// Serialized as a collection of key-value entries; the named properties only wrap entries
    /// under fixed keys, so their values go out with the entries.
    /// </summary>
    [CollectionDataContract]
    public class UserDirectoryEntry : System.Collections.Generic.Dictionary<string, string>
    {
        public UserDirectoryEntry() : base()
        {
        }
        /// <summary>
        /// Serialization constructor passing to the Dictionary base so the type can be rebuilt
        /// through ISerializable deserialization.
        /// </summary>
        protected UserDirectoryEntry(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [DataMember]
        public string AccountName
        {
            // Reads use the indexer, so getting a property whose key was never set throws
            // KeyNotFoundException; setting adds or replaces the entry.
            get { return this["accountName"]; }
            set { this["accountName"] = value; }
        }
        [DataMember]
        public string LastName
        {
            get { return this["lastName"]; }
            set { this["lastName"] = value; }
        }
        [DataMember]
        public string FirstName
        {
            get { return this["firstName"]; }
            set { this["firstName"] = value; }
        }
        [DataMember]
        public string Email
        {
            get { return this["email"]; }
            set { this["email"] = value; }
        }
        [DataMember]
        public string PhoneNumber
        {
            get { return this["phoneNumber"]; }
            set { this["phoneNumber"] = value; }
        }
        [DataMember]
        public string Description
        {
            get { return this["description"]; }
            set { this["description"] = value; }
        }
        [DataMember]
        public string Guid
        {
            // Holds the value as a string under the "guid" key.
            get { return this["guid"]; }
            set { this["guid"] = value; }
        }
        [DataMember]
        public string SID
        {
            get { return this["sid"]; }
            set { this["sid"] = value; }
        }
        [DataMember]
        public string Domain
        {
            get { return this["domain"]; }
            set { this["domain"] = value; }
        }
        [DataMember]
        public string SearchOU
        {
            get { return this["searchOU"]; }
            set { this["searchOU"] = value; }
        }
    }
}
