/*
 * Matches file names against a protection pattern, ignoring case, either exactly or with a single
 * '*' wildcard.
 */
using System;

namespace TalroVel.Sync.Files
{
    public class ProtectedFileFilter
    {
        public bool ContainsWildcard = false;
        public string Name = Vars.EmptyStr;
        public string FirstPart = Vars.EmptyStr;
        public string SecondPart = Vars.EmptyStr;

        /// <summary>
        /// The pattern is split at the first '*' only. "a*b*c" gives FirstPart "a" and SecondPart
        /// "b*c", with the second star taken literally. Without a wildcard, the whole lowercase
        /// name goes into FirstPart.
        /// </summary>
        public ProtectedFileFilter(string input)
        {
            Name = input.Trim();
            ContainsWildcard = Name.Contains(Vars.WILDCARD);

            if (ContainsWildcard)
            {
                var tmpParts = Name.ToLowerInvariant().Split(new char[] { '*' }, 2);
                FirstPart = tmpParts[0];
                if (tmpParts.Length > 1) SecondPart = tmpParts[1];
            }
            else
                FirstPart = Name.ToLowerInvariant();
        }

        public bool CheckProtection(string filename)
        {
            filename = filename.ToLowerInvariant();

            if (this.ContainsWildcard)
            {
                // The suffix is checked only on the text after the prefix, so prefix and suffix
                // cannot overlap. The pattern "ab*ba" matches "abba" ("ab" then "ba") but not
                // "aba", because the remainder "a" does not end in "ba".
                if (filename.StartsWith(FirstPart) &&
                    filename.Substring(FirstPart.Length).EndsWith(SecondPart))
                    return true;
            }
            else
            {
                // SecondPart is empty in this case, so this is an exact name match that ignores
                // case.
                if (filename == (FirstPart + SecondPart)) return true;
            }

            return false;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
