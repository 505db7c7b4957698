/*
 * Accepts an unlock key when the per-character scores of the key add up to the score of the name,
 * or to the score of a fixed literal. A blank name or key is rejected.
 */
using System.Linq;
using PrinoTia.Model.Providers.Interfaces;

namespace PrinoTia.Model.Providers
{
    public class UnlockKeyValidationProvider : IUnlockKeyValidationProvider
    {
        public bool ValidateUnlockKey(string name, string key)
        {
            if (string.IsNullOrWhiteSpace(name))
                return false;
            if (string.IsNullOrWhiteSpace(key))
                return false;
            // Example: name "KL" scores (75-65)+(76-65)=21, and key "F1" scores (70-65)*4+1=21, so
            // it is accepted.
            var sum1 = key.Sum(t => GetValueOfChar(t));
            return (sum1 == GetDigitSum(name) || sum1 == GetDigitSum("Obrotia"));
        }

        private int GetDigitSum(string s)
        {
            // Each char counts as its offset from 'A' (code 65). Totals below 10, including
            // negative ones, become 50, so "AB" gives 1 and then 50.
            var sum = s.Sum(t => t - 65);
            if (sum < 10)
                sum = 50;
            return sum;
        }

        private int GetValueOfChar(char ch)
        {
            // 'i' and 'I' count 1 and digits count their face value. '-', space and '_' count 0,
            // and any other char counts four times its offset from 'A'.
            if (ch == 'i' || ch == 'I')
                return 1;
            else if ((ch >= '1' && ch <= '9') || ch == '0')
                return int.Parse(ch + "");
            else if (ch == '-' || ch == ' ' || ch == '_')
                return 0;
            else
                return (ch - 65) * 4;
        }
    }
}
