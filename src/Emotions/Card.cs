/*
 * Shows a game card on a Canvas as a Sprite with a larger VectorShape rectangle behind it as a
 * frame, and steps its flip, shake and fade animations one tick per call. Each Do* method is meant
 * to be called every tick while its Is* flag is set, and it clears that flag when done. The frame
 * shares the card's opacity, projection and rotation, so the two move as one.
 */
using System;
using Helper;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Emotions
{
	public class Card:Sprite
	{
		public delegate void HandleCardClicked(Card card);
		public event HandleCardClicked CardClicked;

		public delegate void HandleCardFlipped();
		public event HandleCardFlipped CardFlipped;

		public bool IsFlipping = false;
		public bool IsShaking = false;
		public bool IsFlipped = false;
		public bool IsFadingIn = false;
		public bool IsFadingOut = false;
		public Word.enEmotion Emotion = Word.enEmotion.angry;
		public bool HasBingo = false;
		public bool GoodToGo = false;
		public Canvas ParentCanvas;
		public int Row;
		public int Col;

		double _ry = 0;
		bool _onback = false;
		bool _flipped = false;
		PlaneProjection proj = new PlaneProjection();
		Helper.VectorShape _backrect;
		int _imageindex = 0;
		double _angle = 0;
		double _angleaddvalue = 5;
		int _shakecount=0;
		int _fliptickcount = 0;
		int _flippausetickcount = 0;

		int _fadeintickcount = 0;
		int _fadeinpausetickcount = 0;
		public Card(int left, int top, Canvas pc)
			: base(218, 175, left, top, "images/cardback.png")
		{
			this.Cursor = System.Windows.Input.Cursors.Hand;
			this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Card_MouseLeftButtonDown);
			// The frame is 18 pixels larger each way and offset 9 up and left, giving a 9-pixel
			// border (218+18=236, 175+18=193), drawn one z-index below the card.
			_backrect = new Helper.VectorShape(236, 193, (int)PosX - 9, (int)PosY - 9, Helper.VectorShape.enShape.rectangle);
			ParentCanvas = pc;
			_backrect.zIndex = this.zIndex - 1;
			pc.Children.Add(this);
			pc.Children.Add(_backrect);
		}

		public double CardOpacity
		{
			set
			{
				this.Opacity = value;
				_backrect.Opacity = value;
			}
			get
			{
				return this.Opacity;
			}
		}

		public void DoFadeIn()
		{
			_fadeintickcount++;
			// A pause of 5 makes the first 4 calls after setting FadeInPauseTickCount return
			// early; fading starts on the fifth call, then rises 0.05 a tick, so it takes 20 ticks
			// to reach full opacity.
			if ((_fadeinpausetickcount > 0) && (_fadeintickcount < _fadeinpausetickcount)) return;
			CardOpacity += 0.05;
			if (this.Opacity >= 1)
			{
				IsFadingIn = false;
			}
		}

		public void DoFadeOut()
		{
			CardOpacity -= 0.05;
			if (this.Opacity <= 0)
			{
				IsFadingOut = false;
			}
		}

		public int FadeInPauseTickCount
		{
			set { _fadeinpausetickcount = value; _fadeintickcount = 0; }
			get { return _fadeinpausetickcount; }
		}
		public int FlipPauseTickCount
		{
			set { _flippausetickcount = value; _fliptickcount = 0; }
			get { return _flippausetickcount; }
		}

		void Card_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			CardClicked(this);
		}

		public void ResetFlip()
		{
			_ry = 0;
		}
		public void DoFlip(int speed)
		{
			_fliptickcount++;
			if ((_flippausetickcount > 0) && (_fliptickcount < _flippausetickcount)) return;
			_ry += speed;
			// Only exact multiples of 90 are caught, so speed should divide 90, e.g. 10 or 15; at
			// 90 the card is edge-on, where the picture is swapped, and at 180 the flip ends.
			if (_ry % 90 == 0)
			{
				if (_ry % 180 == 0)
				{
					// end
					IsFlipping = false;
					_flipped = false;
					_ry = 0;
				}
				else
				{
					// From _ry 0 face up, reaching 90 shows the back; after SetImage with forload
					// (_ry 180, on back), reaching 270 shows the face.
					_onback = !_onback;
					
					if (!_flipped)
					{
						CardFlipped();
						_flipped = true;
						if (_onback)
						{
							SetImage("images/cardback.png");
							IsFlipped = true;
						}
						else
						{
							SetImage(_imageindex, false);
						}
					}
					
				}
			}
			proj.RotationY = _ry;
			this.Projection = proj;
			_backrect.Projection = proj;
		}

		public void DoShake()
		{
			// The angle moves 5 a tick between +10 and -10, reversing and counting at each
			// extreme; after 10 extremes the next return to 0 ends the shake and makes the step
			// positive again.
			if (Math.Abs(_angle) >= 10)
			{
				_angleaddvalue *= -1;
				_shakecount++;
			}
			if (_shakecount >= 10 &&(_angle==0))
			{
				IsShaking = false;
				_angleaddvalue = Math.Abs(_angleaddvalue);
				_shakecount = 0;
				ResetRotate();
				_backrect.ResetRotate();
				return;
			}
			
			_angle += _angleaddvalue;
			Rotate((int)_angle);
			_backrect.Rotate((int)_angle);
		}

		public void SetImage(int imageindex, bool forload)
		{
			_imageindex = imageindex;
			int rand = Utils.RandomNumber(1, 2);
			// The index-to-emotion mapping follows this switch, not the enum order; an index
			// outside 1 to 9 leaves Emotion unchanged.
			switch (imageindex)
			{
				case 1:
					if (!forload) SetImage("images/angry"+rand.ToString()+".png");
					Emotion = Word.enEmotion.angry;
					break;
				case 2:
					if (!forload) SetImage("images/ashamed" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.ashamed;
					break;
				case 3:
					if (!forload) SetImage("images/disgusted" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.disgusted;
					break;
				case 4:
					if (!forload) SetImage("images/happy" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.happy;
					break;
				case 5:
					if (!forload) SetImage("images/serious" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.serious;
					break;
				case 6:
					if (!forload) SetImage("images/upset" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.upset;
					break;
				case 7:
					if (!forload) SetImage("images/sad" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.sad;
					break;
				case 8:
					if (!forload) SetImage("images/scared" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.scared;
					break;
				case 9:
					if (!forload) SetImage("images/suprised" + rand.ToString() + ".png");
					Emotion = Word.enEmotion.suprised;
					break;
			}
			// GoodToGo turns true only once a face picture is set.
			if (forload)
			{
				_onback = true;
				_ry = 180;
				GoodToGo = false;
			}
			else
			{
				GoodToGo = true;
			}
		}
	}

}
