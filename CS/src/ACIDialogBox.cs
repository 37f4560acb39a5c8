/*
 * Shows the 255 AutoCAD Colour Index entries as a 16 by 16 grid of swatches and lets a click
 * choose one. GetRGBFromACI computes each colour, both for painting and for the public fields.
 * Select stores the index and its channels, updates the label and repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ColorIndex
{
    /// <summary>
    /// Picks an AutoCAD Colour Index (1 to 255) from the standard palette, computed: 1 to 9 are
    /// the named colours, 10 to 249 run through 24 hues in steps of 15 degrees with five
    /// brightnesses each, full and half saturated, and 250 to 255 are greys.
    /// </summary>
    public class ACIDialogBox : Form
    {
        /// <summary>
        /// Side of one swatch in pixels. The palette is 16 swatches square, so it is 288 by 288.
        /// </summary>
        private const int Cell = 18;
        /// <summary>
        /// Indexed by ACI number. Entry 0 is never read, because indexes below 1 return earlier.
        /// </summary>
        private static readonly int[][] Named = {
            new[] { 0, 0, 0 }, new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 },
            new[] { 0, 0, 255 }, new[] { 255, 0, 255 }, new[] { 255, 255, 255 }, new[] { 128, 128, 128 }, new[] { 192, 192, 192 } };
        /// <summary>
        /// Peak channel value for each brightness step. The step is the index's last digit halved,
        /// so digits 0 and 1 give 255 and digits 8 and 9 give 76.
        /// </summary>
        private static readonly int[] Values = { 255, 204, 153, 127, 76 };
        private static readonly int[] Greys = { 51, 80, 105, 130, 190, 255 };

        private readonly PictureBox palette = new PictureBox();
        private readonly Label lblIndex = new Label();

        public int Color;
        public int R, G, B;

        public ACIDialogBox() : this(7)
        {
        }

        public ACIDialogBox(int current)
        {
            Text = "Select Color";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(16 * Cell + 24, 16 * Cell + 76);
            palette.Location = new Point(12, 12);
            palette.Size = new Size(16 * Cell, 16 * Cell);
            palette.Paint += Palette_Paint;
            palette.MouseClick += Palette_MouseClick;
            lblIndex.Location = new Point(12, 16 * Cell + 24);
            lblIndex.AutoSize = true;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(ClientSize.Width - 174, ClientSize.Height - 34) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(ClientSize.Width - 90, ClientSize.Height - 34) };
            Controls.AddRange(new Control[] { palette, lblIndex, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // Called last so that the label and palette already exist. An index outside 1 to 255
            // shows black and outlines no swatch.
            Select(current);
        }

        /// <summary>
        /// Red, green and blue (elements 0, 1, 2) of an ACI index; indexes outside 1 to 255 give
        /// black.
        /// </summary>
        public static int[] GetRGBFromACI(int index)
        {
            if (index < 1 || index > 255)
                return new[] { 0, 0, 0 };
            if (index < 10)
                return (int[])Named[index].Clone();
            if (index >= 250)
                return new[] { Greys[index - 250], Greys[index - 250], Greys[index - 250] };
            // Integer division groups ten indexes per hue before scaling: 10 to 19 give hue 0, 30
            // to 39 give 30, and 240 to 249 give 345.
            double hue = (index - 10) / 10 * 15;
            int shade = (index % 10) / 2;
            double max = Values[shade];
            // Even indexes are fully saturated, so the other channels are 0. Odd indexes are half
            // saturated, with a floor at half the peak.
            double min = index % 2 == 0 ? 0 : max / 2;
            double[] rgb = new double[3];
            for (int i = 0; i < 3; i++)
            {
                // Distance of this channel's hue (red 0, green 120, blue 240) from the colour's.
                double d = Math.Abs(((hue - 120 * i) % 360 + 540) % 360 - 180);
                // Weight is full within 60 degrees, none beyond 120, and linear between. For index
                // 30 (hue 30, peak 255), red at d 30 gives 255, green at d 90 gives 127.5, which
                // rounds to 128, and blue at d 150 gives 0.
                double weight = d <= 60 ? 1 : d >= 120 ? 0 : (120 - d) / 60;
                rgb[i] = min + (max - min) * weight;
            }
            return new[] { (int)Math.Round(rgb[0]), (int)Math.Round(rgb[1]), (int)Math.Round(rgb[2]) };
        }

        private void Select(int index)
        {
            Color = index;
            int[] rgb = GetRGBFromACI(index);
            R = rgb[0];
            G = rgb[1];
            B = rgb[2];
            lblIndex.Text = "Index color: " + index + "   (" + R + ", " + G + ", " + B + ")";
            palette.Invalidate();
        }

        private void Palette_Paint(object sender, PaintEventArgs e)
        {
            for (int index = 1; index < 256; index++)
            {
                int[] rgb = GetRGBFromACI(index);
                // Column is index mod 16 and row is index div 16, so slot 0 at the top left stays
                // empty. Drawing one pixel short of Cell leaves a gap between swatches.
                Rectangle cell = new Rectangle(index % 16 * Cell, index / 16 * Cell, Cell - 1, Cell - 1);
                // Fully qualified because inside this class the name Color means the int field.
                using (SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2])))
                    e.Graphics.FillRectangle(brush, cell);
                if (index == Color)
                    e.Graphics.DrawRectangle(Pens.Black, cell);
            }
        }

        private void Palette_MouseClick(object sender, MouseEventArgs e)
        {
            // Reverses the painting layout: row times 16 plus column. A click in the empty
            // top-left slot gives 0 and is ignored.
            int index = e.Y / Cell * 16 + e.X / Cell;
            if (index >= 1 && index <= 255)
                Select(index);
        }
    }
}
