/*
 * Maps the service's subscription reply: EvoObj holds the send time and a Subscribe naming the
 * channel and its status, both kept as uninterpreted text.
 */

namespace Evolution.EvoTypes.Single
{
    /// <summary>
    /// HTML Watched Table Evo Information
    /// </summary>
    public class EvoObj
    {
        [Newtonsoft.Json.JsonProperty("subscribe")]
        public Subscribe Subscribe { get; set; }

        [Newtonsoft.Json.JsonProperty("time")]
        public long Time { get; set; }
    }

    public class Subscribe
    {
        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonProperty("channel")]
        public string Channel { get; set; }
    }
}
