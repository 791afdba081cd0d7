/*
 * Covers AppConfig loading, saving and swapping in an edited copy, and LoginManager.LoginAsync
 * against a local HTTP stub. The login tests check the form posted to the server and the result
 * for success and for each refusal. Tests that touch the static config restore it in finally with
 * a fresh ConfigValue, so later tests start clean.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Evolution;
using Xunit;

namespace Evolution.Tests
{
    public class SettingsAndLoginTests
    {
        static readonly string ConfigFile = Path.Combine(Utils.AppDir, "appconfig.json");

        [Fact]
        public void ConfigLoadsSavesAndSwapsInAnEditedCopy()
        {
            try
            {
                // The file sets only BettAfterSec, in seconds. AppConfig.BettAfterSec reads it as
                // 5000, and AlarmInterval, absent from the file, reads 5.
                File.WriteAllText(ConfigFile, "{\"BettAfterSec\":5}");
                AppConfig.LoadConfig();
                Assert.Equal(5, AppConfig.Config.BettAfterSec);
                Assert.Equal(5000, AppConfig.BettAfterSec);
                Assert.Equal(5, AppConfig.Config.AlarmInterval);

                // A malformed file leaves the config loaded before it in place.
                File.WriteAllText(ConfigFile, "{not json");
                AppConfig.LoadConfig();
                Assert.Equal(5, AppConfig.Config.BettAfterSec);

                // Edits to the clone do not reach the live config until Import.
                var edited = AppConfig.Clone();
                edited.BettAfterSec = 7;
                Assert.Equal(5, AppConfig.Config.BettAfterSec);
                AppConfig.Import(edited);
                AppConfig.SaveConfig();
                // The space after the colon means the saved file is written indented.
                Assert.Contains("\"BettAfterSec\": 7", File.ReadAllText(ConfigFile));
            }
            finally
            {
                File.Delete(ConfigFile);
                AppConfig.Import(new ConfigValue());
            }
        }

        /// <summary>
        /// Starts a stub server that records the request path and body and answers with the given
        /// status and body. It then points Utils.Api_Url, a static, at the stub before logging in.
        /// </summary>
        static async Task<LoginResult> LoginAgainst(int status, string body)
        {
            string form = null;
            using var server = new LocalHttp(request =>
            {
                form = request.Url.AbsolutePath + "?" + new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                return (status, body);
            });
            Utils.Api_Url = server.Url;
            var result = await LoginManager.LoginAsync("user1", "pass1");
            // The credentials go to /login_proc as a form body, not in the query string.
            Assert.Equal("/login_proc?username=user1&password=pass1", form);
            return result;
        }

        [Fact]
        public async Task LoginSetsTheUserAndLoadsSettings()
        {
            try
            {
                // A config file present at login is loaded as part of a successful login.
                File.WriteAllText(ConfigFile, "{\"BettAfterSec\":9}");
                var result = await LoginAgainst(200, "[{\"code\":200,\"msg\":\"\",\"username\":\"user1\",\"Verified\":\"Y\"}]");

                Assert.True(result.Success);
                Assert.Same(result.User, UserSession.User);
                Assert.Equal("Y", UserSession.User.Verified);
                Assert.Equal(9, AppConfig.Config.BettAfterSec);
            }
            finally
            {
                File.Delete(ConfigFile);
                AppConfig.Import(new ConfigValue());
            }
        }

        /// <summary>
        /// Refusals: empty reply array, a non-200 code whose msg becomes the message, Verified N,
        /// and an HTTP 500. The suffixes (1) and (2) tell the empty reply apart from the HTTP
        /// failure.
        /// </summary>
        [Theory]
        [InlineData(200, "[]", "로그인 아이디 또는 패스워드가 다릅니다.(1)")]
        [InlineData(200, "[{\"code\":403,\"msg\":\"차단된 아이디\"}]", "차단된 아이디")]
        [InlineData(200, "[{\"code\":200,\"Verified\":\"N\"}]", "사용이 중지된 아이디입니다.")]
        [InlineData(500, "", "로그인 아이디 또는 패스워드가 다릅니다.(2)")]
        public async Task LoginRefusalsGiveTheirOwnMessage(int status, string body, string message)
        {
            var result = await LoginAgainst(status, body);

            Assert.False(result.Success);
            Assert.Equal(message, result.Message);
        }
    }
}
