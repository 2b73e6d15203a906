using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// User registration response
    /// </summary>
    public class UserRegistrationResponse
    {
        /// <summary>
        /// User id. Only available if Result is Success
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// User email. Only available if Result is Success
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Authorization token. Only available if Result is Success
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Validation result
        /// </summary>
        public RegistrationResult Result { get; set; }

        /// <summary>
        /// User name. Only available if Result is Success
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// User avatar relative path. Only available if Result is Success
        /// </summary>
        public string PhotoUrl { get; set; }

        /// <summary>
        /// User title. Only available if Result is Success
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// User title Kind. Only available if Result is Success
        /// </summary>
        public TitleKind TitleKind { get; set; }
    }
}
