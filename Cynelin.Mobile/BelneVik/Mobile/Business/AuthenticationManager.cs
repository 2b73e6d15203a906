/*
 * Declares an empty class whose parameterless constructor does nothing.
 */
namespace BelneVik.Mobile.Business
{
    public class AuthenticationManager
    {
        public AuthenticationManager()
        {
        }

    }
}
