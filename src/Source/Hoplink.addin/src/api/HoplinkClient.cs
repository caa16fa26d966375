using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace Hoplink.Api;

public sealed record LoginResult(string Token, int UserId, string DisplayName);

/// <summary>
/// Клиент сервера комментариев Hoplink. Вызовы блокирующие (HttpClient.Send), без async,
/// поэтому их можно делать из UI-потока Revit. Ошибка ответа — HttpRequestException с кодом.
/// </summary>
public sealed class HoplinkClient
{
    private static readonly HttpClient Http = new();
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
    };

    private readonly string _serverUrl;
    private readonly string _token;

    public HoplinkClient(string serverUrl, string token = "")
    {
        _serverUrl = serverUrl.TrimEnd('/');
        _token = token;
    }

    public LoginResult Login(string username, string password) =>
        Send<LoginResult>(HttpMethod.Post, "/api/auth/login", new { username, password });

    public List<CommentDto> GetComments() =>
        Send<List<CommentDto>>(HttpMethod.Get, "/api/comments", null);

    public CommentDto PostComment(string elementUid, string category, string body) =>
        Send<CommentDto>(HttpMethod.Post, "/api/comments", new { elementUid, category, body });

    private T Send<T>(HttpMethod method, string path, object? body)
    {
        using var request = new HttpRequestMessage(method, _serverUrl + path);
        if (body != null)
            request.Content = new StringContent(JsonSerializer.Serialize(body, Json), Encoding.UTF8, "application/json");
        if (_token != "")
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);

        using var response = Http.Send(request);
        response.EnsureSuccessStatusCode();
        using var stream = response.Content.ReadAsStream();
        return JsonSerializer.Deserialize<T>(stream, Json)!;
    }
}
