/*
 * Checks only the shape of an email string: it rejects blank input and input without both '@' and
 * '.', then looks for a dot after the last '@'.
 */
using PrinoTia.Model.Providers.Interfaces;

namespace PrinoTia.Model.Providers
{
    public class EmailValidationProvider : IEmailValidationProvider
    {
        public bool IsEmailValid(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            if (!email.Contains("@") || !email.Contains("."))
                return false;

            var dot = false;
            for (var i = email.Length - 1; i >= 0; i--)
            {
                if (!dot)
                {
                    dot = email[i].Equals('.');
                }

                if (email[i] == '@')
                {
                    return dot;
                }

            }
            return true;
        }
    }
}
