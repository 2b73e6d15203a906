/*
 * Wraps a list of items of any type in a single Items property.
 */
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class GenericListResponse<T>
    {
        public IList<T> Items { get; set; }
    }
}
