/*
 * Animates a firefly control placed on a Canvas: each DoFly call swaps between two frames, tilts
 * it, pulses its light, moves sparkle sprites, and either hovers it up and down or advances a
 * flight started by FlyToLocation. A flight moves along a fixed angle in up to 21 small steps per
 * tick, dropping dust sprites into the parent Canvas. It ends within 5 pixels of the target,
 * optionally raising FlyToComplete.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Helper;
using System.Collections.Generic;

namespace Emotions
{
    public partial class FireFly : UserControl
    {
        public double SpeedX = 1;
        public double SpeedY = 1;
		public bool IsFlyingToLocation = false;
		private double _hoveraddvalue = 1;
		private double _hoverrotatevalue = 0.5;
		private RotateTransform _rotatetransform = new RotateTransform();
		private int _tickcount = 0;
		private bool _raisecompleteevent=false;
		public delegate void HandleFlyToComplete();
		public event HandleFlyToComplete FlyToComplete;
		List<Sprite> sparkles = new List<Sprite>();

		double _starthoverposy;
		Point _destpoint, _startpoint;
		double _moveangle_radians, _moveangle_degrees;
        public FireFly()
        {
            InitializeComponent();
			firefly2.Visibility = Visibility.Collapsed;
			// The hover band starts from the Canvas.Top held at the first tick, so a FireFly placed
			// after construction hovers where it was put, and moves to where each flight ends.
			_starthoverposy = double.NaN;
			this.LayoutRoot.RenderTransform = _rotatetransform;
			this.SetValue(Canvas.ZIndexProperty, 1000);
        }

		public void FlyToLocation(Point location,bool raisecompleteevent)
		{
			_raisecompleteevent = raisecompleteevent;
			// The target is shifted by half the control's size so the firefly's centre, not its
			// corner, lands on the given point.
			_destpoint = new Point(location.X - (this.Width/2), location.Y - (this.Height/2));
			_startpoint = new Point(this.PosX, this.PosY);

			IsFlyingToLocation = true;
			// make it fly to location
			this.MoveAngle = (180 / Math.PI) * Math.Atan2(_destpoint.Y - _startpoint.Y, _destpoint.X - _startpoint.X);
		}

		public static double DegreesToRadians(double degrees)
		{
			return degrees / 360 * 2 * Math.PI;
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
			return (SpeedX * Math.Cos(_moveangle_radians));
		}

		public double getSpeedY()
		{
			return (SpeedY * Math.Sin(_moveangle_radians));
		}

		/// <summary>
		/// Call once per frame; the tilt and glow steps run on every call, the hover only while not flying.
		/// </summary>
		public void DoFly()
		{
			_tickcount++;
			if (firefly1.Visibility == Visibility.Visible)
			{
				firefly1.Visibility = Visibility.Collapsed;
				firefly2.Visibility = Visibility.Visible;
			}
			else
			{
				firefly2.Visibility = Visibility.Collapsed;
				firefly1.Visibility = Visibility.Visible;
			}

			// up and down, only while not flying: a flight starts inside the band, where the
			// hover would push the firefly off its line and past its destination

			if (double.IsNaN(_starthoverposy)) _starthoverposy = PosY;
			// The hover runs in a 10-pixel band below the start position, moving 1 pixel per tick
			// and reversing at either edge.
			if (PosY > _starthoverposy + 10 || PosY < _starthoverposy)
			{
				_hoveraddvalue *= -1;
			}
			if (!IsFlyingToLocation) PosY += _hoveraddvalue;

			if (Math.Abs(_rotatetransform.Angle) >= 2)
			{
				_hoverrotatevalue *= -1;
			}
			_rotatetransform.Angle += _hoverrotatevalue;
			_rotatetransform.Transform(new Point(0,0));

			// The light sweeps between -0.5 and 1.5 at 0.02 a tick, 100 ticks each way.
			if (light.Opacity <= -0.5 || light.Opacity >= 1.5)
			{
				_lightaddvalue *= -1;
			}
			light.Opacity += _lightaddvalue;
			
			if (IsFlyingToLocation)
			{
				// Four dust sprites per tick start at a random point along the bottom of the
				// firefly; the cast requires the parent to be a Canvas.
				for (int i = 0; i <= 3; i++)
				{
					Sprite sp = new Sprite(30, 30, 0, 0, "images/dust" + Utils.RandomNumber(1, 3) + ".png");
					sp.zIndex = Convert.ToInt32(this.GetValue(Canvas.ZIndexProperty));
					sp.PosX = PosX + Utils.RandomNumber(0, 30);
					sp.PosY = PosY + (Height - 20);
					((Canvas)Parent).Children.Add(sp);
					sparkles.Add(sp);
				}

				// Each of the 21 steps advances the sparkles at 1/20 speed, so sparkles move about
				// 1.05 times their normal per-tick amount while the firefly flies.
				for (int i = 0; i <= 20; i++)
				{
					AnimateSparkles(20);
					PosX += this.getSpeedX();
					PosY += this.getSpeedY();

					// With both speeds at 1, each step is 1 pixel long, well inside the 5-pixel
					// arrival radius.
					if (Math.Abs(Utils.GetDistance(new Point(PosX, PosY), _destpoint)) <= 5)
					{
						IsFlyingToLocation = false;
						_starthoverposy = PosY;
						if (_raisecompleteevent) FlyToComplete();
						break;
					}
				}
			}
			else
			{
				AnimateSparkles(1);
			}
		}

		private double _lightaddvalue = -0.02;

		private void AnimateSparkles(int speed)
		{
			List<Sprite> _removesprites = new List<Sprite>();
			foreach (Sprite sp in sparkles)
			{
				// Tag holds each sprite's fall speed, drawn once on its first update; at speed 1 a
				// sprite fades out over 40 ticks (1/0.025).
				if (sp.Tag == null) sp.Tag = Convert.ToDouble(Utils.RandomNumber(1, 10));
				sp.PosY += (Convert.ToDouble(sp.Tag) / speed);
				sp.Opacity -= (0.025 / speed);
				if (sp.Opacity <= 0)
				{
					_removesprites.Add(sp);
				}
			}

			// remove old sprites

			foreach (Sprite sp in _removesprites)
			{
				sparkles.Remove(sp);
				((Canvas)this.Parent).Children.Remove(sp);
			}
			sparkles.TrimExcess();
			_removesprites = null;
		}

		public double PosX
		{
			get { return Convert.ToDouble(GetValue(Canvas.LeftProperty)); }
			set { SetValue(Canvas.LeftProperty, value); }
		}

		public double PosY
		{
			get { return Convert.ToDouble(GetValue(Canvas.TopProperty)); }
			set { SetValue(Canvas.TopProperty, value); }
		}


    }
}
