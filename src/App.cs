/*
 * Starts the program: reads the settings, signs the user in, then opens the main window whose
 * buttons open the pattern list, the table mapping, the game monitor, the settings dialog, and
 * Chrome with its DevTools client. There is no way round the sign-in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Evolution
{
    /// <summary>
    /// Keeps the pattern list, its table mapping and the DevTools client in instance fields, so
    /// every main-window button acts on the same objects.
    /// </summary>
    public class App : Application
    {
        PatternManager patternManager;
        PatternMapper patternMapper;
        /// <summary>
        /// Each press of the Chrome button replaces this reference.
        /// </summary>
        CDPClient cdpClient;

        [STAThread]
        public static void Main()
        {
            // Settings are loaded before the application object exists, so everything opened from
            // Startup sees the loaded values.
            AppConfig.LoadConfig();
            // Explicit shutdown keeps the process alive when the login dialog closes; with the
            // default mode, closing that only window would end the application before the main
            // window opens.
            var app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            // 옵션 창들이 FindResource("MaterialDesignPaper") 로 배경을 읽는다.
            app.Resources["MaterialDesignPaper"] = new SolidColorBrush(Color.FromRgb(250, 250, 250));
            app.Startup += (s, e) =>
            {
                // A failed or cancelled login must call Shutdown itself, because in explicit mode
                // the process would otherwise keep running with no window.
                if (app.ShowLogin())
                    app.ShowMain();
                else
                    app.Shutdown();
            };
            app.Run();
        }

        /// <summary>
        /// 로그인 창. 로그인에 성공해야 true
        /// </summary>
        bool ShowLogin()
        {
            // Set by the OnCreated callback while the panel is built, so it is assigned before the
            // button's handler can read it.
            TextBox user = null;
            var pass = new PasswordBox { Margin = new Thickness(5, 2, 5, 2), VerticalContentAlignment = VerticalAlignment.Center };
            var dlg = new Window
            {
                Title = "로그인",
                Width = 300,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            dlg.Content = EasyWpf.StackPanel(EasyWpf.New(
                EasyWpf.LTextBox("아이디", OnCreated: (bd, lb, tb) => user = tb, name: "username"),
                EasyWpf.DockPanel(EasyWpf.New(EasyWpf.Label("비밀번호"), pass)),
                EasyWpf.Button("로그인", btn => btn.Margin = new Thickness(5), async (btn, e) =>
                {
                    // The button is disabled during the await so repeated clicks cannot start
                    // parallel sign-ins, and it is enabled again once the call returns.
                    btn.IsEnabled = false;
                    var result = await LoginManager.LoginAsync(user.Text, pass.Password);
                    btn.IsEnabled = true;
                    if (result.Success)
                    {
                        Console.WriteLine("[ 로그인 ] 로그인 성공");
                        // Setting DialogResult closes the modal dialog and makes ShowDialog return
                        // true.
                        dlg.DialogResult = true;
                    }
                    else
                    {
                        // On failure the dialog stays open so the user can retry; closing it
                        // instead gives a false result.
                        MessageBox.Show(dlg, result.Message, "로그인");
                    }
                }, name: "btnLogin")
            ), panel => panel.Margin = new Thickness(10));
            // ShowDialog returns a nullable bool, so only an explicit true counts as a successful
            // login.
            return dlg.ShowDialog() == true;
        }

        void ShowMain()
        {
            patternManager = new PatternManager();
            // Both objects share one list reference, so pattern edits appear in the mapping
            // without copying.
            patternMapper = new PatternMapper { BettPatterns = patternManager.BettPatterns };
            // 편집 취소시 목록을 다시 읽어 새 리스트로 바뀌므로 매핑도 같은 리스트를 보게 한다.
            patternManager.OnPatternChanged = _ => patternMapper.BettPatterns = patternManager.BettPatterns;

            var main = new Window
            {
                Title = "Evolution",
                Width = 260,
                SizeToContent = SizeToContent.Height,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            main.Content = EasyWpf.StackPanel(EasyWpf.New(
                MenuButton("패턴 관리", () => patternManager.ShowPatterns()),
                MenuButton("테이블 매핑", () => patternMapper.Show()),
                MenuButton("게임 현황", () => patternMapper.ShowDetail()),
                MenuButton("설정", ShowConfig),
                MenuButton("크롬 시작", StartChrome)
            ), panel => panel.Margin = new Thickness(10));
            // Once the window is registered as MainWindow and the shutdown mode is switched,
            // closing this window ends the application.
            MainWindow = main;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.Show();
        }

        static Button MenuButton(string text, Action onPressed)
        {
            // The button and event arguments are ignored; every menu button gets the same margin
            // and padding.
            return EasyWpf.Button(text, btn =>
            {
                btn.Margin = new Thickness(5);
                btn.Padding = new Thickness(5);
            }, (btn, e) => onPressed());
        }

        /// <summary>
        /// 설정의 복사본을 편집하고 OK 일 때만 적용 후 저장한다.
        /// </summary>
        void ShowConfig()
        {
            // The dialog edits a copy, so cancelling leaves the live settings untouched.
            var config = AppConfig.Clone();
            var dlg = new PropertyTools.Wpf.PropertyDialog
            {
                Title = "설정",
                Owner = MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Width = 500,
                Height = 600,
                Background = FindResource("MaterialDesignPaper") as Brush,
                PropertyControl =
                {
                    ControlFactory = CustomControlFactory.Instance,
                    TabVisibility = PropertyTools.Wpf.TabVisibility.Collapsed,
                    SelectedObject = config
                }
            };
            if (dlg.ShowDialog() == true)
            {
                // The values are applied to the live settings first and then written out, so the
                // saved file matches what is in use.
                AppConfig.Import(config);
                AppConfig.SaveConfig();
            }
        }

        /// <summary>
        /// 크롬을 디버깅 포트로 띄우고 CDP 로 연결해 타겟 이벤트를 콘솔에 출력한다.
        /// </summary>
        async void StartChrome()
        {
            // Errors are caught here because an exception from an async void method would
            // otherwise be raised on the dispatcher.
            try
            {
                var config = AppConfig.Config;
                // Port 9222 is used both to launch Chrome and to look up its debugging address, so
                // the two values must match.
                CdpUtils.StartChrome(config.CdpLocal, 9222, config.ProfileDir);
                var url = await CdpUtils.GetBrowserUrl(config.CdpLocal, 9222);
                // A null address means the debugging endpoint gave no browser URL, and no client
                // is created.
                if (url == null)
                {
                    Console.WriteLine("[ ERROR ] 크롬에 연결할 수 없습니다.");
                    return;
                }
                cdpClient = new CDPClient(url);
                cdpClient.OnEventReceived += (client, message) => Console.WriteLine($"[ CDP ] {message}");
                cdpClient.Connect();
                cdpClient.UseDiscover();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - 크롬 시작 ] {ex.Message}");
            }
        }
    }
}
