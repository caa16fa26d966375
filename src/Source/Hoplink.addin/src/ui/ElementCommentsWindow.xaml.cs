/*
 * Shows every comment of one element as a list. Each CommentDto is wrapped in a CommentRow that
 * adds display fallbacks and an avatar for binding.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Hoplink.Api;

namespace Hoplink.Ui;

public sealed class CommentRow
{
    private readonly CommentDto _comment;
    public CommentRow(CommentDto comment, ImageSource? avatar)
    {
        _comment = comment;
        Avatar = avatar;
    }
    public ImageSource? Avatar { get; }
    public int Id => _comment.Id;
    public string Author => !string.IsNullOrEmpty(_comment.Author) ? _comment.Author! : "—";
    public string Category => _comment.Category;
    public string Status => _comment.Status;
    public string Body => _comment.Body;
    public string CreatedAt => _comment.CreatedAt;

    /// <summary>
    /// Takes the first letter of each of the first two space-separated words of Author and
    /// uppercases them, so "ab cd ef" gives "AC". A whitespace-only author yields no words and
    /// returns "?".
    /// </summary>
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
        // The count comes from the rows passed in, so it matches what the list displays.
        ElementInfo.Content = $"UniqueId: {element.UniqueId} · всего замечаний: {rows.Count}";
        List.ItemsSource = rows;
    }

    private void OnClose(object sender, RoutedEventArgs e) => Close();
}
