namespace FrameworkBO.Util.Cat1Config
{
    /// <summary>
    /// A generated CDA document and the errors met while writing it (missing framework class).
    /// </summary>
    public class Cat1GeneratedDocument
    {
        public string Document { get; set; }

        public string Errors { get; set; }
    }
}
