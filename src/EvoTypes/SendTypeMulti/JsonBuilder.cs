/*
 * Serializes outgoing table-client messages to JSON strings. Every builder goes through Standard1,
 * which adds a fresh id and a type and drops null members. The settings builders differ only in
 * which keys they read. BuildBaccaratPlayerBet turns the three stake values of a BetsState into
 * either a chip placement or an undo request.
 */
using System;
using System.Collections.Generic;
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;

namespace Evolution.EvoTypes.SendTypeMulti
{
    public static class JsonBuilder
    {
        /// <summary>
        /// Applied to every message, so null members are omitted rather than sent as JSON null.
        /// </summary>
        private static readonly JsonSerializerSettings IgnoreNull = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        private static readonly string orientation = "landscape";

        /// <summary>
        /// A null args becomes an empty object, so "args":{} is always present. The id comes from
        /// Utils.RandomHex(10) and is regenerated on each call.
        /// </summary>
        public static string Standard1(string atype, object args)
        {
            return JsonConvert.SerializeObject(new
            {
                id = Utils.RandomHex(10),
                type = atype,
                args = args ?? new { },
            }, IgnoreNull);
        }

        /// <summary>
        /// When tick is null, Utils.Timestamp is used instead.
        /// </summary>
        public static string Ping(long? tick)
        {
            return Standard1("metrics.ping", new
            {
                t = tick ?? Utils.Timestamp
            });
        }

        public static string SettingsRead(string key)
        {
            return Standard1("settings.read", new
            {
                key = key,
            });
        }

        /// <summary>
        /// Sends all keys in one "keys" array, unlike SettingsRead's single "key".
        /// </summary>
        public static string SettingsReads(params string[] keys)
        {
            return Standard1("settings.read", new
            {
                keys = keys
            });
        }

        public static string SubscribeTable(string tableId)
        {
            return Standard1("widget.subscribeTable", new
            {
                tableId = tableId
            });
        }

        public static string UnsubscribeTable(string tableId)
        {
            return Standard1("widget.unsubscribeTable", new
            {
                tableId = tableId
            });
        }

        public static string Unsubscribe(string tableId)
        {
            return Standard1("connection.unsubscribe", new
            {
                tableId = tableId
            });
        }

        public static string BuildFetchBalance()
        {
            return Standard1("fetchBalance", null);
        }

        public static string BuildGenericCommons()
        {
            return SettingsReads(new string[] {
                "generic.common",
                "multiplay.common",
                "baccarat.common",
                "generic.mobile",
                "generic.phone",
                "generic.tablet"
            });
        }

        public static string BuildGenericCommon()
        {
            return SettingsRead("generic.common");
        }

        public static string BuildGenericMobile()
        {
            return SettingsRead("generic.mobile");
        }

        public static string BuildGenericPhone()
        {
            return SettingsRead("generic.phone");
        }

        public static string BuildGenericTablet()
        {
            return SettingsRead("generic.tablet");
        }

        public static string BuildMultiplayCommon()
        {
            return SettingsRead("multiplay.common");
        }

        public static string BuildBaccaratCommon()
        {
            return SettingsRead("baccarat.common");
        }

        /// <summary>
        /// A null betting leaves all three stakes null. They sum to 0, so it becomes a Chips action
        /// whose null fields are dropped.
        /// </summary>
        public static string BuildBaccaratPlayerBet(string tableId, string gameId, BetsState betting)
        {
            var player = (long?)betting?.PVal;
            var banker = (long?)betting?.BVal;
            var tie = (long?)betting?.TVal;
            // Missing stakes count as 0 here, but they stay null in the chips detail.
            var betValue = player.GetValueOrDefault() + banker.GetValueOrDefault() + tie.GetValueOrDefault();
            // Only a negative total selects Undo. For P=-50 and B=100 the total is 50, so Chips is
            // sent with Player=-50.
            var isUndo = betValue < 0;
            var type = isUndo ? "Undo" : "Chips";
            // For Undo, chips is null and is left out of the JSON.
            var detail = isUndo ? null : new { Player = player, Banker = banker, Tie = tie };
            var ts = Utils.Timestamp;
            var action = "baccarat.playerBetRequest";
            var rnd = Utils.RandomLong();
            var stamp = $"{ts}";
            // The "n" format gives 32 hex digits without hyphens, and the first 20 are kept.
            var sessionId = Guid.NewGuid().ToString("n").Substring(0, 20);
            var btns = new { mwLayout = 9, openMwTables = 2, appVersion = 4, orientation = orientation };

            // The replyId joins the action, a random long and the same timestamp as the timestamp
            // field, for example "baccarat.playerBetRequest-123-456".
            return Standard1(action, new
            {
                tableId = tableId,
                gameId = gameId,
                replyId = action + "-" + rnd + "-" + stamp,
                timestamp = ts,
                action = new
                {
                    name = type,
                    chips = detail
                },
                betTags = btns,
                correlationId = sessionId
            });
        }
    }
}
