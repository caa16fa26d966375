/*
 * Modal form that collects a comment's text and category for one Revit element and exposes them
 * through Body and Category after the user confirms.
 */
using System;
using System.Windows;
using Autodesk.Revit.DB;

namespace Hoplink.Ui;

public partial class AddCommentWindow : Window
{
    public string Body { get; private set; } = "";
    public string Category { get; private set; } = "other";

    public AddCommentWindow(Element element, string currentUserName)
    {
        InitializeComponent();

        CategoryBox.ItemsSource = new[] { "defect", "design", "exploitation", "tech_check", "question", "other" };
        CategoryBox.SelectedItem = "tech_check";
        ElementLabel.Content = $"Элемент: {element.Category?.Name ?? "—"} / {element.Name}\n" +
                               $"UniqueId: {element.UniqueId}\n" +
                               $"От: {currentUserName}";
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        Body = BodyBox.Text.Trim();
        // Blank or whitespace-only text keeps the dialog open; setting DialogResult to true closes
        // it when it was opened with ShowDialog.
        if (string.IsNullOrEmpty(Body))
        {
            MessageBox.Show("Введите текст замечания.");
            return;
        }
        // Falls back to "other" if no category is selected.
        Category = CategoryBox.SelectedItem?.ToString() ?? "other";
        DialogResult = true;
    }

    private void OnCancel(object sender, RoutedEventArgs e) => DialogResult = false;
}
