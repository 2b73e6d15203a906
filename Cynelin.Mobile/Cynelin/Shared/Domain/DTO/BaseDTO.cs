using System;

namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// Base DTO class
    /// </summary>
    public class BaseDTO
    {
        /// <summary>
        /// Id of the entity (Document id, User id, etc.)
        /// </summary>
        public Guid Id { get; set; }
    }
}
