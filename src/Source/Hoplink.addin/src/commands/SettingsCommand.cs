using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Hoplink.Ui;

namespace Hoplink.Commands;

/// <summary>Кнопка «Вход»: вход на сервер Hoplink или выход, если вход уже выполнен.</summary>
[Transaction(TransactionMode.ReadOnly)]
public class SettingsCommand : IExternalCommand
{
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        var settings = App.Instance!.Settings;
        if (!settings.IsLoggedIn)
            return new LoginWindow(settings).ShowDialog() == true ? Result.Succeeded : Result.Cancelled;

        var answer = TaskDialog.Show("Hoplink",
            $"Вы вошли как {settings.DisplayName} ({settings.Username}) на {settings.ServerUrl}.\nВыйти?",
            TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No);
        if (answer != TaskDialogResult.Yes) return Result.Cancelled;
        settings.Logout();
        return Result.Succeeded;
    }
}
