/*
 * Poll as the backend sends it in JSON; every public property is read, and Id comes from the field
 * "ID".
 */
using Newtonsoft.Json;

namespace DidYouLikeIt.DyliBackEndAccess.DyliModel
{
    [JsonObject(MemberSerialization.OptOut)]
    public class Poll
    {
        [JsonProperty(PropertyName = "ID")]
        public int Id { get; set; }

        public string Name { get; set; }

        public PollOption[] PollOptions { get; set; }

        public bool Smilies { get; set; }
    }
}
