// Заглушка сервера комментариев Hoplink: минимальный API ASP.NET Core, всё в памяти.
// Три маршрута контракта: вход, список замечаний, новое замечание. JSON в snake_case.
// Запуск: dotnet run --project stubs/HoplinkServer --urls http://127.0.0.1:5080
using System.Collections.Concurrent;
using System.Text.Json;

User[] users =
[
    new(1, "ivanov", "ivanov123", "Иван Иванов"),
    new(2, "petrova", "petrova123", "Мария Петрова"),
];
var sessions = new ConcurrentDictionary<string, User>();
var comments = new List<Comment>();

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower);
var app = builder.Build();

User? Caller(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ") && sessions.TryGetValue(header["Bearer ".Length..], out var user) ? user : null;
}

app.MapPost("/api/auth/login", (LoginRequest login) =>
{
    var user = users.FirstOrDefault(u => u.Username == login.Username && u.Password == login.Password);
    if (user == null) return Results.Unauthorized();
    var token = Guid.NewGuid().ToString("N");
    sessions[token] = user;
    return Results.Ok(new LoginResponse(token, user.Id, user.DisplayName));
});

app.MapGet("/api/comments", (HttpRequest request) =>
{
    if (Caller(request) == null) return Results.Unauthorized();
    lock (comments) return Results.Ok(comments.AsEnumerable().Reverse().ToList());
});

app.MapPost("/api/comments", (HttpRequest request, NewComment posted) =>
{
    if (Caller(request) is not { } user) return Results.Unauthorized();
    lock (comments)
    {
        var comment = new Comment(comments.Count + 1, posted.ElementUid, user.DisplayName, null,
            posted.Category, "open", posted.Body, DateTime.UtcNow);
        comments.Add(comment);
        return Results.Created($"/api/comments/{comment.Id}", comment);
    }
});

app.Run();

record User(int Id, string Username, string Password, string DisplayName);
record LoginRequest(string Username, string Password);
record LoginResponse(string Token, int UserId, string DisplayName);
record NewComment(string ElementUid, string Category, string Body);
record Comment(int Id, string ElementUid, string Author, string? AuthorAvatarUrl, string Category, string Status, string Body, DateTime CreatedAt);
