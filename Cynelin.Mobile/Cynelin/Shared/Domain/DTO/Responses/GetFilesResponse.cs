/*
 * Lite file entries for a listing, with one overall request status.
 */
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class GetFilesResponse
    {
        public IEnumerable<UserFileDTOLite> Files { get; set; }

        public GetFilesStatus Status { get; set; }
    }
}
