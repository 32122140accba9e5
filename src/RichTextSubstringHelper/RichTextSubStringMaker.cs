using System.Collections.Generic;
using System.Text;

namespace RichTextSubstringHelper
{
    /// <summary>
    /// Copies a rich text one visible character at a time, keeping its tags.
    /// </summary>
    class RichTextSubStringMaker
    {
        private readonly string originalText;
        private readonly StringBuilder consumed = new StringBuilder();
        private readonly List<RichTextTag> openTags = new List<RichTextTag>();
        private int index;

        public RichTextSubStringMaker(string richText)
        {
            originalText = richText;
        }

        public bool IsConsumable()
        {
            return index < originalText.Length;
        }

        /// <summary>
        /// Takes the tags before the next visible character, then that character. Returns false
        /// when only tags were left. A '<' with no '>' after it is a visible character.
        /// </summary>
        public bool Consume()
        {
            while (index < originalText.Length && originalText[index] == '<')
            {
                int end = originalText.IndexOf('>', index);
                if (end < 0)
                    break;

                string tag = originalText.Substring(index, end - index + 1);
                consumed.Append(tag);
                index = end + 1;

                if (tag.StartsWith("</"))
                {
                    int open = openTags.FindLastIndex(t => t.endTag == tag);
                    if (open >= 0)
                        openTags.RemoveAt(open);
                }
                else
                {
                    // <color=#f00> and <size=20> close by their name alone.
                    string name = tag.Substring(1, tag.Length - 2).Split('=', ' ')[0];
                    openTags.Add(new RichTextTag { tagName = name });
                }
            }

            if (index >= originalText.Length)
                return false;

            consumed.Append(originalText[index]);
            index++;
            return true;
        }

        /// <summary>
        /// What was consumed, with the tags still open closed innermost first.
        /// </summary>
        public string GetRichText()
        {
            StringBuilder richText = new StringBuilder(consumed.ToString());
            for (int i = openTags.Count - 1; i >= 0; i--)
            {
                richText.Append(openTags[i].endTag);
            }
            return richText.ToString();
        }
    }
}
