// Заглушка Revit API (RevitAPI.dll и RevitAPIUI.dll) для сборки Hoplink без Revit.
// Только типы и члены, которые вызывает проект, в форме настоящего API; тела пустые,
// поведение Revit не воспроизводится. С настоящим Revit собирайте с -p:RevitDir=<папка Revit>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

#nullable disable

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { ReadOnly = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute(TransactionMode mode) : Attribute { }
}

namespace Autodesk.Revit.Exceptions
{
    public class OperationCanceledException : Exception { }
}

namespace Autodesk.Revit.DB
{
    public class ElementId { }
    public class ElementSet { }
    public class Reference { }
    public class Category { public string Name { get; set; } }
    public class Rectangle { public int Left { get; set; } public int Top { get; set; } public int Right { get; set; } public int Bottom { get; set; } }
    public class BoundingBoxXYZ { public XYZ Min { get; set; } public XYZ Max { get; set; } }
    public class XYZ { public double DotProduct(XYZ source) => 0; }

    public class Element
    {
        public ElementId Id { get; set; }
        public string UniqueId { get; set; }
        public string Name { get; set; }
        public Category Category { get; set; }
        public BoundingBoxXYZ get_BoundingBox(View view) => null;
    }

    public class View : Element
    {
        public XYZ RightDirection { get; set; }
        public XYZ UpDirection { get; set; }
    }

    public class Document
    {
        public View ActiveView { get; set; }
        public Element GetElement(ElementId id) => null;
        public Element GetElement(Reference reference) => null;
    }

    public class FilteredElementCollector(Document document, ElementId viewId) : IEnumerable<Element>
    {
        public FilteredElementCollector WhereElementIsNotElementType() => this;
        public IEnumerator<Element> GetEnumerator() => new List<Element>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.UI.Selection
{
    using Autodesk.Revit.DB;

    public enum ObjectType { Element = 1 }

    public class Selection
    {
        public ICollection<ElementId> GetElementIds() => new List<ElementId>();
        public Reference PickObject(ObjectType objectType, string statusPrompt) => null;
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;

    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    [Flags]
    public enum TaskDialogCommonButtons { Yes = 2, No = 4 }

    public enum TaskDialogResult { None = 0, Yes = 6 }

    public class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction) => TaskDialogResult.None;
        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) => TaskDialogResult.None;
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData { public UIApplication Application { get; set; } }

    public class UIApplication
    {
        public UIDocument ActiveUIDocument { get; set; }
        public IntPtr MainWindowHandle { get; set; }
    }

    public class UIDocument
    {
        public Document Document { get; set; }
        public Selection.Selection Selection { get; set; }
        public IList<UIView> GetOpenUIViews() => new List<UIView>();
    }

    public class UIView
    {
        public ElementId ViewId { get; set; }
        public Rectangle GetWindowRectangle() => null;
        public IList<XYZ> GetZoomCorners() => new List<XYZ>();
    }

    public class UIControlledApplication
    {
        public void CreateRibbonTab(string tabName) { }
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => new() { Name = panelName };
        public List<RibbonPanel> GetRibbonPanels(string tabName) => new();
    }

    public class RibbonItem { }
    public class RibbonItemData { public string ToolTip { get; set; } }

    public class PushButtonData(string name, string text, string assemblyName, string className) : RibbonItemData
    {
        public ImageSource LargeImage { get; set; }
        public ImageSource Image { get; set; }
    }

    public class RibbonPanel
    {
        public string Name { get; set; }
        public RibbonItem AddItem(RibbonItemData itemData) => null;
    }
}
