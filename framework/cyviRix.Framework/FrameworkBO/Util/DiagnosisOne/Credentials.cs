namespace FrameworkBO.Util.DiagnosisOne
{
    /// <summary>
    /// Address and login of a partner web service (missing framework class, written from its callers).
    /// </summary>
    public class Credentials
    {
        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
