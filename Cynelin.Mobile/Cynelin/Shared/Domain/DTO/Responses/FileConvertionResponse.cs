/*
 * Page, word and character counts reported after a file is converted.
 */
namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class FileConvertionResponse
    {
        public int PagesCount { get; set; }

        public int WordsCount { get; set; }

        public int CharsCount { get; set; }
    }
}
