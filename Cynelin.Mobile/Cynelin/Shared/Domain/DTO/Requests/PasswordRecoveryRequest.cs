/*
 * Holds the email address for which password recovery is requested.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class PasswordRecoveryRequest
    {
        public string Email { get; set; }
    }
}
