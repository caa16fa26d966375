using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Hoplink.Api;

namespace Hoplink.Ui;

public sealed class CommentRow
{
    private readonly CommentDto _c;
    public CommentRow(CommentDto comment, ImageSource? avatar)
    {
        _c = comment;
        Avatar = avatar;
    }
    public ImageSource? Avatar { get; }
    public int Id => _c.Id;
    public string Author => !string.IsNullOrEmpty(_c.Author) ? _c.Author! : "—";
    public string Category => _c.Category;
    public string Status => _c.Status;
    public string Body => _c.Body;
    public string CreatedAt => _c.CreatedAt;

    public string Initials
    {
        get
        {
            var parts = Author.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "?";
            var a = parts[0].Substring(0, 1);
            var b = parts.Length > 1 ? parts[1].Substring(0, 1) : "";
            return (a + b).ToUpperInvariant();
        }
    }
}

public partial class ElementCommentsWindow : Window
{
    public ElementCommentsWindow(Element element, List<CommentRow> rows)
    {
        InitializeComponent();
        Title = $"Замечания элемента — {element.Category?.Name ?? "—"} / {element.Name}";
        ElementInfo.Content = $"UniqueId: {element.UniqueId} · всего замечаний: {rows.Count}";
        List.ItemsSource = rows;
    }

    private void OnClose(object sender, RoutedEventArgs e) => Close();
}
