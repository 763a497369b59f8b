// Does Revit's part for one command and no more: reads the add-in manifest, opens a stand-in
// document, runs the named command through Execute and prints the result and the loaded families.
// Usage: mono Host.exe <command class, e.g. ToShowDoor>
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

public static class Program
{
    [STAThread]
    public static int Main(string[] args)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        XElement addIn = XDocument.Load(Path.Combine(dir, "IxlaDex.addin")).Root.Elements("AddIn")
            .First(a => a.Element("FullClassName").Value.EndsWith("." + args[0]));
        Assembly assembly = Assembly.LoadFrom(Path.Combine(dir, addIn.Element("Assembly").Value));
        IExternalCommand command = (IExternalCommand)assembly.CreateInstance(addIn.Element("FullClassName").Value);
        Document document = new Document();
        string message = "";
        Result result = command.Execute(new ExternalCommandData(new UIApplication(new UIDocument(document))), ref message, new ElementSet());
        Console.WriteLine("Result: " + result);
        Console.WriteLine("Families loaded: " + string.Join(", ", document.LoadedFamilies));
        return 0;
    }
}
