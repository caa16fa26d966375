using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Hoplink.Api;
using Hoplink.Ui;

namespace Hoplink.Commands;

/// <summary>Кнопка «Замечания элемента»: попапы с замечаниями рядом с элементами активного вида.</summary>
[Transaction(TransactionMode.ReadOnly)]
public class ShowCommentsCommand : IExternalCommand
{
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        var settings = App.Instance!.Settings;
        if (!settings.IsLoggedIn)
        {
            TaskDialog.Show("Hoplink", "Сначала войдите на сервер кнопкой «Вход».");
            return Result.Cancelled;
        }

        List<CommentDto> comments;
        try
        {
            comments = new HoplinkClient(settings.ServerUrl, settings.Token).GetComments();
        }
        catch (Exception ex)
        {
            TaskDialog.Show("Hoplink", $"Не удалось загрузить замечания: {ex.Message}");
            return Result.Failed;
        }

        var uiapp = commandData.Application;
        var uidoc = uiapp.ActiveUIDocument;
        var view = uidoc.Document.ActiveView;
        // Сервер отдаёт замечания от новых к старым; группировка этот порядок сохраняет.
        var byElement = comments.GroupBy(c => c.ElementUid).ToDictionary(g => g.Key, g => g.ToList());
        var found = new FilteredElementCollector(uidoc.Document, view.Id).WhereElementIsNotElementType()
            .Where(e => byElement.ContainsKey(e.UniqueId)).ToList();
        if (found.Count == 0)
        {
            TaskDialog.Show("Hoplink", "В текущем виде нет элементов с замечаниями.");
            return Result.Succeeded;
        }

        var uiView = uidoc.GetOpenUIViews().First(v => v.ViewId == view.Id);
        var avatars = new Dictionary<string, ImageSource>();
        ImageSource? AvatarOf(CommentDto c)
        {
            if (string.IsNullOrEmpty(c.AuthorAvatarUrl)) return null;
            if (!avatars.TryGetValue(c.AuthorAvatarUrl, out var image))
                avatars[c.AuthorAvatarUrl] = image = new BitmapImage(new Uri(c.AuthorAvatarUrl));
            return image;
        }

        foreach (var element in found)
        {
            var box = element.get_BoundingBox(view);
            if (box == null) continue;
            var list = byElement[element.UniqueId];
            var popup = new ElementPopup(list[0], list.Count, AvatarOf(list[0]), () =>
                new ElementCommentsWindow(element, list.Select(c => new CommentRow(c, AvatarOf(c))).ToList()).Show());
            new WindowInteropHelper(popup).Owner = uiapp.MainWindowHandle;
            PlaceAt(popup, view, uiView, box);
            popup.Show();
        }
        return Result.Succeeded;
    }

    /// <summary>Ставит попап в экранную точку центра габарита элемента (планы и 3D: через оси вида).</summary>
    private static void PlaceAt(Window popup, View view, UIView uiView, BoundingBoxXYZ box)
    {
        double U(XYZ p) => p.DotProduct(view.RightDirection);
        double V(XYZ p) => p.DotProduct(view.UpDirection);
        var corners = uiView.GetZoomCorners();
        var rect = uiView.GetWindowRectangle();
        var fx = ((U(box.Min) + U(box.Max)) / 2 - U(corners[0])) / (U(corners[1]) - U(corners[0]));
        var fy = (V(corners[1]) - (V(box.Min) + V(box.Max)) / 2) / (V(corners[1]) - V(corners[0]));
        var dpi = VisualTreeHelper.GetDpi(popup);
        popup.Left = (rect.Left + fx * (rect.Right - rect.Left)) / dpi.DpiScaleX;
        popup.Top = (rect.Top + fy * (rect.Bottom - rect.Top)) / dpi.DpiScaleY;
    }
}
