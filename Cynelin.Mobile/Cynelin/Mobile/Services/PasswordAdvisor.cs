/*
 * Rates a password as Blank, Weak, Medium or Strong. An empty password is Blank and one shorter
 * than six characters is Weak. Otherwise it starts at 1 and gains a point for each check it
 * passes: letters with digits, upper with lower case, and a special symbol. IsValid applies only
 * the length rule.
 */
using System.Text.RegularExpressions;

namespace Cynelin.Mobile.Services
{
    public class PasswordAdvisor
    {
        private const int MinimalPasswordLength = 6;

        public static PasswordScore CheckStrength(string password)
        {
            var score = 1;
            // Worked example: "abc123" passes only the letters-and-digits check, so 1 + 1 = 2
            // (Medium); "Abc12#" passes all three, reaching 4 before the cap.
            if (password.Length < 1)
            {
                return PasswordScore.Blank;
            }

            if (!HasRequiredAmountOfSymbols(password))
            {
                return PasswordScore.Weak;
            }

            if (HasLettersAndNumbers(password))
            {
                score++;
            }

            if (HasUpperAndLower(password))
            {
                score++;
            }

            if (HasSpecSymbols(password))
            {
                score++;
            }

            // Three passed checks give 4, which has no enum value, so it is clamped to Strong.
            if (score > (int)PasswordScore.Strong)
            {
                score = (int)PasswordScore.Strong;
            }

            return (PasswordScore) score;
        }

        private static bool HasRequiredAmountOfSymbols(string password)
        {
            return password.Length >= MinimalPasswordLength;
        }

        private static bool HasSpecSymbols(string password)
        {
            // Matches at the position of any listed special character, because that character
            // satisfies both the lookahead and the class, so this is true whenever one is present.
            return Regex.Match(password, "(?=.*[@$!%*?&#_*()])[A-Za-z#@$!%*?&_*()]",
                    RegexOptions.ECMAScript).Success;
        }

        private static bool HasUpperAndLower(string password)
        {
            // The ranges cover Latin and Cyrillic letters.
            return Regex.Match(password, "(?=.*[a-zа-я])(?=.*[A-ZА-Я])", RegexOptions.ECMAScript).Success;
        }

        private static bool HasLettersAndNumbers(string password)
        {
            return Regex.Match(password, "(?=.*[a-zA-Zа-яА-Я])(?=.*[0-9]).+", RegexOptions.ECMAScript).Success;
        }

        public static bool IsValid(string password)
        {
            return HasRequiredAmountOfSymbols(password);
        }
    }

    public enum PasswordScore
    {
        Blank = 0,
        Weak = 1,
        Medium = 2,
        Strong = 3
    }
}
