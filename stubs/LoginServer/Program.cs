// Stands in for the sign-in service that LoginManager posts to at /login_proc. It listens on
// http://127.0.0.1:5080 (Utils.Api_Url's default) and reads its accounts from the JSON file named
// on its command line: [{"username":"...","password":"...","Verified":"Y"}]. A known name with the
// right password gets [{"code":200,"msg":"","username":...,"Verified":...}], anything else [].
using System.Text.Json;

if (args.Length < 1)
{
    Console.WriteLine("usage: LoginServer <accounts.json>");
    return 1;
}
var accounts = JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(args[0])) ?? new List<Account>();
var plain = new JsonSerializerOptions();

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls("http://127.0.0.1:5080");
var app = builder.Build();

app.MapPost("/login_proc", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var account = accounts.FirstOrDefault(a => a.username == form["username"] && a.password == form["password"]);
    if (account == null)
        return Results.Json(Array.Empty<object>(), plain);
    return Results.Json(new[] { new { code = 200, msg = "", account.username, account.Verified } }, plain);
});

app.Run();
return 0;

record Account(string username, string password, string Verified);
