/*
 * Builds, entirely in code, a small borderless card that summarizes the newest comment of an
 * element: author avatar, name, date, shortened text and a count of further comments. Clicking the
 * card runs the caller's openDetails callback, while the close button only dismisses the card. The
 * static helpers supply the avatar circle, initials, text truncation and date formatting used
 * while the card is assembled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Hoplink.Api;

namespace Hoplink.Ui;

public sealed class ElementPopup : Window
{
    public ElementPopup(CommentDto latest, int total, ImageSource? avatar, Action openDetails)
    {
        Title = "Hoplink — замечание у элемента";
        // With no window chrome and a transparent background, the rounded Border and its shadow
        // form the visible shape. ShowActivated false means showing the card does not take focus
        // from the current window.
        WindowStyle = WindowStyle.None;
        AllowsTransparency = true;
        Background = Brushes.Transparent;
        ShowInTaskbar = false;
        ShowActivated = false;
        Topmost = false;
        ResizeMode = ResizeMode.NoResize;
        // Width is fixed at 250 while height follows the content, so longer text grows the card
        // downward.
        Width = 250;
        SizeToContent = System.Windows.SizeToContent.Height;
        Cursor = System.Windows.Input.Cursors.Hand;

        var border = new Border
        {
            Background = Brushes.White,
            CornerRadius = new CornerRadius(10),
            BorderBrush = new SolidColorBrush(Color.FromRgb(0xCB, 0xD5, 0xE1)),
            BorderThickness = new Thickness(1),
            Padding = new Thickness(10, 8, 6, 8),
            Effect = new System.Windows.Media.Effects.DropShadowEffect
            {
                BlurRadius = 12, ShadowDepth = 2, Opacity = 0.28,
            },
        };

        var grid = new Grid();
        // The star column gives the text all the width left after the auto-sized column that holds
        // the close button.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var stack = new StackPanel();
        // Header: аватар + автор + дата
        var header = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        header.Children.Add(MakeAvatar(avatar, latest.Author));
        var authorStack = new StackPanel { Margin = new Thickness(6, 0, 0, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center };
        authorStack.Children.Add(new TextBlock
        {
            Text = string.IsNullOrEmpty(latest.Author) ? "—" : latest.Author!,
            FontWeight = FontWeights.SemiBold, FontSize = 12,
            Foreground = new SolidColorBrush(Color.FromRgb(0x1E, 0x29, 0x3B)),
        });
        authorStack.Children.Add(new TextBlock
        {
            Text = FormatDate(latest.CreatedAt), FontSize = 10.5,
            Foreground = new SolidColorBrush(Color.FromRgb(0x84, 0x8A, 0x99)),
        });
        header.Children.Add(authorStack);
        stack.Children.Add(header);

        // Body
        stack.Children.Add(new TextBlock
        {
            Text = Trim(latest.Body, 160),
            TextWrapping = TextWrapping.Wrap,
            FontSize = 12,
            Margin = new Thickness(0, 6, 0, 0),
            MaxHeight = 52,
            Foreground = new SolidColorBrush(Color.FromRgb(0x2B, 0x33, 0x42)),
        });

        // With total 4 the line reads "…и ещё 3", counting the comments beyond the one shown.
        if (total > 1)
        {
            stack.Children.Add(new TextBlock
            {
                Text = $"…и ещё {total - 1}", FontSize = 10.5,
                Margin = new Thickness(0, 4, 0, 0),
                Foreground = new SolidColorBrush(Color.FromRgb(0x2A, 0x5D, 0xB0)),
            });
        }

        // Close-X
        var closeBtn = new Button
        {
            Content = "✕",
            FontSize = 11,
            Width = 22, Height = 22,
            Cursor = System.Windows.Input.Cursors.Arrow,
            BorderThickness = new Thickness(0),
            Background = Brushes.Transparent,
            Foreground = new SolidColorBrush(Color.FromRgb(0x84, 0x8A, 0x99)),
            VerticalAlignment = System.Windows.VerticalAlignment.Top,
        };
        // Marking the Click as handled stops it from bubbling further before the card closes.
        closeBtn.Click += (_, e) => { e.Handled = true; Close(); };

        grid.Children.Add(stack);
        Grid.SetColumn(stack, 0);
        grid.Children.Add(closeBtn);
        Grid.SetColumn(closeBtn, 1);

        border.Child = grid;
        Content = border;

        // The handler is attached to the Border, so releasing the left button over the card's
        // content opens the details.
        border.MouseLeftButtonUp += (_, _) => openDetails();
    }

    private static FrameworkElement MakeAvatar(ImageSource? avatar, string? author)
    {
        const int size = 22;
        // The layers stack in one grid cell: a grey circle, the initials above it, and, when an
        // avatar exists, the image clipped to the same circle and covering both.
        var container = new Grid { Width = size, Height = size };
        // Fallback-круг с инициалами
        container.Children.Add(new Ellipse
        {
            Fill = new SolidColorBrush(Color.FromRgb(0x5B, 0x6B, 0x84)),
        });
        var initials = InitialsOf(author);
        if (!string.IsNullOrEmpty(initials))
        {
            container.Children.Add(new TextBlock
            {
                Text = initials,
                Foreground = Brushes.White,
                FontSize = 9,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
            });
        }
        if (avatar != null)
        {
            var img = new Image { Source = avatar, Width = size, Height = size };
            // The center and radii are size / 2, which is 11 for the 22-unit avatar, so the clip
            // is a circle inscribed in the square.
            img.Clip = new EllipseGeometry(new System.Windows.Point(size / 2, size / 2), size / 2, size / 2);
            container.Children.Add(img);
        }
        return container;
    }

    private static string InitialsOf(string? author)
    {
        // A null author is treated as empty and yields "?"; otherwise the first letters of the
        // first two words are uppercased.
        var parts = (author ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "?";
        var b = parts.Length > 1 ? parts[1].Substring(0, 1) : "";
        return (parts[0].Substring(0, 1) + b).ToUpperInvariant();
    }

    private static string Trim(string text, int max)
    {
        if (string.IsNullOrEmpty(text)) return "";
        // Cuts the text to max - 1 characters and appends an ellipsis, so the result never exceeds
        // max: a 200-character body with max 160 becomes 159 characters plus "…".
        return text.Length <= max ? text : text.Substring(0, max - 1) + "…";
    }

    private static string FormatDate(string raw)
    {
        // Text that parses is shown as day.month hour:minute with no year; anything else is cut to
        // its first 16 characters, or shown whole when it is shorter.
        if (DateTime.TryParse(raw, null, System.Globalization.DateTimeStyles.RoundtripKind, out var dt))
            return dt.ToString("dd.MM HH:mm");
        return raw.Length > 16 ? raw.Substring(0, 16) : raw;
    }
}
