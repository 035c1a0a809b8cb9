/*
 * Background spark that drifts along the bottom band of the canvas. It picks a new nearby target
 * whenever it gets close to the current one and shifts its opacity on each call. MainPage calls
 * DoMove on every tick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Helper;

namespace Emotions
{
    public class bgfirefly : Sprite
    {
        private double _moveangle_radians;
        private double _moveangle_degrees;
        private Point _destpoint;
        private Point _startpoint;
        public double SpeedX = 1.0;
        public double SpeedY = 1.0;
        /// <summary>
        /// Per-tick opacity step, chosen from 0.00 to 0.15 in steps of 0.01. A step of zero leaves
        /// the opacity fixed.
        /// </summary>
        private double _opacityaddvalue = Utils.RandomNumber(0, 15) * 0.01;

        public bgfirefly(int left, int top, Canvas pc)
            : base(7, 7, left, top, "images/ffspec.png")
        {
            // Called before any target exists. _destpoint is still (0,0), which DoMove treats as a
            // signal to pick a target, so the firefly gets a heading at once.
            DoMove();
            zIndex = -1000;
            Opacity = 1.0;
            pc.Children.Add(this);
            
        }

        public static double DegreesToRadians(double degrees)
        {
            // Example: 90 degrees gives 0.25 * 2π = π/2.
            return (degrees / 360.0) * 2.0 * Math.PI;
        }

        public double MoveAngle
        {
            get { return _moveangle_degrees; }
            set
            {
                _moveangle_radians = DegreesToRadians(value);
                _moveangle_degrees = value;
            }
        }

        public double getSpeedX()
        {
            return SpeedX * Math.Cos(_moveangle_radians);
        }

        public double getSpeedY()
        {
            return SpeedY * Math.Sin(_moveangle_radians);
        }

        private void SetNewDest(Point location)
        {
            // Offsets by half the 7x7 size (integer 3) so the sprite's centre, not its corner,
            // heads to the point.
            _destpoint = new Point(location.X - GetWidth() / 2, location.Y - GetHeight() / 2);
            _startpoint = new Point(PosX, PosY);
            // Atan2 returns radians; 180 / PI converts them to degrees because MoveAngle
            // converts back to radians internally.
            MoveAngle = (180 / Math.PI) * Math.Atan2(_destpoint.Y - _startpoint.Y, _destpoint.X - _startpoint.X);
        }

        public void DoMove()
        {
            PosX += getSpeedX();
            PosY += getSpeedY();

            //Check boundry
            if (Utils.GetDistance(new Point(PosX, PosY), _destpoint) <= 5.0 || (_destpoint.X == 0 && _destpoint.Y == 0))
            {
                double DestX = 0;
                do
                {
                    DestX = Utils.RandomNumber(10, 1440);
                }
                while (Utils.GetDistance(new Point(PosX, PosY), new Point(DestX, PosY)) > 500.0);
                SetNewDest(new Point(DestX,Utils.RandomNumber(650, 800)));
            }
            // The step's sign flips whenever the opacity's magnitude passes 5, so the value swings
            // back and forth.
            if (Math.Abs(Opacity) > 5.0)
                _opacityaddvalue *= -1.0;
            
            Opacity -= _opacityaddvalue;
        }
    }
}
