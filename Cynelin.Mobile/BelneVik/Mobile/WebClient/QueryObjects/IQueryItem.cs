/*
 * Contract for one piece of a URL query string.
 */
namespace BelneVik.Mobile.WebClient.QueryObjects
{
    public interface IQueryItem
    {
        string ToQueryString();
    }
}
