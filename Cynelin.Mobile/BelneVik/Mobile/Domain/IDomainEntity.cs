/*
 * Shared contract for stored entities: a key of type T plus creation and update timestamps.
 */
using System;

namespace BelneVik.Mobile.Domain
{
    public interface IDomainEntity<T>
    {
        T Id { get; set; }
        DateTime CreatedOn { get; set; }
        DateTime UpdatedOn { get; set; }
    }
}
