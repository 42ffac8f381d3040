/*
 * Talks to the poll backend for three operations: listing all polls, fetching one poll, and
 * posting a vote. Each public method builds its URI, adds headers, and starts an async request. It
 * passes a DyliApiRequestState so the callback can get the request back and call EndGetResponse,
 * then raises the shared GlobalLoading counter. Callbacks run off the UI thread and parse JSON
 * with Json.NET. They move every UI effect into UIThread.Invoke and lower the counter again.
 * Results reach callers through PollFetched and ResponseSubmitted, or are written straight into
 * App.PollsViewModel.Polls.
 */
using System;
using System.Windows;
using DidYouLikeIt.DyliBackEndAccess.DyliModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using DidYouLikeIt.StaticHelpers;
using DidYouLikeIt.ViewModels;
using System.Net;
using Coding4Fun.Phone.Controls.Data;
using DidYouLikeIt.DyliBackEndAccess.UriBuilders;

namespace DidYouLikeIt.DyliBackEndAccess
{
    public class DyliPollService
    {
        /// <summary>
        /// Used only by RespondToPoll, which also sets the POST method.
        /// </summary>
        private const string ContentTypeApplicationJson = "application/json";
        private const string HttpMethodPost = "POST";
        /// <summary>
        /// Raised once for each non-null poll in the list returned to GetAllPolls.
        /// </summary>
        public event EventHandler<PollFetchedEventArgs> PollFetched;
        public event EventHandler ResponseSubmitted;
        /// <summary>
        /// Raised only from HandleConnectivityError, after the loading counter is lowered and the
        /// message is shown.
        /// </summary>
        public event EventHandler OperationFailed;

        /// <summary>
        /// Returns as soon as the request is started; polls arrive later through PollFetched, one
        /// event per poll.
        /// </summary>
        public void GetAllPolls()
        {
            Uri dyliResourceUri = DyliBackEndUriBuilder.PollsUri();

            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(dyliResourceUri);
                AddDyliHeader(httpWebRequest);

                // The state object is the only link to HandleGetPollsResponse, which reads it back
                // from IAsyncResult.AsyncState.
                var webRequestState = new DyliApiRequestState();
                webRequestState.AsyncRequest = httpWebRequest;
                
                httpWebRequest.BeginGetResponse(result => HandleGetPollsResponse(result), webRequestState);
                // The counter is raised only after BeginGetResponse returns. If starting the
                // request throws, no callback runs, and nothing has to lower the counter.
                GlobalLoading.Instance.IsLoading = true;
            }
            catch (WebException)
            {
                // The exception is swallowed here after the message, so the caller gets no event
                // and no exception.
                MessageBox.Show(DyliAppResources.DyliBackEndConnectionError);
            }
            catch (Exception)
            {
                MessageBox.Show(DyliAppResources.GeneralWebRequestError);
                // Any other failure is shown and then rethrown to the caller.
                throw;
            }
        }

        private void AddDyliHeader(HttpWebRequest httpWebRequest)
        {
            // Every request carries this header: "WindowsPhone_" followed by the app's Version
            // attribute.
            httpWebRequest.Headers["didyoulikeit"] =
                "WindowsPhone_" + PhoneHelper.GetAppAttribute("Version");
        }

        /// <summary>
        /// Expects the body to be a top-level JSON array of polls.
        /// </summary>
        private void HandleGetPollsResponse(IAsyncResult result)
        {
            DyliApiRequestState requestState = (DyliApiRequestState)result.AsyncState;
            HttpWebRequest request = requestState.AsyncRequest;

            try
            {
                // EndGetResponse throws WebException both for connection failures and for HTTP
                // error status codes, and the handler below catches it.
                requestState.AsyncResponse = (HttpWebResponse)request.EndGetResponse(result);
                using (
                    Stream responseStream =
                        requestState.AsyncResponse.GetResponseStream())
                {
                    JsonSerializer serializer = new JsonSerializer();
                    using (var jsonReader = new JsonTextReader(new StreamReader(responseStream)))
                    {
                        // If the body is not an array, JArray.Load throws JsonReaderException, and
                        // the general catch at the end handles it.
                        JArray pollArray = JArray.Load(jsonReader);
                        var polls = new System.Collections.Generic.List<Poll>(pollArray.Count);
                        for (int i = 0; i < pollArray.Count; i++)
                        {
                            // Each element is turned back into JSON text and deserialized on its
                            // own. An element that is JSON null becomes a null entry, which the
                            // loop below skips.
                            using (var reader = new JsonTextReader(new StringReader(pollArray[i].ToString())))
                            {
                                polls.Add(serializer.Deserialize<Poll>(reader));
                            }
                        }

                           
                           // Parsing finishes before any event is raised, so an error part way
                           // through the array raises no PollFetched at all.
                           UIThread.Invoke(() =>
                               {
                                
                                   foreach (var poll in polls)
                                   {
                                       if (poll != null)
                                       {
                                           if (PollFetched != null)
                                           {
                                               PollFetched(this, new PollFetchedEventArgs(poll));
                                           }
                                       }
                                   }
                                   
                               // Lowered once for the whole list, after all the events, to match
                               // the single increment in GetAllPolls.
                               GlobalLoading.Instance.IsLoading = false;
                               
                           });
                        
                    }
                }
            }
            catch (WebException)
            {
                // Network and HTTP failures go to HandleConnectivityError, which also raises
                // OperationFailed.
                UIThread.Invoke(() =>
                {
                    HandleConnectivityError();
                });
            }
            catch (Exception)
            {
                // Parse and other failures lower the counter and show a message. They raise no
                // OperationFailed and are not rethrown.
                UIThread.Invoke(() =>
                                    {
                                        GlobalLoading.Instance.IsLoading = false;
                                        MessageBox.Show(
                                        DyliAppResources.DyliBackEndResponseError);
                                    });
            }
        }

        /// <summary>
        /// Sends the vote as a POST in which the URI carries both IDs. No request body is written
        /// here.
        /// </summary>
        public void RespondToPoll(int poll, int selectedPollOption)
        {
            Uri dyliResourceUri = DyliBackEndUriBuilder.PollResponseUri(poll, selectedPollOption);

            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(dyliResourceUri);
                AddDyliHeader(httpWebRequest);
                // When the device id cannot be read, DeviceProperties returns an empty string and
                // the header is sent empty.
                AddDeviceUniqueIdHeader(httpWebRequest);
                httpWebRequest.ContentType = ContentTypeApplicationJson;
                httpWebRequest.Method = HttpMethodPost;

                var webRequestState = new DyliApiRequestState();
                webRequestState.AsyncRequest = httpWebRequest;
                
                // The counter rules match GetAllPolls: it is raised only after the request has
                // started, and the callback lowers it.
                httpWebRequest.BeginGetResponse(result => HandleRespondToPollResponse(result), webRequestState);
                GlobalLoading.Instance.IsLoading = true;
            }
            catch (WebException)
            {
                MessageBox.Show(DyliAppResources.DyliBackEndConnectionError);
            }
            catch (Exception)
            {
                MessageBox.Show(DyliAppResources.GeneralWebRequestError);
                throw;
            }
        }

        private void AddDeviceUniqueIdHeader(HttpWebRequest httpWebRequest)
        {
            httpWebRequest.Headers["Client-Id"] =
                DeviceProperties.DeviceUniqueId();
        }

        /// <summary>
        /// The server answers a vote with the updated Poll. This handler swaps it into the matching
        /// entry of App.PollsViewModel.Polls, found by Id, and then raises ResponseSubmitted.
        /// </summary>
        private void HandleRespondToPollResponse(IAsyncResult result)
        {
            DyliApiRequestState requestState = (DyliApiRequestState)result.AsyncState;
            HttpWebRequest request = requestState.AsyncRequest;

            try
            {
                requestState.AsyncResponse = (HttpWebResponse)request.EndGetResponse(result);
                using (
                    Stream responseStream =
                        requestState.AsyncResponse.GetResponseStream())
                {
                    try
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        using (var reader = new JsonTextReader(new StreamReader(responseStream)))
                        {
                            // A null result, such as a body of JSON null, counts as a vote that
                            // was not submitted.
                            var resp = serializer.Deserialize<Poll>(reader);
                            if (resp != null)
                            {
                                // Linear search by Id. If no entry matches, nothing is updated,
                                // but ResponseSubmitted is still raised below.
                                for (int i = 0; i < App.PollsViewModel.Polls.Count; i++) 
                                {
                                    if (App.PollsViewModel.Polls[i].Id == resp.Id) 
                                    {
                                        // The lambda reads the loop variable i itself, not a copy.
                                        // The break right after keeps i at the matching index.
                                        UIThread.Invoke(() => App.PollsViewModel.Polls[i].Poll = resp);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // The vote is not reported as submitted.
                                UIThread.Invoke(() =>
                                    {
                                        GlobalLoading.Instance.IsLoading = false;
                                        MessageBox.Show(
                                        DyliAppResources.DyliBackEndResponseError);
                                    });
                                // Returns before Close and ResponseSubmitted, so callers see no
                                // success.
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Parse failures are handled in this inner catch, so they show the
                        // response error and return. Otherwise they would reach the outer general
                        // catch, which rethrows.
                        UIThread.Invoke(() =>
                                            {
                                                GlobalLoading.Instance.IsLoading = false;
                                                MessageBox.Show(
                                                DyliAppResources.DyliBackEndResponseError);
                                            });
                        return;
                    }
                }

                // Reached only on the success path; both early returns skip it.
                requestState.AsyncResponse.Close();

                

                // The counter goes down and ResponseSubmitted is raised together on the UI thread.
                UIThread.Invoke(() =>
                                    {
                                        GlobalLoading.Instance.IsLoading = false;
                                        if (ResponseSubmitted != null)
                                        {
                                            ResponseSubmitted(this, new EventArgs());
                                        }
                                    });
            }
            catch (WebException)
            {
                UIThread.Invoke(() =>
                {
                    // Same handling as in the poll list: the counter is lowered, a message is
                    // shown, and OperationFailed is raised.
                    HandleConnectivityError();
                });
            }
            catch (Exception)
            {
                UIThread.Invoke(() =>
                                    {
                                        GlobalLoading.Instance.IsLoading = false;
                                        MessageBox.Show(
                                        DyliAppResources.GeneralWebRequestError);
                                    });
                // Rethrows on the callback thread after the message is queued.
                throw;
            }
        }

        /// <summary>
        /// The id string goes into the URI path unchanged; see DyliBackEndUriBuilder.PollUri.
        /// </summary>
        public void GetPoll(string pollId)
        {
            Uri dyliResourceUri = DyliBackEndUriBuilder.PollUri(pollId);

            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(dyliResourceUri);
                AddDyliHeader(httpWebRequest);

                var webRequestState = new DyliApiRequestState();
                webRequestState.AsyncRequest = httpWebRequest;

                httpWebRequest.BeginGetResponse(result => HandleGetPollResponse(result), webRequestState);
                GlobalLoading.Instance.IsLoading = true;
            }
            catch (WebException)
            {
                MessageBox.Show(DyliAppResources.DyliBackEndConnectionError);
            }
            catch (Exception)
            {
                MessageBox.Show(DyliAppResources.GeneralWebRequestError);
                throw;
            }
        }

        /// <summary>
        /// Finds the fetched poll in App.PollsViewModel.Polls by Id, or appends it, and then opens
        /// the response page at that index.
        /// </summary>
        private void HandleGetPollResponse(IAsyncResult result)
        {
            DyliApiRequestState requestState = (DyliApiRequestState)result.AsyncState;
            HttpWebRequest request = requestState.AsyncRequest;

            try
            {
                requestState.AsyncResponse = (HttpWebResponse)request.EndGetResponse(result);
                using (
                    Stream responseStream =
                        requestState.AsyncResponse.GetResponseStream())
                {
                    JsonSerializer serializer = new JsonSerializer();
                    using (var reader = new JsonTextReader(new StreamReader(responseStream)))
                    {
                        var resp = serializer.Deserialize<Poll>(reader);
                        // Polls is bound to the list page, so it is read and changed on the UI
                        // thread.
                        UIThread.Invoke(() =>
                        {
                            // -1 means there is no poll to show. It stays -1 only when the body
                            // was JSON null.
                            int pollIdx = -1;
                            if (resp != null)
                            {
                                foreach (PollViewModel poll in App.PollsViewModel.Polls)
                                {
                                    if (poll.Id == resp.Id)
                                    {
                                        pollIdx = App.PollsViewModel.Polls.IndexOf(poll);
                                        break;
                                    }
                                }

                                // poll is not there, add the new one
                                if (pollIdx == -1)
                                {
                                    // Example: with 3 polls and no match, the new poll is appended
                                    // and pollIdx becomes 3.
                                    App.PollsViewModel.Polls.Add(new PollViewModel(resp));
                                    pollIdx = App.PollsViewModel.Polls.Count - 1;
                                }
                            }

                            if (pollIdx >= 0)
                            {
                                // The counter is lowered only after the page has been asked to
                                // open.
                                Pages.PollResponsePage.OpenPollResponsePage(pollIdx);
                                GlobalLoading.Instance.IsLoading = false;
                            }
                            else
                            {
                                // A null poll is reported the same way as a network failure, which
                                // raises OperationFailed.
                                HandleConnectivityError();
                            }
                        });
                    }
                }
            }
            catch (JsonReaderException)
            {
                // Unlike the other handlers, malformed JSON here is treated as a connectivity
                // failure, so OperationFailed is raised.
                UIThread.Invoke(() =>
                {
                    HandleConnectivityError();
                });
            }
            catch (WebException)
            {
                UIThread.Invoke(() =>
                {
                    HandleConnectivityError();
                });
            }
            catch (Exception)
            {
                UIThread.Invoke(() =>
                {
                    // Other failures show a message only. They raise no event and are not
                    // rethrown.
                    GlobalLoading.Instance.IsLoading = false;
                    MessageBox.Show(DyliAppResources.GeneralWebRequestError);
                });
            }
        }

        /// <summary>
        /// Shows a message box, so it runs on the UI thread: every caller reaches it through
        /// UIThread.Invoke.
        /// </summary>
        private void HandleConnectivityError()
        {
            GlobalLoading.Instance.IsLoading = false;
            MessageBox.Show(DyliAppResources.DyliBackEndResponseError);
            if (OperationFailed != null)
            {
                OperationFailed(this, new EventArgs());
            }
        }
    }
}
