/*
 * Plane-geometry helpers that work in degrees: one measures the length and direction of the vector
 * between two points, the other rotates a point about a center.
 */
using System;
using System.Drawing;

namespace Misc
{
    public class Utils
    {
        private static double RAD(double grad)
        {
            return grad * Math.PI / 180;
        }
        private static double GRAD(double rad)
        {
            return rad * 180 / Math.PI;
        }
        /// <summary>
        /// Returns the vector length and writes its angle in degrees through aAngle, with y growing
        /// downward: (1,0) gives 0, (0,1) gives 90, (1,-1) gives -45 and (-1,0) gives -180; a zero
        /// vector returns 0 with angle 0.
        /// </summary>
        private static double GetAngleLen(double xx, double yy, ref double aAngle)
        {
            double tAngle;
            double tc1, ts1;
            double tlen = Math.Sqrt(xx * xx + yy * yy);
            if (tlen == 0)
            {
                aAngle = 0;
                return 0;
            }
            ts1 = -yy / tlen;
            tc1 = xx / tlen;

            tAngle = Math.Asin(Math.Abs(ts1));
            if ((Math.Sign(ts1) > 0) && (Math.Sign(tc1) <= 0)) tAngle = Math.PI - tAngle;
            if ((Math.Sign(ts1) <= 0) && (Math.Sign(tc1) < 0)) tAngle += Math.PI;
            if ((Math.Sign(ts1) < 0) && (Math.Sign(tc1) >= 0)) tAngle = -tAngle;

            aAngle = -GRAD(tAngle);
            return tlen;
        }
        public static double GetAngleLenP(PointF spt, PointF ept, ref double aAngle)
        {
            double xx = ept.X - spt.X;
            double yy = ept.Y - spt.Y;
            return GetAngleLen(xx, yy, ref aAngle);
        }
        public static PointF RotatePoint(PointF aPt, PointF aCenter, double aAngle)
        {
            double s1, c1;
            double quarter;
            float dx;
            s1 = Math.Sin(RAD(aAngle));
            c1 = Math.Cos(RAD(aAngle));
            // Whole degrees select exact sine and cosine for 0, 90, 180 and 270, so right-angle
            // turns carry no rounding error; truncation makes 90.7 snap to 90 as well, and -90
            // maps to 270.
            quarter = (long)aAngle;
            if (quarter < 0) quarter = 360 + quarter;
            if (quarter == 0)
            {
                s1 = 0; c1 = 1;
            }
            if (quarter == 90)
            {
                s1 = 1; c1 = 0;
            }
            if (quarter == 180)
            {
                s1 = 0; c1 = -1;
            }
            if (quarter == 270)
            {
                s1 = -1; c1 = 0;
            }
            // The old X is kept because aPt.X is overwritten before Y is computed; rotating (1,0)
            // by 90 about the origin gives (0,-1).
            dx = aPt.X;
            aPt.X = (float)(c1 * (aPt.X - aCenter.X) + s1 * (aPt.Y - aCenter.Y) + aCenter.X);
            aPt.Y = (float)(c1 * (aPt.Y - aCenter.Y) - s1 * (dx - aCenter.X) + aCenter.Y);
            return aPt;
        }
    }
}
