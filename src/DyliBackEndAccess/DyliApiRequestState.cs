/*
 * Carries an HTTP request to its async callback, and holds the response there.
 */
using System.Net;

namespace DidYouLikeIt.DyliBackEndAccess
{
    public class DyliApiRequestState
    {

        public HttpWebRequest AsyncRequest { get; set; }

        public HttpWebResponse AsyncResponse { get; set; }

    }
}
