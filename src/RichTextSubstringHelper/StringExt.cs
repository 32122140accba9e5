namespace RichTextSubstringHelper {

    public static class StringExt
    {
        /// <summary>
        /// Get substring of a rich text ignoring rich tags.
        /// </summary>
        /// <param name="text">source text</param>
        /// <param name="length">only affect normal characters. excluding rich tag syntax</param>
        /// <returns>substring of richtext</returns>
        public static string RichTextSubString(this string text, int length)
        {
            var helper = new RichTextSubStringMaker(text);
            for (var i = 0; i < length; ++i)
            {
                helper.Consume();
            }
            return helper.GetRichText();
        }

        public static int RichTextLength(this string text)
        {
            var helper = new RichTextSubStringMaker(text);
            var length = 0;
            // Consume returns true only for normal characters, so tag syntax adds nothing to the
            // length.
            while (helper.IsConsumable())
            {
                if (helper.Consume())
                {
                    ++length;
                }
            }
            return length;
        }
    }
}
