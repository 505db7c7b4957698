/*
 * Stores a window rectangle (x, y, width, height) along with its previous values, all starting at
 * -1. The Update methods copy the current values into the last fields before overwriting them,
 * unless noLastUpdate is true. The UpdateLast methods set the last fields directly.
 */
namespace LanleTor.BaseObjects
{
    public class Position
    {
        public double x = -1;
        public double y = -1;
        public double w = -1;
        public double h = -1;

        /// <summary>
        /// Hold the values from before the most recent update that did not pass noLastUpdate. They
        /// stay -1 until such an update.
        /// </summary>
        public double lastX = -1;
        public double lastY = -1;
        public double lastW = -1;
        public double lastH = -1;

        public void UpdateXY(double x, double y, bool noLastUpdate = false)
        {
            if (!noLastUpdate)
            {
                lastX = this.x; lastY = this.y;
            }
            this.x = x;
            this.y = y;
        }

        public void UpdateWH(double w, double h, bool noLastUpdate = false)
        {
            if (!noLastUpdate)
            {
                lastW = this.w; lastH = this.h;
            }
            this.w = w;
            this.h = h;
        }

        /// <summary>
        /// On a fresh object, Update(10, 20, 300, 200) leaves the last fields at -1. A second
        /// Update then moves 10, 20, 300, 200 into them.
        /// </summary>
        public void Update(double x, double y, double w, double h, bool noLastUpdate = false)
        {
            if (!noLastUpdate)
                UpdateLast(this.x, this.y, this.w, this.h);
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }

        public void UpdateLastXY(double x, double y)
        {
            lastX = x;
            lastY = y;
        }

        public void UpdateLastWH(double w, double h)
        {
            lastW = w;
            lastH = h;
        }

        public void UpdateLast(double x, double y, double w, double h)
        {
            lastX = x;
            lastY = y;
            lastW = w;
            lastH = h;
        }

        public Position () { }

        public Position(double x, double y, double w, double h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }
    }
}
