/*
 * Stores a rich-text tag name; endTag turns "b" into "</b>".
 */
namespace RichTextSubstringHelper
{
    class RichTextTag
    {
        public string tagName;
        public string endTag
        {
            get
            {
                return "</" + tagName + ">";
            }
        }
    }
}
