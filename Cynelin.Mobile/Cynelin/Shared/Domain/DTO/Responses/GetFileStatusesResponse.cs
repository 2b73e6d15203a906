/*
 * Statuses for several files, with one status covering the whole lookup.
 */
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class GetFileStatusesResponse
    {
        public IEnumerable<UserFileStatusDTO> Files { get; set; }

        public GetFilesStatus Status { get; set; }
    }
}
