/*
 * Names a report size with width and height kept as unparsed strings; the parameterless
 * constructor leaves all three null.
 */
namespace cyviRix.Framework.Interfaces
{
    public class ReportSizeInfo
    {
        public string Name;
        public string WidthString;
        public string HeightString;

        public ReportSizeInfo()
        {
        }

        public ReportSizeInfo(string name, string width, string height)
        {
            Name = name;
            WidthString = width;
            HeightString = height;
        }
    }
}
