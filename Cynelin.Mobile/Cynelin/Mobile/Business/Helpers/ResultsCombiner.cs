/*
 * Helps build excerpts of checked text around plagiarised pieces, each placed in textContent by
 * OriginalTextOffSet and OriginalTextLength. One method sizes a piece together with its trailing
 * separator. Another takes the text from the last sentence separator up to a piece. The third
 * takes the following unmatched text up to a sentence end and reports that separator's index
 * through a ref argument, the same kind of index the second method takes.
 */
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business.Helpers
{
    public static class ResultsCombiner
    {
        /// <summary>
        /// Adds one character for the following separator when it still lies inside the text.
        /// Offset 10 and length 5 give 6 when textLength is 16, but 5 when textLength is 15.
        /// </summary>
        public static int GetLengthOfPiece(PlagiarismResultItemDTO currentItem, int textLength)
        {
            int length;
            if (currentItem.OriginalTextOffSet + currentItem.OriginalTextLength + 1 <= textLength)
            {
                length = currentItem.OriginalTextLength + 1; //1 - is a sentence separator
            }
            else
            {
                length = currentItem.OriginalTextLength;
            }

            return length;
        }

        public static string GetPreviousSentenceEnding(PlagiarismResultItemDTO currentItem, int? lastSentenceSeparatorIndex, string textContent)
        {
            // A null lastSentenceSeparatorIndex makes the distance null, the comparison false and
            // the result null; a gap of three characters or fewer also returns null.
            int? distanceToPreviousPiece = currentItem.OriginalTextOffSet - lastSentenceSeparatorIndex;
            const int minimalLength = 3;

            if (distanceToPreviousPiece > minimalLength)
            {
                // The backward search starts at lastSentenceSeparatorIndex itself. With a
                // separator at 20 and the piece at 30, the result is "..." plus characters 21 to
                // 29; when no separator is found, the text is taken from its start.
                var previousSeparatorIndex = textContent.LastIndexOfAny(SentenceCharsSeparators, lastSentenceSeparatorIndex.Value);

                var plagiarisedText = textContent.Substring(previousSeparatorIndex + 1, currentItem.OriginalTextOffSet - (previousSeparatorIndex + 1));
                return "..." + plagiarisedText;
            }

            return null;
        }

        public static string GetPartOfNextNotPlagiarisedSentence(PlagiarismResultItemDTO currentItem, PlagiarismResultItemDTO nextResultItem, ref int? lastSentenceSeparatorIndex, string textContent)
        {
            var start = currentItem.OriginalTextOffSet + currentItem.OriginalTextLength;
            string nonPlagiarisedText = null;
            if (nextResultItem.OriginalTextOffSet - start > 3)
            {
                // The search starts 20 characters after the piece, or at the text's end when fewer
                // are left, so that at least that much following text is included. Without a
                // separator the rest of the text is taken.
                lastSentenceSeparatorIndex = textContent.IndexOfAny(SentenceCharsSeparators, System.Math.Min(start + 20, textContent.Length)); //min 20 symbols
                if (lastSentenceSeparatorIndex < 0)
                    lastSentenceSeparatorIndex = textContent.Length - 1;
                // The character at start is skipped and the separator is included, so start 50
                // with a separator at 75 returns characters 51 to 75. When the gap to the next
                // piece is three or fewer, null is returned and the ref index is left unchanged.
                nonPlagiarisedText = textContent.Substring(start + 1, lastSentenceSeparatorIndex.Value - start);
            }

            return nonPlagiarisedText;
        }

        public static char[] SentenceCharsSeparators = new char[] { '.', '\t', '\n', '!', '?', '\t' };
    }
}
