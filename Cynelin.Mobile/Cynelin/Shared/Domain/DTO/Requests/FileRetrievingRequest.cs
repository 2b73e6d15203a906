/*
 * Base request naming a source file path; FileConvertionRequest adds a destination and pages.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class FileRetrievingRequest
    {
        public string SourceFilePath { get; set; }
    }
}
