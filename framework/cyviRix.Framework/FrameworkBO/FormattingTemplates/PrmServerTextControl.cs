namespace FrameworkBO.FormattingTemplates
{
    /// <summary>
    /// The product's text control for rendering formatting templates without a window: TX Text
    /// Control's ServerTextControl (missing framework class, written from its callers).
    /// </summary>
    public class PrmServerTextControl : TXTextControl.ServerTextControl
    {
    }
}
