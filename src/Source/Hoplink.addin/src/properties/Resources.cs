using System.IO;

namespace Hoplink.Properties;

/// <summary>Иконки кнопок ленты: PNG из папки Resources, встроенные в сборку.</summary>
internal static class Resources
{
    public static byte[] icon_add => Load("icon_add");
    public static byte[] icon_add_16 => Load("icon_add_16");
    public static byte[] icon_list => Load("icon_list");
    public static byte[] icon_list_16 => Load("icon_list_16");
    public static byte[] icon_settings => Load("icon_settings");
    public static byte[] icon_settings_16 => Load("icon_settings_16");

    private static byte[] Load(string name)
    {
        using var stream = typeof(Resources).Assembly.GetManifestResourceStream($"Hoplink.Resources.{name}.png");
        if (stream == null) return [];
        using var ms = new MemoryStream();
        stream.CopyTo(ms);
        return ms.ToArray();
    }
}
