/*
 * Shared helpers for the patterns, the sign-in and the table client's messages: the application
 * folder, the sign-in server's address, ids and times for messages, names for log lines, the
 * session's profit and the spoken alarm.
 */
using System;
using System.Speech.Synthesis;

namespace Evolution
{
    public static class Utils
    {
        static SpeechSynthesizer _synth;

        /// <summary>
        /// 설정 파일과 data/patterns.json 이 있는 프로그램 폴더
        /// </summary>
        public static string AppDir => AppContext.BaseDirectory;

        /// <summary>
        /// 로그인 서버 주소 (/login_proc 으로 전송)
        /// </summary>
        public static string Api_Url { get; set; } = "http://127.0.0.1:5080";

        /// <summary>
        /// 전체 테이블 합산 손익. 0보다 크면 수익 상태
        /// </summary>
        public static double GameProfit { get; set; }

        /// <summary>
        /// 현재 시각 (Unix ms)
        /// </summary>
        public static long Timestamp => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static string RandomHex(int n)
        {
            var chars = new char[n];
            for (int i = 0; i < n; i++)
                chars[i] = "0123456789abcdef"[Random.Shared.Next(16)];
            return new string(chars);
        }

        public static long RandomLong() => Random.Shared.NextInt64();

        /// <summary>
        /// 로그에 쓰는 테이블 이름. 따로 가진 이름이 없으므로 테이블 아이디 그대로
        /// </summary>
        public static string Tn(string tid) => tid;

        public static string VtPBT(this string bet)
        {
            switch (bet)
            {
                case "P": return "Player";
                case "B": return "Banker";
                case "T": return "Tie";
                default: return bet;
            }
        }

        /// <summary>
        /// 음성 알림. 음성을 지원하지 않는 환경에서는 콘솔에 출력한다.
        /// </summary>
        public static void Speak(string text)
        {
            try
            {
                (_synth ??= new SpeechSynthesizer()).SpeakAsync(text);
            }
            catch (PlatformNotSupportedException)
            {
                Console.WriteLine($"[ 알림 ] {text}");
            }
        }
    }
}
