/*
 * Static helpers sharing one random generator: integers in an inclusive range, distinct draws
 * without repeats, and straight-line distance between two points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Helper
{
    public static class Utils
    {
        /// <summary>
        /// One generator for the whole app, seeded from the clock, so separate calls continue a
        /// single sequence.
        /// </summary>
        private static Random random = new Random((int)DateTime.Now.Ticks);

        /// <summary>
        /// Both bounds are inclusive, so RandomNumber(1, 3) returns 1, 2 or 3.
        /// </summary>
        public static int RandomNumber(int min, int max)
        {
            return random.Next(min, max + 1);
        }

        /// <summary>
        /// Redraws until lengthofarray distinct values exist. It needs max - min + 1 &gt;=
        /// lengthofarray, or the inner loop never ends. For example, (9, 1, 9) yields a shuffle of
        /// 1 to 9.
        /// </summary>
        public static List<int> DistinctRandomNumbers(int lengthofarray, int min, int max)
        {
            List<int> list = new List<int>();
            int rnd = 0;
            for (int i = 0; i <= lengthofarray - 1; i++)
            {
                do
                {
                    rnd = RandomNumber(min, max);
                } while (list.Contains(rnd));
                list.Add(rnd);

            }
            return list;

        }

        /// <summary>
        /// Euclidean distance: (0,0) to (3,4) gives 5.
        /// </summary>
        public static double GetDistance(Point point1, Point point2)
        {
            double xs = point2.X - point1.X;
            double ys = point2.Y - point1.Y;
            return Math.Sqrt(xs * xs + ys * ys);
        }
    }
}
