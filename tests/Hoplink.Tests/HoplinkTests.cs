using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Hoplink.Api;
using Xunit;

namespace Hoplink.Tests;

public class HoplinkTests
{
    private static readonly Lazy<string> ServerUrl = new(StartServer);

    /// <summary>Запускает stubs/HoplinkServer в процессе тестов через его точку входа, на свободном порту loopback.</summary>
    private static string StartServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        var entry = Assembly.Load("HoplinkServer").EntryPoint!;
        new Thread(() => entry.Invoke(null, [new[] { "--urls", url }])) { IsBackground = true }.Start();
        for (var i = 0; i < 300; i++)
        {
            try { new HoplinkClient(url).GetComments(); }
            catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized) { return url; }
            catch (HttpRequestException) { Thread.Sleep(100); }
        }
        throw new TimeoutException($"Заглушка сервера не ответила на {url}");
    }

    [Fact]
    public void PostedRemarksComeBackForTheirElementsNewestFirst()
    {
        var login = new HoplinkClient(ServerUrl.Value).Login("ivanov", "ivanov123");
        Assert.Equal("Иван Иванов", login.DisplayName);
        var client = new HoplinkClient(ServerUrl.Value, login.Token);
        string wall = Guid.NewGuid().ToString(), door = Guid.NewGuid().ToString();

        client.PostComment(wall, "defect", "Трещина в стене");
        client.PostComment(door, "question", "Уточнить отметку двери");

        var mine = client.GetComments().Where(c => c.ElementUid == wall || c.ElementUid == door).ToList();
        Assert.Equal(2, mine.Count);
        Assert.Equal((door, "question", "Уточнить отметку двери", "Иван Иванов", "open"),
            (mine[0].ElementUid, mine[0].Category, mine[0].Body, mine[0].Author, mine[0].Status));
        Assert.Equal((wall, "defect", "Трещина в стене"), (mine[1].ElementUid, mine[1].Category, mine[1].Body));
    }

    [Fact]
    public void WrongPasswordAndMissingTokenAreRefused()
    {
        var anonymous = new HoplinkClient(ServerUrl.Value);
        var wrongPassword = Assert.Throws<HttpRequestException>(() => anonymous.Login("ivanov", "wrong"));
        var noToken = Assert.Throws<HttpRequestException>(() => anonymous.PostComment("uid", "other", "текст"));
        var unknownToken = Assert.Throws<HttpRequestException>(() => new HoplinkClient(ServerUrl.Value, "stale").GetComments());
        Assert.All(new[] { wrongPassword, noToken, unknownToken }, ex => Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode));
    }

    [Fact]
    public void SettingsKeepLoginAcrossSaveAndLoadUntilLogout()
    {
        new SettingsStore { ServerUrl = "http://127.0.0.1:5080", Username = "petrova", Token = "t1", UserId = 2, DisplayName = "Мария Петрова" }.Save();

        var loaded = SettingsStore.Load();
        Assert.True(loaded.IsLoggedIn);
        Assert.Equal(("http://127.0.0.1:5080", "petrova", "t1", 2, "Мария Петрова"),
            (loaded.ServerUrl, loaded.Username, loaded.Token, loaded.UserId, loaded.DisplayName));

        loaded.Logout();
        loaded.Save();
        Assert.False(SettingsStore.Load().IsLoggedIn);
    }
}
