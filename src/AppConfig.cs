/*
 * Holds the tool's settings in one shared ConfigValue object and reads and writes it as JSON next
 * to the application. LoadConfig swaps in a freshly deserialized object, Import swaps in one
 * supplied by the caller, and SaveConfig writes out whichever object is current. ConfigValue
 * carries PropertyTools attributes that lay it out in a property grid. JsonIgnore members are
 * never stored, so they always come from the constructor.
 */
using Newtonsoft.Json;
using PropertyTools.DataAnnotations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Evolution
{
    public static class AppConfig
    {
        const string FileName = "appconfig.json";
        /// <summary>
        /// Starts with built-in defaults. LoadConfig and Import replace the object rather than
        /// update it, so a reference taken from Config earlier keeps pointing at the old settings.
        /// </summary>
        static ConfigValue _config = new ConfigValue();
        public static ConfigValue Config => _config;

        /// <summary>
        /// (ms)단위 리턴
        /// </summary>
        public static int BettAfterSec => _config.BettAfterSec * 1000;

        /// <summary>
        /// A missing file, a blank file, or any read or parse error leaves the current settings in
        /// place. Errors are only written to the console.
        /// </summary>
        public static void LoadConfig()
        {
            var filePath = Path.Combine(Utils.AppDir, FileName);

            if (!File.Exists(filePath))
                return;

            try
            {
                var content = File.ReadAllText(filePath, Encoding.UTF8);
                if (string.IsNullOrWhiteSpace(content))
                    return;

                // Newtonsoft.Json builds the result through the parameterless constructor. Keys
                // missing from the file keep their initializer values, and JsonIgnore members get
                // fresh constructor values.
                _config = JsonConvert.DeserializeObject<ConfigValue>(content);

            }
            catch(Exception ex)
            {
                Console.WriteLine($"[ ERROR load-config] {ex}");
            }
        }

        /// <summary>
        /// Overwrites the file with indented JSON of the current object. A failure is only written
        /// to the console, and the settings in memory are unchanged.
        /// </summary>
        public static void SaveConfig()
        {
            try
            {
                var path = Path.Combine(Utils.AppDir, FileName);
                var content = JsonConvert.SerializeObject(_config, Formatting.Indented);
                File.WriteAllText(path, content);
            }
            catch(Exception ex) 
            {
                Console.WriteLine($"[ ERROR save-config] {ex}");
            }
        }

        /// <summary>
        /// The copy is shallow. Value and string members are independent, but the ChipDict
        /// dictionary is shared with the live settings.
        /// </summary>
        public static ConfigValue Clone()
        {
            return _config.Clone() as ConfigValue;
        }
 
        /// <summary>
        /// Stores the given reference as it is, without copying it or writing it to disk.
        /// SaveConfig must be called to persist it.
        /// </summary>
        public static void Import(ConfigValue config)
        {
            _config = config;
        }

    }
    /// <summary>
    /// Each Category splits at the bar into two grouping levels for the grid. A member with
    /// VisibleBy is shown only while the named bool property is true.
    /// </summary>
    public class ConfigValue: ICloneable
    {
        /// <summary>
        /// Hidden from the grid, but as a public field it is still written to and read from the
        /// JSON file.
        /// </summary>
        [PropertyTools.DataAnnotations.Browsable(false)]
        public long SentAlarm;

        [Category("일반기능|베팅"), DisplayName("베팅신호 후 초"), Description("베팅신호 후 몇 초후에 베팅")]
        public int BettAfterSec { get; set; } = 3;

        [Category("일반기능|자동초기화"), DisplayName("목표실현시 재시작"),
            Description("목표손익 실현 후 초기화"), HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public bool ProfitAfterStart { get; set; }

        [Category("일반기능|가상→리얼"), DisplayName("활성화"), 
            Description("가상모드에서 설정 손실금액 도달시 리얼모드로 자동 전환")]
        public bool UseVtToReal { get; set; }

        /// <summary>
        /// Nullable, so the grid can leave it empty. The default is null.
        /// </summary>
        [Category("일반기능|가상→리얼"), DisplayName("전환 손실금액"),  VisibleBy("UseVtToReal"),
            Description("가상모드에서 이 금액 이상 손실 발생시 리얼로 전환"), FormatString("#,##0"),
            HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public double? VtToRealLossAmt { get; set; }

        [Category("일반기능|자동중지"), DisplayName("활성화"), 
            Description("자동중지 사용")]
        public bool UseSL { get; set; }

        /// <summary>
        /// Nullable with no default, so it stays null until a value is entered.
        /// </summary>
        [Category("일반기능|자동중지"), DisplayName("중지 잔고"), 
            Description("설정한 잔고이하이면 중지"), FormatString("#,##0"),
            HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public double? AmtSL { get; set; }

        [Category("일반기능|알림"), DisplayName("알림 받기"), Description("텔레그램으로 알림 받기")]
        public bool UseTelegram { get; set; }

        [Category("일반기능|알림"), DisplayName("알림 잔고"), 
            Description("설정한 잔고이하이면 알림"), VisibleBy("UseTelegram"), FormatString("#,##0"),
             HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public double? WarningBalance { get; set; }

        [Category("일반기능|알림"), DisplayName("알림 주기(분)"), 
            Description("알림을 전송하는 간격(분)"), VisibleBy("UseTelegram"),
             HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public int AlarmInterval { get; set; } = 5;

        [Category("일반기능|알림"), DisplayName("텔레그램 ApiKey"), 
            Description("텔레그램 Api Key"), VisibleBy("UseTelegram")]
        public string TeleApiKey { get; set; }

        [Category("일반기능|알림"), DisplayName("텔레그램 채팅ID"), 
            Description("텔레그램 Chat ID"), VisibleBy("UseTelegram")]
        public int TeleChatId { get; set; }

        [Category("일반기능|화면"), DisplayName("화면 갱신 줄이기"), Description("화면 갱신 줄이기")]
        public bool ReduceUiUpdate { get; set; }

        [Category("일반기능|개별설정"), DisplayName("슈교체시 단계리셋"), 
            Description("해당기능 지원하는 패턴만")]
        public bool ResetWhenBurn { get; set; }

        [Category("일반기능|개별설정"), DisplayName("슈교체시 결과지우기"), 
            Description("해당기능 지원하는 패턴만")]
        public bool ClearWhenBurn { get; set; }

        [Category("일반기능|총누적베팅"), DisplayName("포인트 (%)"), Description("베팅 반환 포인트 (%)"), 
            PropertyTools.DataAnnotations.HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right),
            FormatString("0.#####")]
        public double PayBack { get; set; } = 1;

        [Category("일반기능|접속유지"), DisplayName("접속유지 사용"), 
            Description("선택시 접속유지를 위해 지정한 금액으로 실제 베팅")]
        public bool UseIdleBett { get; set; } = true;

        [Category("일반기능|접속유지"), DisplayName("베팅방"),
            VisibleBy("UseIdleBett"), Description("올웨이즈 8 바카라")]
        public string AliveRoomId { get; set; } = "Always8baccarat0";

        /// <summary>
        /// Counted in seconds. The default 900 equals 15 minutes.
        /// </summary>
        [Category("일반기능|접속유지"), DisplayName("유지베팅 간격(초)"),
            VisibleBy("UseIdleBett"), Description("입력한 초 간격으로 베팅없을시 유지베팅"), HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public long IdleTime { get; set; } = 900;

        [Category("일반기능|접속유지"), DisplayName("베팅유지금액"),
            VisibleBy("UseIdleBett"), Description("접속유지를 위한 베팅 금액"), FormatString("#,##0"),
            HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public double? IdleBettAmt { get; set; } = 2000;

        /// <summary>
        /// The grid lists the ChipDict entries, shows each entry's Value, and stores its Key. The
        /// default "B" appears as Banker.
        /// </summary>
        [Category("일반기능|접속유지"), DisplayName("베팅유지칩"),
            VisibleBy("UseIdleBett"), Description("접속유지를 위한 칩선택"), 
            PropertyTools.DataAnnotations.ItemsSourceProperty(nameof(ChipDict)),
            PropertyTools.DataAnnotations.DisplayMemberPath(nameof(KeyValuePair<string,string>.Value)),
            PropertyTools.DataAnnotations.SelectedValuePath(nameof(KeyValuePair<string, string>.Key))]
        public string IdleBettChip { get; set; } = "B";


        [Category("일반기능|가상잔고"), DisplayName("가상 잔고"),
            Description("가상잔고 초기금액 설정"), HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right),
            FormatString("#,##0")]
        public double? VtBalance { get; set; } = 60000000d;

        [Category("일반기능|저장기능"), DisplayName("슈결과 기록"), Description("슈결과 기록"),
            PropertyTools.DataAnnotations.HorizontalAlignment(PropertyTools.DataAnnotations.HorizontalAlignment.Right)]
        public bool IsShoesSave { get; set; }

        /// <summary>
        /// The private setter and JsonIgnore mean every new instance, including each one LoadConfig
        /// builds, gets a new value: "R" followed by 32 hex digits. The value does not survive a
        /// restart, though Clone carries it over.
        /// </summary>
        [JsonIgnore]
        [Category("일반기능|저장기능"), DisplayName("관리번호"), 
            Description("관리번호를 입력하여 관리번호별로 관리")]
        public string ReportNo { get; private set; } = $"R{Guid.NewGuid():n}";


        [Category("크롬연결|기본정보"), DisplayName("크롬경로"), Description("크롬 경로")]
        public string ChromeDir { get; set; }

        /// <summary>
        /// This path and the ones that follow are not stored. They are rebuilt by the constructor
        /// each time an instance is created.
        /// </summary>
        [JsonIgnore, Category("크롬연결|확장도구"), DisplayName("경로"), Description("확장도구 경로")]
        public string ExtensPath { get; set; } 

        [JsonIgnore, Category("크롬연결|확장도구"), DisplayName("프로필"), Description("프로필 경로")]
        public string ProfileDir { get; set; }

        [JsonIgnore, Category("크롬연결|연결정보"), DisplayName("호스트"), Description("호스트 정보")]
        public string CdpLocal { get; set; }

        /// <summary>
        /// Supplies the choices for IdleBettChip. The object is shared by reference between an
        /// instance and its clones.
        /// </summary>
        [BrowsableAttribute(false), JsonIgnore]
        public Dictionary<string, string> ChipDict { get; set; } = new Dictionary<string, string>()
        {
            ["P"] = "Player",
            ["B"] = "Banker",
            ["T"] = "Tie"
        };

        /// <summary>
        /// Fills the path and host defaults. ChromeDir is the only one of them that is saved, so a
        /// loaded value replaces it. ProfileDir gets a new GUID folder name under the temp
        /// directory for every new instance.
        /// </summary>
        public ConfigValue()
        {
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            ChromeDir = Path.Combine(appData, "Chromium", "Application", "chrome.exe");
            ProfileDir = Path.Combine(Path.GetTempPath(), $"chrome_cdp_{Guid.NewGuid():n}");
            ExtensPath = Path.Combine(Utils.AppDir, "data");
            CdpLocal = "127.0.0.1";
        }
        /// <summary>
        /// Shallow copy: all fields are copied as they are, and ChipDict stays shared with the
        /// original.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
