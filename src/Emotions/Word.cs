/*
 * Shows an emotion word picture on a Canvas; setting Emotion swaps the picture, and DoMoveUp and
 * DoFadeOut are per-tick steps that raise MoveUpDone or FadeOutDone when they finish.
 */
using Helper;
using System.Windows.Controls;
using System.Windows;

namespace Emotions
{
	public class Word:Sprite
	{
		public delegate void HandleFadeOutDone();
		public event HandleFadeOutDone FadeOutDone;
		public delegate void HandleMoveUpDone();
		public event HandleMoveUpDone MoveUpDone;
		Canvas _pc;
		public enum enEmotion
		{
			angry,
			ashamed,
			disgusted,
			happy,
			sad,
			scared,
			serious,
			suprised,
			upset,
			bingo
		}
		/// <summary>
		/// Each value maps to its own picture file; an assignment reloads the picture even if the
		/// value is unchanged.
		/// </summary>
		public enEmotion Emotion
		{
			get { return _emotion; }
			set { 
				_emotion = value;
				switch (_emotion)
				{
					case enEmotion.angry:
						this.SetImage("images/word_angry.png");
						break;
					case enEmotion.ashamed:
						this.SetImage("images/word_ashamed.png");
						break;
					case enEmotion.disgusted:
						this.SetImage("images/word_disgusted.png");
						break;
					case enEmotion.sad:
						this.SetImage("images/word_sad.png");
						break;
					case enEmotion.scared:
						this.SetImage("images/word_scared.png");
						break;
					case enEmotion.serious:
						this.SetImage("images/word_serious.png");
						break;
					case enEmotion.suprised:
						this.SetImage("images/word_surprised.png");
						break;
					case enEmotion.upset:
						this.SetImage("images/word_upset.png");
						break;
					case enEmotion.happy:
						this.SetImage("images/word_happy.png");
						break;
					case enEmotion.bingo:
						this.SetImage("images/word_bingo.png");
						break;
				}
			}
		}
		enEmotion _emotion;
		
		public bool IsMovingUp = false;
		public bool IsFadingOut = false;

		public Word(int left, int top, Canvas pc)
			: base(413, 78, left, top, "images/word_angry.png")
		{
			pc.Children.Add(this);
			_pc = pc;
			this.Cursor = System.Windows.Input.Cursors.Hand;
		}

		public void DoMoveUp()
		{
			PosY -= 10;
			// Moving up 10 pixels a tick, it stops on the first tick at or above 400, raising
			// MoveUpDone before clearing IsMovingUp.
			if (PosY <= 400)
			{
				MoveUpDone();
				IsMovingUp = false;
			}
		}

		public void DoFadeOut()
		{
			PosY -= 10;
			// At 0.03 a tick the fade from full opacity takes 34 ticks, rising 10 pixels each,
			// about 340 pixels in all.
			Opacity -= 0.03;
			if (Opacity <= 0)
			{
				IsFadingOut = false;
				FadeOutDone();
			}
		}
	}

}
