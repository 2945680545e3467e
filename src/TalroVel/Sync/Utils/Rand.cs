/*
 * Makes random integers and strings of letters from one Random instance held by each Rand object.
 */
using System;

namespace TalroVel.Sync.Utils
{
    public class Rand
    {
        private readonly Random rand = new Random();

        /// <summary>
        /// max is exclusive, so Number(1, 6) returns 1 to 5.
        /// </summary>
        public int Number(int min, int max)
        {
            return rand.Next(min, max);
        }
        public string String(int size, bool lowerCase)
        {
            System.Text.StringBuilder strBuild = new System.Text.StringBuilder();
            char ch;
            for (int i = 0; i < size; i++)
            {
                // 26 * NextDouble() falls in [0, 26), so floor + 65 gives 65..90, the letters 'A'
                // to 'Z'.
                ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * rand.NextDouble() + 65)));
                strBuild.Append(ch);
            }
            if (lowerCase)
                return strBuild.ToString().ToLowerInvariant();
            return strBuild.ToString();
        }
    }
}
