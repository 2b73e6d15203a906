namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Echoes the address together with the outcome.
    /// </summary>
    public class PasswordRecoveryResponse
    {
        /// <summary>
        /// The email for which the password recovery was requested
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Recovery result
        /// </summary>
        public RenewTokenResult Result { get; set; }
    }
}
