/*
 * Finds a substring by comparing it character by character. SeekReverse returns the start index of
 * the last occurrence, and Seek returns the first occurrence at or after firstPosition. Both
 * return -2 when the pattern is longer than the text and -1 when nothing matches. A position
 * counts as a match only when every pattern character equals the text there, because only then
 * does matchedText equal the whole pattern.
 */
namespace office21
{
    class stringClass
    {
        public int SeekReverse(string mainText, int firstPosition, string simpleString)
        {
            string matchedText;
            int j, i;
            string tail;
            int c = 0;
            int sLength = simpleString.Length;
            int mLength = mainText.Length;

            if (mLength < sLength) return -2;

            // With firstPosition 0 the first pass sets j to the length, and its empty tail never
            // matches a non-empty pattern.
            for (j = 0, i = firstPosition; i <= mLength; i++)
            {
                // The candidate start is length minus i, so i = 1 tests the last character and
                // i = length the first.
                j = mainText.Length - i;
                matchedText = "";
                tail = mainText.Substring(j, mainText.Length - j);
                if (tail.Length >= simpleString.Length)
                    if (mainText[j] == simpleString[0])
                    {
                        // The tail length check above keeps j + c inside the string.
                        for (c = 0; c < sLength; c++)
                            if (mainText[j + c] == simpleString[c])
                                matchedText += mainText[j + c];
                                
                    }
                // For "a.b.c" and ".", i = 2 gives j = 3 and a full match, so the last dot at 3 is
                // returned.
                if (string.Compare(matchedText, simpleString) == 0)    
                    return j;
            }
            return -1;
        }
        //-------------------------------------------
        public int Seek(string mainText, int firstPosition, string simpleString)
        {
            string matchedText;
            int j, i;
            string tail;
            int c = 0;
            int sLength = simpleString.Length;
            int mLength = mainText.Length;

            if (mLength < sLength) return -2;

            // The scan goes forward starting at firstPosition itself, and each position is tested
            // as in SeekReverse.
            for (j = 0, i = firstPosition; i < mLength; i++)
            {
                j = i;
                matchedText = "";
                tail = mainText.Substring(j, mainText.Length - j);
                if (tail.Length >= simpleString.Length)
                    if (mainText[j] == simpleString[0])
                    {
                        for (c = 0; c < sLength; c++)
                            if (mainText[j + c] == simpleString[c])
                                matchedText += mainText[j + c];
                                
                    }
                // For "a.b.c" and "." from 0, j = 1 is the first full match and is returned.
                if (string.Compare(matchedText, simpleString) == 0)    
                    return j;
            }
            return -1;
        }
    }
}
