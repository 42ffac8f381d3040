/*
 * One answer choice of a poll with its vote count; Id comes from the JSON field "ID".
 */
using System;
using Newtonsoft.Json;

namespace DidYouLikeIt.DyliBackEndAccess.DyliModel
{
    [JsonObject(MemberSerialization.OptOut)]
    public class PollOption
    {
        [JsonProperty(PropertyName = "ID")]
        public int Id { get; set; }

        public String Name { get; set; }

        public int Count { get; set; }
    }
}
