/*
 * Maps one bet record, shaped like the JSON sample below, onto properties through Newtonsoft.Json
 * key names, so the C# names can differ from the short lowercase keys. ResultDesc is worked out
 * from Result and is never serialized.
 */
using Newtonsoft.Json;

namespace Evolution
{
    /*
{
    "id": 237,
    "rno": 131,
    "username": "sampleuser01",
    "g_real": "1",
    "tableid": "emg0200000001",
    "tablename": "고속바카라 1",
    "gno": "BHVXU6SKIS64Q6ME5W",
    "g_gubun": "baccarat",
    "bets": "Dragon Tiger|1",
    "amt": 10000,
    "result": 1,
    "r_bets": "비김",
    "r_rate": "",
    "payoff": 90000,
    "levstep": 15,
    "levlayer": 15,
    "created": "2024-10-28T23:28:14.913+00:00"
}
    */
    // result : -1:미적중 0:무효 1:적중
    // levlayer : 그레이 1, 레드 2, 블루 3, 브라운 4, 블랙 5, 화이트, 퍼플, 핑크, 옐로우, 오렌지, 골드, 엠버, 에메랄드, 다이아몬드
    // g_gubun : baccarat, bloackjack, dragontiger, roulette
    public class BettingModel
    {
        /// <summary>
        /// The JSON sample has numeric ids such as 237; Newtonsoft reads a plain number into a
        /// string property as its text, giving "237".
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("rno")]
        public string Rno { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("g_real")]
        public string G_Real { get; set; }

        [JsonProperty("tableid")]
        public string TableId { get; set; }

        [JsonProperty("tablename")]
        public string TableName { get; set; }

        [JsonProperty("gno")]
        public string Gno { get; set; }

        [JsonProperty("g_gubun")]
        public string GGubun { get; set; }

        [JsonProperty("bets")]
        public string Bets { get; set; }

        /// <summary>
        /// Unlike payoff, result and the level fields, amt is not nullable, so every record needs a
        /// numeric value here.
        /// </summary>
        [JsonProperty("amt")]
        public double Amt { get; set; }

        [JsonProperty("result")]
        public int? Result { get; set; }

        /// <summary>
        /// Display text only, so JsonIgnore keeps it out of written JSON. A null Result, 0, or any
        /// code other than -1 and 1 falls through to the default label, so unknown codes show as
        /// the void label.
        /// </summary>
        [JsonIgnore]
        public string ResultDesc
        {
            get
            {
                switch(Result)
                {
                    case -1:
                        return "미적";
                    case 1:
                        return "적중";
                    default:
                        return "무";
                }
            }
        }

        [JsonProperty("r_bets")]
        public string RBets { get; set; }

        [JsonProperty("payoff")]
        public double? Payoff { get; set; }

        [JsonProperty("levstep")]
        public int? LevStep { get; set; }

        [JsonProperty("levlayer")]
        public int? LevLayer { get; set; }

        /// <summary>
        /// Kept as a string, so callers parse the timestamp themselves.
        /// </summary>
        [JsonProperty("created")]
        public string Created { get; set; }
    }
}
