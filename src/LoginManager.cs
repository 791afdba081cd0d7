/*
 * Signs a user in by posting the username and password as a form to the login endpoint and reading
 * the JSON array that comes back. An empty array or a code other than 200 counts as a failure.
 * Otherwise the first record becomes the session user, but only if its Verified flag is "Y". A
 * successful login also loads configs and is cached in _loginResult. Every failure, exceptions
 * included, returns a LoginResult with Success false and a message rather than throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace Evolution
{
    public static class LoginManager
    {
        private static readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Holds the last successful result. Failed attempts leave it unchanged.
        /// </summary>
        public static LoginResult _loginResult = null;

        public static async Task<LoginResult> LoginAsync(string username, string password)
        {
            try
            {
                var formData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string,string>("username", username),
                    new KeyValuePair<string,string>("password", password),
                });

                HttpResponseMessage response = await _client.PostAsync(Utils.Api_Url + "/login_proc", formData);
                // A non-success HTTP status is reported with the same kind of message as an empty
                // reply, differing only in the trailing number.
                if (response.IsSuccessStatusCode)
                {
                    string jsonString = await response.Content.ReadAsStringAsync();
                    var jToken = JArray.Parse(jsonString).FirstOrDefault();
                    if (jToken == null)
                    {
                        return new LoginResult { Success = false, Message = "로그인 아이디 또는 패스워드가 다릅니다.(1)" };
                    }
                    else if (jToken["code"].ToObject<long>() != 200)
                    {
                        // When the code is not 200 the server's own msg text is passed on. It is
                        // null if the reply has no msg field.
                        var msg = jToken["msg"]?.ToString();
                        return new LoginResult { Success = false, Message = msg };
                    }
                    // The same text is parsed a second time, into typed UserRecord objects, and
                    // only the first one is used.
                    var record = JsonConvert.DeserializeObject<List<UserRecord>>(jsonString).FirstOrDefault();
                    if (record.Verified != "Y")
                    {
                        return new LoginResult { Success = false, Message = "사용이 중지된 아이디입니다." };
                    }
                    else
                    {
                        // Order is session user, then configs, then the cached result. An
                        // exception from GetConfigs is caught below as a failure, with
                        // UserSession.User already set.
                        UserSession.User = record;
                        DBHelper.GetConfigs();
                        _loginResult = new LoginResult { Success = true, User = record };
                    }
                    return _loginResult;
                }
                return new LoginResult { Success = false, Message = "로그인 아이디 또는 패스워드가 다릅니다.(2)" };
            }
            catch (Exception ex)
            {
                return new LoginResult { Success = false, Message = "오류 발생: " + ex.Message };
            }
        }

        public static async Task LogoutAsync()
        {
            // Does no work beyond yielding once, so callers still get an asynchronous Task to
            // await.
            await Task.Yield();
        }
    }
}
