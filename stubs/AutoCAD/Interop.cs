// A plain stand-in for the CAD host: AutoCAD's COM interop (Autodesk.AutoCAD.Interop) is not
// available here, so this assembly gives the program the members it calls. What is drawn is
// kept in memory and hands back what it was given; nothing is shown.
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.Interop
{
    public interface AcadApplication
    {
        bool Visible { get; set; }
        AcadDocument ActiveDocument { get; }
        void Update();
        void ZoomExtents();
        void ZoomCenter(object center, double magnify);
        void ZoomWindow(object lowerLeft, object upperRight);
    }

    public class AcadApplicationClass : AcadApplication
    {
        public bool Visible { get; set; }
        // One CAD host runs: every application object attaches to its one document.
        private static readonly AcadDocument Running = new AcadDocument();
        public AcadDocument ActiveDocument { get { return Running; } }
        public void Update() { }
        public void ZoomExtents() { }
        public void ZoomCenter(object center, double magnify) { }
        public void ZoomWindow(object lowerLeft, object upperRight) { }
    }

    public interface IAcadDocument
    {
        AcadModelSpace ModelSpace { get; }
    }

    public class AcadDocument : IAcadDocument
    {
        public AcadModelSpace ModelSpace { get; } = new AcadModelSpace();
        public AcadLayers Layers { get; } = new AcadLayers();
        public AcadLayouts Layouts { get; } = new AcadLayouts();
        public AcadBlocks Blocks { get; } = new AcadBlocks();
        public AcadSelectionSets SelectionSets { get; } = new AcadSelectionSets();
        public AcadPlot Plot { get; } = new AcadPlot();
        public AcadLayer ActiveLayer { get; set; }

        public AcadDocument()
        {
            ActiveLayer = Layers.Add("0");
        }
    }
}
