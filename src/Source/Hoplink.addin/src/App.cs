/*
 * Registers the add-in's ribbon UI inside Revit and holds the session's settings. OnStartup hands
 * off to StartupCore, which publishes the instance, loads settings from disk and builds one tab
 * and panel with three command buttons. Any startup exception is logged to a file beside the
 * assembly instead of escaping. OnShutdown writes the settings back, so changes made during the
 * session persist.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using Hoplink.Commands;
using Hoplink.Properties;

namespace Hoplink;

public class App : IExternalApplication
{
    /// <summary>
    /// Static handle to the running application, assigned at the start of StartupCore; it stays
    /// null if startup never reaches that point.
    /// </summary>
    public static App? Instance { get; private set; }
    public SettingsStore Settings { get; private set; } = null!;

    public Result OnStartup(UIControlledApplication application)
    {
        try
        {
            return StartupCore(application);
        }
        catch (Exception ex)
        {
            // Логируем, чтобы диагностировать провал загрузки плагина.
            try { File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location) ?? ".", "hoplink-startup.log"), $"{DateTime.Now:O}\n{ex}\n\n--- Inner ---\n{ex.InnerException}"); } catch { /* ignore */ }
            return Result.Failed;
        }
    }

    private Result StartupCore(UIControlledApplication application)
    {
        Instance = this;
        Settings = SettingsStore.Load();

        // Ribbon вкладка Hoplink с тремя кнопками панели «Комментарии».
        const string tabName = "Hoplink";
        const string panelName = "Комментарии";
        RibbonPanel panel;
        // The Revit API throws when asked to create a tab whose name already exists, so the catch
        // path reuses the existing tab and looks the panel up by its name.
        try
        {
            application.CreateRibbonTab(tabName);
            panel = application.CreateRibbonPanel(tabName, panelName);
        }
        catch
        {
            // уже существует
            panel = application.GetRibbonPanels(tabName).FirstOrDefault(p => p.Name == panelName)!;
        }

        AddPushButton(panel, typeof(AddCommentCommand).FullName!, "Добавить\nкомментарий",
            "Оставить замечание по выбранному элементу модели", Resources.icon_add, Resources.icon_add_16);
        AddPushButton(panel, typeof(ShowCommentsCommand).FullName!, "Замечания\nэлемента",
            "Показать попапы с замечаниями рядом с элементами в текущем виде", Resources.icon_list, Resources.icon_list_16);
        AddPushButton(panel, typeof(SettingsCommand).FullName!, "Вход",
            "Вход по логину и паролю, адрес сервера", Resources.icon_settings, Resources.icon_settings_16);

        return Result.Succeeded;
    }

    public Result OnShutdown(UIControlledApplication application)
    {
        Settings.Save();
        return Result.Succeeded;
    }

    private static void AddPushButton(RibbonPanel panel, string commandName, string text, string tooltip, byte[] icon32, byte[] icon16)
    {
        // Name and class name are both the command type's full name, so each button is unique in
        // the panel and Revit loads that class from this same assembly.
        var data = new PushButtonData(
            name: commandName,
            text: text,
            assemblyName: Assembly.GetExecutingAssembly().Location,
            className: commandName)
        {
            ToolTip = tooltip,
            LargeImage = LoadImage(icon32),
            Image = LoadImage(icon16),
        };
        panel.AddItem(data);
    }

    private static BitmapSource? LoadImage(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0) return null;
        try
        {
            using var ms = new MemoryStream(bytes);
            var bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.StreamSource = ms;
            // OnLoad decodes the whole stream during EndInit, which lets the using block dispose
            // the MemoryStream before the bitmap is returned; Freeze then makes the bitmap
            // immutable and usable across threads.
            bmp.CacheOption = BitmapCacheOption.OnLoad;
            bmp.EndInit();
            bmp.Freeze();
            return bmp;
        }
        catch
        {
            // An icon that cannot be decoded yields null, leaving the button without that image
            // rather than failing startup.
            return null;
        }
    }
}
