/*
 * xUnit tests for JsonBuilder's outgoing message JSON, for Newtonsoft deserialization of incoming
 * table messages into EvoBase and BettingModel, and for N8nHelper.ProcSync. Builder output is
 * re-parsed with JObject and checked by path, while incoming messages are deserialized from inline
 * JSON literals. The tests share no state and need no call order.
 */
using System.Linq;
using System.Threading.Tasks;
using Evolution;
using Evolution.BelroVik.Common;
using Evolution.EvoTypes.Common;
using Evolution.EvoTypes.SendTypeMulti;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evolution.Tests
{
    public class MessageTests
    {
        [Fact]
        public void BetsBecomePlayerBetRequestsAndNegativeTotalsUndo()
        {
            // The assertions expect the first amount under Player and the third under Tie; Banker
            // is not checked here.
            var bet = JObject.Parse(JsonBuilder.BuildBaccaratPlayerBet("tb1", "g1", BetsState.Create(1000, 0, 200)));
            Assert.Equal("baccarat.playerBetRequest", (string)bet["type"]);
            // The message id is expected to be exactly ten characters long.
            Assert.Equal(10, ((string)bet["id"]).Length);
            Assert.Equal("tb1", (string)bet["args"]["tableId"]);
            Assert.Equal("Chips", (string)bet["args"]["action"]["name"]);
            Assert.Equal(1000, (long)bet["args"]["action"]["chips"]["Player"]);
            Assert.Equal(200, (long)bet["args"]["action"]["chips"]["Tie"]);
            Assert.StartsWith("baccarat.playerBetRequest-", (string)bet["args"]["replyId"]);
            // replyId must end with the same value as args.timestamp, so both have to come from
            // one clock reading.
            Assert.EndsWith("-" + (long)bet["args"]["timestamp"], (string)bet["args"]["replyId"]);

            // A negative total switches the action to Undo, and the chips object must then be
            // absent.
            var undo = JObject.Parse(JsonBuilder.BuildBaccaratPlayerBet("tb1", "g1", BetsState.CreateBanker(-1000)));
            Assert.Equal("Undo", (string)undo["args"]["action"]["name"]);
            Assert.Null(undo["args"]["action"]["chips"]);
        }

        [Fact]
        public void PingSubscribeAndSettingsReadCarryTypeAndArgs()
        {
            var ping = JObject.Parse(JsonBuilder.Ping(123));
            Assert.Equal("metrics.ping", (string)ping["type"]);
            Assert.Equal(123, (long)ping["args"]["t"]);
            // Passing null makes the builder use the current time, and the lower bound only holds
            // for a millisecond-scale Unix timestamp.
            Assert.True((long)JObject.Parse(JsonBuilder.Ping(null))["args"]["t"] > 1_600_000_000_000);

            var subscribe = JObject.Parse(JsonBuilder.SubscribeTable("tb1"));
            Assert.Equal("widget.subscribeTable", (string)subscribe["type"]);
            Assert.Equal("tb1", (string)subscribe["args"]["tableId"]);

            var read = JObject.Parse(JsonBuilder.BuildGenericCommon());
            Assert.Equal("settings.read", (string)read["type"]);
            Assert.Equal("generic.common", (string)read["args"]["key"]);
            // The plural form sends a keys array with six entries.
            Assert.Equal(6, JObject.Parse(JsonBuilder.BuildGenericCommons())["args"]["keys"].Count());
        }

        [Fact]
        public void TableMessagesParse()
        {
            // Booleans arrive as strings, including padded upper-case " TRUE " and "no". A history
            // entry with no winner must still parse.
            var message = JsonConvert.DeserializeObject<EvoBase>(@"{""id"":""m1"",""type"":""baccarat.gameState"",""time"":5,""args"":{
                ""active"":""true"",""isBurning"":"" TRUE "",""cuttingCard"":""no"",
                ""history_v2"":[{""winner"":""Banker""},{""winner"":""Player""},{}],
                ""state"":{""acceptedBets"":{""Player"":{""amount"":1000,""payoff"":2000},""Tie"":{""amount"":100,""payoff"":0}}},
                ""availableTables"":[{""tableId"":""tb1"",""config"":{""table_id"":""tb1"",""wait_for_video"":""false"",""userType"":3}}]}}");

            Assert.Equal("baccarat.gameState", message.Type);
            Assert.True(message.Args.Active);
            Assert.True(message.Args.IsBurning);
            Assert.False(message.Args.CuttingCard);
            // Banker maps to "B", Player to "P", and a missing winner to an empty string.
            Assert.Equal(new[] { "B", "P", "" }, message.Args.History_v2.Select(h => h.WinChar));
            var accepted = message.Args.State.AcceptedBets;
            // AcceptedBets aggregates every bet spot: amount 1000+100=1100, payoff 2000+0=2000,
            // profit 2000-1100=900.
            Assert.Equal(1100, accepted.Amount);
            Assert.Equal(2000, accepted.Payoff);
            Assert.Equal(900, accepted.Profit);
            Config config = message.Args.AvailableTables[0].Config;
            Assert.Equal("tb1", config.TableId);
            Assert.False(config.WaitForVideo);
            Assert.Equal(3, config.UserType);

            // A numeric JSON id has to deserialize into a string Id, giving "237".
            var record = JsonConvert.DeserializeObject<BettingModel>(@"{""id"":237,""tableid"":""t1"",""amt"":10000,""result"":1,""payoff"":90000}");
            Assert.Equal("237", record.Id);
            Assert.Equal(10000, record.Amt);
            // Result values 1, -1 and 0 each map to their own fixed description.
            Assert.Equal("적중", record.ResultDesc);
            Assert.Equal("미적", new BettingModel { Result = -1 }.ResultDesc);
            Assert.Equal("무", new BettingModel { Result = 0 }.ResultDesc);
        }

        [Fact]
        public void ProcSyncReturnsTheAsyncResult()
        {
            // ProcSync must block until the awaited delay finishes and then return the delegate's
            // value.
            Assert.Equal(5, N8nHelper.ProcSync(async () => { await Task.Delay(10); return 5; }));
        }
    }
}
