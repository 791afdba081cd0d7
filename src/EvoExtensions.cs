/*
 * Extension helpers the patterns share: typed reads of the per-call option bag, settling a bet
 * against the dealt result, and a Yes/No confirmation box. PtnBet is a pattern-bet pair.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Evolution.EvoTypes.Common;

namespace Evolution
{
    public record PtnBet<T1, T2>(T1 ptn, T2 bet);

    public static class EvoExtensions
    {
        /// <summary>
        /// opt 가 null 이거나 키가 없거나 값이 null 이면 기본값, 다른 형식의 값은 변환하고 실패하면 기본값
        /// </summary>
        public static T ValueAs<T>(this Dictionary<string, object> opt, string key, T defaultValue = default)
        {
            if (opt == null || !opt.TryGetValue(key, out var value) || value == null)
                return defaultValue;
            if (value is T t)
                return t;
            try
            {
                return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// dealt 의 첫 글자(P, B, T)로 각 면의 Payoff 를 정하고 Result 를 1(승), -1(패), 0(무승부)로 둔다.
        /// Player 1:1, Banker 0.95:1, Tie 8:1, 타이에는 Player/Banker 원금 반환.
        /// 그 외의 dealt 는 Result 를 그대로(null) 둔다.
        /// </summary>
        public static void Verify(this BetsState bets, string dealt)
        {
            char w = string.IsNullOrEmpty(dealt) ? ' ' : dealt[0];
            if (w != 'P' && w != 'B' && w != 'T')
                return;
            if (bets.Player != null)
                bets.Player.Payoff = w == 'P' ? bets.Player.Amount * 2 : w == 'T' ? bets.Player.Amount : 0;
            if (bets.Banker != null)
                bets.Banker.Payoff = w == 'B' ? bets.Banker.Amount * 1.95 : w == 'T' ? bets.Banker.Amount : 0;
            if (bets.Tie != null)
                bets.Tie.Payoff = w == 'T' ? bets.Tie.Amount * 9 : 0;
            bets.Result = bets.Payoff > bets.Amount ? 1 : bets.Payoff < bets.Amount ? -1 : 0;
        }

        public static bool Confirm(string message, string title)
        {
            return MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
