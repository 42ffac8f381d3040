/*
 * Builds the backend URIs from one base address. The list URI is the base itself. A single poll
 * appends its id as a path segment. A vote appends the poll id and the option id. The class cannot
 * be created; it only has static methods.
 */
using System;
using System.Globalization;

namespace DidYouLikeIt.DyliBackEndAccess.UriBuilders
{
    public sealed class DyliBackEndUriBuilder
    {
        private const string HttpsScheme = "https";
        public const string DyliBackEndUriBase = "http://api.pollbackend.example:8080/api/";

        private DyliBackEndUriBuilder()
        {
        }

        public static Uri PollsUri()
        {
            var uriBuilder = new UriBuilder(new Uri(DyliBackEndUriBase));
            return uriBuilder.Uri;
        }

        public static Uri PollResponseUri(int pollId, int selectedPollOptionId)
        {
            // Invariant culture keeps the ids as plain digits. Example: poll 12 with option 3
            // gives the base followed by "12/3".
            var uriBuilder =
                new UriBuilder(new Uri(DyliBackEndUriBase + pollId.ToString(CultureInfo.InvariantCulture) + "/" + selectedPollOptionId.ToString(CultureInfo.InvariantCulture)));
            return uriBuilder.Uri;
        }

        public static Uri PollUri(string pollId)
        {
            // The string is appended as given, with no formatting.
            var uriBuilder =
                new UriBuilder(new Uri(DyliBackEndUriBase + pollId));
            return uriBuilder.Uri;
        }
    }
}
