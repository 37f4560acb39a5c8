// A small working replacement for the DXF writer the program was built against: it keeps the
// entities it is given and writes them as an ASCII DXF (R12 layout: HEADER, TABLES with every
// layer used, ENTITIES with POLYLINE/VERTEX/SEQEND and TEXT). Only the members the program calls.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DXFLibrary
{
    public enum TextAlignmentOptions { BottomLeft, BottomRight, TextBottomLeft, TextMiddleRight }

    public abstract class Entity
    {
        public string LayerName { get; set; } = "0";
        public int ACIColorIndex { get; set; } = 256;

        internal string Layer => string.IsNullOrEmpty(LayerName) ? "0" : LayerName;

        internal abstract void Write(DxfWriter dxf);

        internal void WriteCommon(DxfWriter dxf, string type)
        {
            dxf.Pair(0, type);
            dxf.Pair(8, Layer);
            if (ACIColorIndex != 256)
                dxf.Pair(62, ACIColorIndex);
        }
    }

    public class DXF2dPolylineClass : Entity
    {
        private readonly double[] points;

        // points: x,y pairs.
        public DXF2dPolylineClass(double[] points) { this.points = (double[])points.Clone(); }

        public bool IsClosed { get; set; }

        internal override void Write(DxfWriter dxf)
        {
            WriteCommon(dxf, "POLYLINE");
            dxf.Pair(66, 1);
            dxf.Point(10, 0, 0, 0);
            dxf.Pair(70, IsClosed ? 1 : 0);
            for (int i = 0; i + 1 < points.Length; i += 2)
            {
                dxf.Pair(0, "VERTEX");
                dxf.Pair(8, Layer);
                dxf.Point(10, points[i], points[i + 1], 0);
            }
            dxf.Pair(0, "SEQEND");
            dxf.Pair(8, Layer);
        }
    }

    public class DXFTextClass : Entity
    {
        private readonly double[] insertionPoint;
        private readonly string text;
        private readonly double height;
        private TextAlignmentOptions? alignment;

        public DXFTextClass(double[] insertionPoint, string text, double height)
        {
            this.insertionPoint = (double[])insertionPoint.Clone();
            this.text = text;
            this.height = height;
        }

        // Degrees, counter-clockwise.
        public double Rotation { get; set; }

        // Unset, the text sits on its baseline from the insertion point (DXF's default).
        public TextAlignmentOptions TextAlignment
        {
            get { return alignment ?? TextAlignmentOptions.BottomLeft; }
            set { alignment = value; }
        }

        public double[] AlignmentPoint { get; set; }

        internal override void Write(DxfWriter dxf)
        {
            WriteCommon(dxf, "TEXT");
            dxf.Point(10, insertionPoint[0], insertionPoint[1], insertionPoint.Length > 2 ? insertionPoint[2] : 0);
            dxf.Pair(40, height);
            dxf.Pair(1, text ?? "");
            if (Rotation != 0)
                dxf.Pair(50, Rotation);
            if (alignment == null)
                return;
            // Group 72 is the horizontal justification (0 left, 2 right), 73 the vertical (1 bottom, 2 middle).
            bool right = alignment == TextAlignmentOptions.BottomRight || alignment == TextAlignmentOptions.TextMiddleRight;
            double[] p = AlignmentPoint ?? insertionPoint;
            dxf.Pair(72, right ? 2 : 0);
            dxf.Point(11, p[0], p[1], p.Length > 2 ? p[2] : 0);
            dxf.Pair(73, alignment == TextAlignmentOptions.TextMiddleRight ? 2 : 1);
        }
    }

    public class DXFObjectClass
    {
        private readonly List<Entity> entities = new List<Entity>();

        public void AddEntity(Entity entity) { entities.Add(entity); }

        // Writes path + ".dxf".
        public void CreateFile(string path)
        {
            var layers = new[] { "0" }.Concat(entities.Select(e => e.Layer))
                .Distinct(System.StringComparer.OrdinalIgnoreCase).ToList();
            using (var dxf = new DxfWriter(path + ".dxf"))
            {
                dxf.Section("HEADER");
                dxf.Pair(9, "$ACADVER");
                dxf.Pair(1, "AC1009");
                dxf.Pair(0, "ENDSEC");

                dxf.Section("TABLES");
                dxf.Table("LTYPE", 1);
                dxf.Pair(0, "LTYPE");
                dxf.Pair(2, "CONTINUOUS");
                dxf.Pair(70, 0);
                dxf.Pair(3, "Solid line");
                dxf.Pair(72, 65);
                dxf.Pair(73, 0);
                dxf.Pair(40, 0.0);
                dxf.Pair(0, "ENDTAB");
                dxf.Table("LAYER", layers.Count);
                foreach (string layer in layers)
                {
                    dxf.Pair(0, "LAYER");
                    dxf.Pair(2, layer);
                    dxf.Pair(70, 0);
                    dxf.Pair(62, 7);
                    dxf.Pair(6, "CONTINUOUS");
                }
                dxf.Pair(0, "ENDTAB");
                dxf.Table("STYLE", 1);
                dxf.Pair(0, "STYLE");
                dxf.Pair(2, "STANDARD");
                dxf.Pair(70, 0);
                dxf.Pair(40, 0.0);
                dxf.Pair(41, 1.0);
                dxf.Pair(50, 0.0);
                dxf.Pair(71, 0);
                dxf.Pair(42, 2.5);
                dxf.Pair(3, "txt");
                dxf.Pair(4, "");
                dxf.Pair(0, "ENDTAB");
                dxf.Pair(0, "ENDSEC");

                dxf.Section("ENTITIES");
                foreach (Entity entity in entities)
                    entity.Write(dxf);
                dxf.Pair(0, "ENDSEC");
                dxf.Pair(0, "EOF");
            }
        }
    }

    // Group code / value lines, numbers in invariant culture.
    internal sealed class DxfWriter : System.IDisposable
    {
        private readonly StreamWriter writer;

        internal DxfWriter(string fileName) { writer = new StreamWriter(fileName, false, System.Text.Encoding.ASCII); }

        internal void Pair(int code, string value) { writer.Write(code.ToString().PadLeft(3) + "\r\n" + value + "\r\n"); }
        internal void Pair(int code, int value) { Pair(code, value.ToString(CultureInfo.InvariantCulture)); }
        internal void Pair(int code, double value) { Pair(code, value.ToString("R", CultureInfo.InvariantCulture)); }

        internal void Point(int code, double x, double y, double z)
        {
            Pair(code, x);
            Pair(code + 10, y);
            Pair(code + 20, z);
        }

        internal void Section(string name) { Pair(0, "SECTION"); Pair(2, name); }
        internal void Table(string name, int count) { Pair(0, "TABLE"); Pair(2, name); Pair(70, count); }

        public void Dispose() { writer.Dispose(); }
    }
}
