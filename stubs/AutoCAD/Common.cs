// A plain stand-in for the CAD host: the drawing objects of AutoCAD's COM interop
// (Autodesk.AutoCAD.Interop.Common), with only the members the program calls. What is added to a
// space or block is kept there and hands back what it was given; what only AutoCAD can answer
// (intersections, regions, selection by window or fence, plotting) gives an empty answer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Interop.Common
{
    public enum ACAD_COLOR { acRed = 1, acYellow = 2, acGreen = 3, acBlue = 5, acMagenta = 6, acByLayer = 256 }

    public enum ACAD_LWEIGHT { acLnWt000 = 0 }

    public enum AcSelect { acSelectionSetCrossing = 1, acSelectionSetFence = 4 }

    public enum AcExtendOption { acExtendNone = 0 }

    public class AcadAcCmColor
    {
        /// <summary>
        /// SetRGB keeps nothing in this stub, so the colour never holds the values given, unlike
        /// AutoCAD, where it sets the colour's red, green and blue.
        /// </summary>
        public void SetRGB(int red, int green, int blue) { }
    }

    public abstract class AcadEntity
    {
        private static int lastHandle;
        internal AcadBlock Owner;

        public string Handle { get; } = (++lastHandle).ToString("X");
        public ACAD_COLOR color { get; set; } = ACAD_COLOR.acByLayer;
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Update does nothing here, while AutoCAD redraws the entity with it.
        /// </summary>
        public void Update() { }
        public void Delete() { Owner?.Entities.Remove(this); }

        // Only AutoCAD computes intersections: the answer is always "no intersection".
        public object IntersectWith(object intersectObject, AcExtendOption option) { return new double[0]; }

        internal static double[] Copy(object point) { return (double[])((double[])point).Clone(); }
    }

    public interface IAcadLWPolyline
    {
        object Coordinates { get; }
        object IntersectWith(object intersectObject, AcExtendOption option);
    }

    public class AcadLWPolyline : AcadEntity, IAcadLWPolyline
    {
        private List<double> coordinates;

        internal AcadLWPolyline(object vertices) { coordinates = Copy(vertices).ToList(); }

        public object Coordinates => coordinates.ToArray();
        public double Elevation { get; set; }
        public bool Closed { get; set; }

        public void AddVertex(int index, object point)
        {
            double[] p = (double[])point;
            coordinates.InsertRange(2 * index, new[] { p[0], p[1] });
        }

        // One line per segment, added to the polyline's space, as AutoCAD's Explode does.
        public object Explode()
        {
            int n = coordinates.Count / 2;
            var lines = new List<object>();
            for (int i = 0; i < (Closed ? n : n - 1); i++)
            {
                int j = (i + 1) % n;
                lines.Add(Owner.AddLine(new[] { coordinates[2 * i], coordinates[2 * i + 1], Elevation },
                                        new[] { coordinates[2 * j], coordinates[2 * j + 1], Elevation }));
            }
            return lines.ToArray();
        }

        public void GetBoundingBox(out object minPoint, out object maxPoint)
        {
            var xs = coordinates.Where((v, i) => i % 2 == 0).ToList();
            var ys = coordinates.Where((v, i) => i % 2 == 1).ToList();
            minPoint = new[] { xs.Min(), ys.Min(), Elevation };
            maxPoint = new[] { xs.Max(), ys.Max(), Elevation };
        }
    }

    public class Acad3DPolyline : AcadEntity
    {
        private double[] coordinates;

        internal Acad3DPolyline(object vertices) { coordinates = Copy(vertices); }

        public object Coordinates => coordinates.Clone();

        public void Move(object fromPoint, object toPoint)
        {
            double[] a = (double[])fromPoint, b = (double[])toPoint;
            for (int i = 0; i < coordinates.Length; i++)
                coordinates[i] += b[i % 3] - a[i % 3];
        }

        // Turns every vertex by angle (radians) about the axis from point1 to point2.
        public void Rotate3D(object point1, object point2, double angle)
        {
            double[] o = (double[])point1, q = (double[])point2;
            double[] u = { q[0] - o[0], q[1] - o[1], q[2] - o[2] };
            double len = Math.Sqrt(u[0] * u[0] + u[1] * u[1] + u[2] * u[2]);
            for (int k = 0; k < 3; k++) u[k] /= len;
            double c = Math.Cos(angle), s = Math.Sin(angle);
            for (int i = 0; i < coordinates.Length; i += 3)
            {
                double x = coordinates[i] - o[0], y = coordinates[i + 1] - o[1], z = coordinates[i + 2] - o[2];
                double d = (u[0] * x + u[1] * y + u[2] * z) * (1 - c);
                coordinates[i] = o[0] + x * c + (u[1] * z - u[2] * y) * s + u[0] * d;
                coordinates[i + 1] = o[1] + y * c + (u[2] * x - u[0] * z) * s + u[1] * d;
                coordinates[i + 2] = o[2] + z * c + (u[0] * y - u[1] * x) * s + u[2] * d;
            }
        }
    }

    public class AcadLine : AcadEntity
    {
        private readonly double[] start, end;

        internal AcadLine(object startPoint, object endPoint) { start = Copy(startPoint); end = Copy(endPoint); }

        public object StartPoint => start.Clone();
        public object EndPoint => end.Clone();
    }

    public class AcadText : AcadEntity
    {
        // The text keeps no position that the program reads back, so turning it changes nothing.
        public void Rotate(object basePoint, double rotationAngle) { }
    }

    public class AcadRay : AcadEntity { }

    public class AcadXline : AcadEntity { }

    public class AcadPoint : AcadEntity { }

    public class AcadBlockReference : AcadEntity { }

    public class AcadRegion : AcadEntity
    {
        /// <summary>
        /// Area is always 0 here, while AutoCAD computes the region's area.
        /// </summary>
        public double Area { get; }
    }

    public class AcadBlock
    {
        internal readonly List<AcadEntity> Entities = new List<AcadEntity>();

        internal AcadBlock(string name) { Name = name; }

        public string Name { get; }

        internal T Keep<T>(T entity) where T : AcadEntity
        {
            entity.Owner = this;
            Entities.Add(entity);
            return entity;
        }

        public AcadLWPolyline AddLightWeightPolyline(object verticesList) { return Keep(new AcadLWPolyline(verticesList)); }
        public AcadLine AddLine(object startPoint, object endPoint) { return Keep(new AcadLine(startPoint, endPoint)); }
        /// <summary>
        /// The text string, insertion point and height are dropped here, unlike AutoCAD, which
        /// builds the text from them; only an empty text entity is kept.
        /// </summary>
        public AcadText AddText(string textString, object insertionPoint, double height) { return Keep(new AcadText()); }
    }

    public interface IAcadModelSpace
    {
        AcadLWPolyline AddLightWeightPolyline(object verticesList);
        AcadXline AddXline(object point1, object point2);
        AcadRay AddRay(object point1, object point2);
        object AddRegion(object objectList);
    }

    public class AcadModelSpace : AcadBlock, IAcadModelSpace
    {
        internal AcadModelSpace() : base("*Model_Space") { }

        public Acad3DPolyline Add3DPoly(object pointsArray) { return Keep(new Acad3DPolyline(pointsArray)); }
        /// <summary>
        /// Both points are ignored here, while AutoCAD places the construction line through them;
        /// AddRay below drops its points the same way.
        /// </summary>
        public AcadXline AddXline(object point1, object point2) { return Keep(new AcadXline()); }
        public AcadRay AddRay(object point1, object point2) { return Keep(new AcadRay()); }

        // Only AutoCAD builds regions: no region is made.
        public object AddRegion(object objectList) { return new object[0]; }

        /// <summary>
        /// Position, block name, scales and rotation are all ignored in this stub, while AutoCAD
        /// applies them to the reference it inserts.
        /// </summary>
        public AcadBlockReference InsertBlock(object insertionPoint, string name, double xScale, double yScale, double zScale, double rotation, object password)
        {
            return Keep(new AcadBlockReference());
        }
    }

    // Item takes a position or a name (compared without case, as AutoCAD does); an unknown name throws.
    internal static class Named
    {
        internal static T Item<T>(List<T> items, object index, Func<T, string> name) where T : class
        {
            if (!(index is string key))
                return items[Convert.ToInt32(index)];
            return items.FirstOrDefault(i => string.Equals(name(i), key, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("Key not found: " + key);
        }
    }

    public class AcadBlocks : IEnumerable
    {
        private readonly List<AcadBlock> blocks = new List<AcadBlock>();

        /// <summary>
        /// The insertion point is ignored here, whereas AutoCAD makes it the new block's base
        /// point.
        /// </summary>
        public AcadBlock Add(object insertionPoint, string name)
        {
            AcadBlock block = blocks.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
            if (block == null)
                blocks.Add(block = new AcadBlock(name));
            return block;
        }

        public IEnumerator GetEnumerator() { return blocks.ToArray().GetEnumerator(); }
    }

    public class AcadLayer
    {
        internal AcadLayer(string name) { Name = name; }

        public string Name { get; }
        public bool LayerOn { get; set; } = true;
        public string Linetype { get; set; } = "CONTINUOUS";
        public ACAD_LWEIGHT Lineweight { get; set; }
        public AcadAcCmColor TrueColor { get; set; }
    }

    public class AcadLayers : IEnumerable
    {
        private readonly List<AcadLayer> layers = new List<AcadLayer>();

        public AcadLayer Item(object index) { return Named.Item(layers, index, l => l.Name); }

        // As in AutoCAD, adding a name that exists hands back the existing layer.
        public AcadLayer Add(string name)
        {
            AcadLayer layer = layers.FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
            if (layer == null)
                layers.Add(layer = new AcadLayer(name));
            return layer;
        }

        public IEnumerator GetEnumerator() { return layers.ToArray().GetEnumerator(); }
    }

    public class AcadLayout
    {
        private readonly List<AcadLayout> owner;

        internal AcadLayout(List<AcadLayout> owner, string name) { this.owner = owner; Name = name; }

        public string Name { get; }

        // As in AutoCAD, a layout that is already deleted cannot be deleted again.
        public void Delete()
        {
            // Any layout can be removed here, even Model, which AutoCAD refuses to delete.
            if (!owner.Remove(this))
                throw new InvalidOperationException("Object was erased: " + Name);
        }
    }

    public class AcadLayouts : IEnumerable
    {
        private readonly List<AcadLayout> layouts = new List<AcadLayout>();

        internal AcadLayouts() { Add("Model"); Add("Layout1"); }

        public AcadLayout Add(string name)
        {
            var layout = new AcadLayout(layouts, name);
            layouts.Add(layout);
            return layout;
        }

        // Enumerates a snapshot, so layouts may be added and deleted while it runs.
        public IEnumerator GetEnumerator() { return layouts.ToArray().GetEnumerator(); }
    }

    public class AcadPlot
    {
        /// <summary>
        /// The layout list is ignored in this stub, while AutoCAD plots just those layouts.
        /// </summary>
        public void SetLayoutsToPlot(object layoutList) { }

        // Only AutoCAD plots: nothing is written and the plot reports failure.
        public bool PlotToFile(string plotFile, object plotConfig) { return false; }
    }

    public class AcadSelectionSet : IEnumerable
    {
        private readonly List<AcadSelectionSet> owner;
        private readonly List<AcadEntity> items = new List<AcadEntity>();

        internal AcadSelectionSet(List<AcadSelectionSet> owner, string name) { this.owner = owner; Name = name; }

        internal string Name { get; }
        public int Count => items.Count;
        public AcadEntity Item(object index) { return items[Convert.ToInt32(index)]; }

        // Selecting by window or fence needs AutoCAD's display: nothing is selected.
        public void Select(AcSelect mode, object point1, object point2, object filterType, object filterData) { }
        public void SelectByPolygon(AcSelect mode, object pointsList, object filterType, object filterData) { }

        public void AddItems(object items)
        {
            foreach (AcadEntity e in (Array)items)
                if (!this.items.Contains(e))
                    this.items.Add(e);
        }

        public void RemoveItems(object items)
        {
            foreach (AcadEntity e in (Array)items)
                this.items.Remove(e);
        }

        public void Clear() { items.Clear(); }
        public void Delete() { owner.Remove(this); }
        public IEnumerator GetEnumerator() { return items.ToArray().GetEnumerator(); }
    }

    public class AcadSelectionSets
    {
        private readonly List<AcadSelectionSet> sets = new List<AcadSelectionSet>();

        public AcadSelectionSet Item(object index) { return Named.Item(sets, index, s => s.Name); }

        // As in AutoCAD, a name that is still in use cannot be added again.
        public AcadSelectionSet Add(string name)
        {
            if (sets.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException("Duplicate selection set name: " + name);
            var set = new AcadSelectionSet(sets, name);
            sets.Add(set);
            return set;
        }
    }
}
