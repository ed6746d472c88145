// Stand-in for the game's server, which cannot be had here: a console program on 127.0.0.1 (port 8080, or the
// first argument) that answers the game's posted ServerCommand JSON from a list of users kept in memory,
// starting from users.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

public static class GameServer {
	public class User {
		public string UserFBID;
		public string UserName;
		public int Points;
	}

	// What the game posts: Command, and the fields that the command needs.
	public class Request : User {
		public string Command;
	}

	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
	static readonly System.Random random = new System.Random();

	public static void Main (string[] args) {
		var users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")), options);
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8080") + "/");
		listener.Start();
		Console.WriteLine("Game server stand-in listening on " + listener.Prefixes.First());
		while (true) {
			var context = listener.GetContext();
			string reply;
			try {
				var request = JsonSerializer.Deserialize<Request>(new StreamReader(context.Request.InputStream).ReadToEnd(), options);
				reply = Answer(request, users);
				Console.WriteLine(request.Command + " -> " + reply);
			} catch (JsonException) {
				reply = "error";
			}
			var body = Encoding.UTF8.GetBytes(reply);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static string Answer (Request request, List<User> users) {
		switch (request.Command) {
			case "Leaderboard":
				return JsonSerializer.Serialize(users.OrderByDescending(user => user.Points).Select(user => new { user.UserName, Points = user.Points.ToString(), user.UserFBID }));
			case "GetRandomUser":
				var others = users.Where(user => user.UserFBID != request.UserFBID).ToList();
				return others.Count == 0 ? "error" : JsonSerializer.Serialize(others.Select(user => new { user.UserName, user.UserFBID }).ElementAt(random.Next(others.Count)));
			case "SaveUser":
				var saved = users.Find(user => user.UserFBID == request.UserFBID);
				if (saved == null) {
					users.Add(saved = new User { UserFBID = request.UserFBID });
				}
				saved.UserName = request.UserName;
				saved.Points = request.Points;
				// The rank: 1 and one more for each user with more points.
				return (users.Count(user => user.Points > saved.Points) + 1).ToString();
			default:
				return "error";
		}
	}
}
