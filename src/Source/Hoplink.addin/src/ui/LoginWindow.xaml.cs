using System;
using System.Net;
using System.Net.Http;
using System.Windows;
using Hoplink.Api;

namespace Hoplink.Ui;

public partial class LoginWindow : Window
{
    private readonly SettingsStore _settings;

    public LoginWindow(SettingsStore settings)
    {
        InitializeComponent();
        _settings = settings;
        ServerBox.Text = settings.ServerUrl;
        UsernameBox.Text = settings.Username;
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        var server = ServerBox.Text.Trim();
        var username = UsernameBox.Text.Trim();
        var password = PasswordInput.Password;
        if (server.Length == 0 || username.Length == 0 || password.Length == 0)
        {
            MessageBox.Show("Заполните адрес сервера, логин и пароль.");
            return;
        }

        LoginResult result;
        try
        {
            result = new HoplinkClient(server).Login(username, password);
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            MessageBox.Show("Неверный логин или пароль.");
            return;
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Не удалось войти: {ex.Message}");
            return;
        }

        _settings.ServerUrl = server;
        _settings.Username = username;
        _settings.Token = result.Token;
        _settings.UserId = result.UserId;
        _settings.DisplayName = result.DisplayName;
        DialogResult = true;
    }

    private void OnCancel(object sender, RoutedEventArgs e) => DialogResult = false;
}
