// Stand-in for the Revit API (RevitAPI.dll and RevitAPIUI.dll), a CAD host that is not rebuilt here.
// It holds only the types and members that the add-in calls, so the commands can build and run
// outside Revit: a Document records the families loaded into it inside a started Transaction.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { UsingCommandData }

    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { }
    }

    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }

    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { }
    }
}

namespace Autodesk.Revit.DB
{
    public class ElementSet { }

    public class Document
    {
        internal bool InTransaction;
        public List<string> LoadedFamilies = new List<string>();

        /// <summary>
        /// Loads the family file under its file name. False for a missing file or a family already
        /// loaded under that name; outside a started transaction the document cannot change.
        /// </summary>
        public bool LoadFamily(string filename)
        {
            if (!InTransaction)
                throw new InvalidOperationException("Modifying is forbidden because the document has no open transaction.");
            string name = Path.GetFileNameWithoutExtension(filename);
            if (!File.Exists(filename) || LoadedFamilies.Contains(name))
                return false;
            LoadedFamilies.Add(name);
            return true;
        }
    }

    public class Transaction : IDisposable
    {
        private readonly Document document;
        private int loadedBefore = -1;

        public Transaction(Document document, string name) { this.document = document; }

        public void Start() { document.InTransaction = true; loadedBefore = document.LoadedFamilies.Count; }

        public void Commit() { document.InTransaction = false; loadedBefore = -1; }

        /// <summary>A transaction still started is rolled back: the families loaded in it are dropped.</summary>
        public void Dispose()
        {
            if (loadedBefore < 0)
                return;
            document.LoadedFamilies.RemoveRange(loadedBefore, document.LoadedFamilies.Count - loadedBefore);
            Commit();
        }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;

    public enum Result { Succeeded }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }
        public UIDocument ActiveUIDocument { get; private set; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; private set; }
    }
}
