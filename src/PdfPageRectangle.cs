namespace PdfiumLite
{
    public struct PdfPageRectangle
    {
        public PdfPageRectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The X-coordinate of the upper-left corner of the rectangle.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// The Y-coordinate of the upper-left corner of the rectangle.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the width of the rectangle.
        /// This value can be negative.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the rectangle.
        /// This value can be negative.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Returns true if the x/y pair are contained in (or on) this rectangle
        /// </summary>
        public bool Contains(double x, double y)
        {
            double left, right;
            // Width and Height may be negative, so the edges are ordered first; X 10 with Width -4
            // gives left 6 and right 10.
            SetSmallBig(X, X + Width, out left, out right);
            double top, bottom;
            SetSmallBig(Y, Y + Height, out top, out bottom);
            // Left and top edges count as inside while right and bottom edges do not, so a
            // zero-size rectangle contains no point.
            return x >= left && x < right && y >= top && y < bottom;
        }

        private void SetSmallBig(double value1, double value2, out double small, out double big)
        {
            if (value1 < value2)
            {
                small = value1;
                big = value2;
            }
            else
            {
                small = value2;
                big = value1;
            }
        }

        public override string ToString() => string.Format("X:{0}, Y:{1}, Width:{2}, Height:{3}", X, Y, Width, Height);
    }
}
