// Stand-in for the game's server, not the server: answers GET .../index.php/services/userLoginListMonsters?user=U&pass=P
// from users.json beside it, in the shape of Login2Script.UserListMonsters. The player reaches it through http_proxy.
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Server {
	public static void Main(string[] args) {
		var users = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")));
		var listener = new HttpListener();
		listener.Prefixes.Add("http://+:" + args[0] + "/");
		listener.Start();
		while (true) {
			var context = listener.GetContext();
			var query = context.Request.QueryString;
			var user = users[query["user"] ?? ""];
			if (!context.Request.Url.AbsolutePath.EndsWith("/index.php/services/userLoginListMonsters")) {
				context.Response.StatusCode = 404;
			}
			else {
				bool known = user != null && (string)user["pass"] == query["pass"];
				var body = JsonConvert.SerializeObject(new { status = known ? "ok" : "error", data = known ? user["monsters"] : new JArray() });
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
			}
			context.Response.Close();
		}
	}
}
