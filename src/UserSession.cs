/*
 * What LoginManager works with: the result of a sign-in, the user record the sign-in server
 * returns, the signed-in user, and the settings load that follows a sign-in.
 */
namespace Evolution
{
    public class LoginResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public UserRecord User { get; set; }
    }

    public class UserRecord
    {
        /// <summary>
        /// "Y" 인 아이디만 사용할 수 있다.
        /// </summary>
        public string Verified { get; set; }
    }

    public static class UserSession
    {
        public static UserRecord User { get; set; }
    }

    public static class DBHelper
    {
        /// <summary>
        /// 로그인 후 설정을 읽는다.
        /// </summary>
        public static void GetConfigs()
        {
            AppConfig.LoadConfig();
        }
    }
}
