/*
 * Runs a 3x3 emotion-matching bingo game on MyCanvas, driven by a per-frame loop hooked to
 * CompositionTarget.Rendering. The first tick builds the sounds, cards, word and background
 * fireflies, and later ticks animate them. The word only advances while every card reports
 * GoodToGo. A correct click plays a praise sound and sends AnimatedFF to the cursor; its arrival
 * flips the card, the flip sends the firefly home and fades the word, and the fade draws a new
 * emotion that rises again. Three face-up cards in a row, column or diagonal latch bingo, which
 * flips that line, fades all cards and resets the board.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using Helper;

namespace Emotions
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Design size of the canvas in pixels. Content_Resized scales against it, and the
        /// fireflies and the full-screen banner are placed within it.
        /// </summary>
        int _startingWidth = 1440;
        int _startingHeight = 900;
        /// <summary>
        /// Last mouse position relative to MyCanvas, updated on every move. A correct click sends
        /// AnimatedFF to this point.
        /// </summary>
        Point cursorpos;
        //The constructor
        public MainPage()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(Content_Resized);
            MouseMove += new MouseEventHandler(MainPage_MouseMove);

            // Each rendered frame runs one game tick, and MaxFrameRate caps that at 24 ticks per
            // second. Every per-tick speed below is therefore per frame at that rate or less.
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
            Application.Current.Host.Settings.MaxFrameRate = 24;
        }


        //The event handlers
        void MainPage_MouseMove(object sender, MouseEventArgs e)
        {
            cursorpos = e.GetPosition(MyCanvas);
        }

        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            gameloop_tick();
        }

        //Class vars
        bool CanvasLoaded = false;
        long tickcount = 0;
        List<Card> cards = new List<Card>();
        /// <summary>
        /// Emotions already used as the target word since the last Reset. SetRandomEmotion skips
        /// these, so no emotion repeats within a round.
        /// </summary>
        List<Word.enEmotion> emotionsdrawn = new List<Word.enEmotion>();
        List<bgfirefly> bgfireflies = new List<bgfirefly>();

        /// <summary>
        /// The card whose correct click is waiting for AnimatedFF to arrive.
        /// AnimatedFF_FlyToComplete flips it.
        /// </summary>
        Card selectedcard;
        Word curword;
        Sound tryagain;
        Sound foundsound1;
        Sound foundsound2;
        Sound foundsound3;
        Sound bingosound;
        Sound findsound;
        

        /// <summary>
        /// Removes the old cards from the canvas and builds a fresh 3x3 grid. Each card starts
        /// invisible, fades in after a 30-tick pause and flips after a 60-tick pause, so every
        /// round opens with a reveal. Clearing emotionsdrawn lets all nine emotions be drawn again.
        /// </summary>
        void Reset()
        {
            emotionsdrawn.Clear();
            emotionsdrawn = new List<Word.enEmotion>();
            foreach (Card c in cards)
            {
                MyCanvas.Children.Remove(c);
            }
            cards.Clear();
            cards.TrimExcess();

            double start_posx = 100;
            double start_posy = 100;
            // The outer loop steps along x and the inner loop along y. Row r, col c sits at x =
            // 100 + 250(r-1), y = 100 + 210(c-1), so row 2, col 3 lands at (350, 520).
            for (int row = 1; row <= 3; row++)
            {
                for (int col = 1; col <= 3; col++)
                {
                    Card c = new Card((int)start_posx, (int)start_posy, MyCanvas);
                    c.CardClicked += new Card.HandleCardClicked(newcard_CardClicked);
                    c.CardFlipped += new Card.HandleCardFlipped(newcard_CardFlipped);
                    c.Row = row;
                    c.Col = col;
                    cards.Add(c);
                    start_posy += 150 + 60;
                }
                start_posy = 100;
                start_posx += 150 + 100;
            }

            // Nine distinct numbers from 1 to 9 form a shuffled order, so each card gets a
            // different image.
            List<int> imagenumbers = Utils.DistinctRandomNumbers(9, 1, 9);
            int pos = 0;
            foreach (Card c in cards)
            {
                c.CardOpacity = 0;
                c.SetImage(imagenumbers[pos], true);
                c.FlipPauseTickCount = 60;
                c.FadeInPauseTickCount = 30;
                c.IsFadingIn = true;
                c.IsFlipping = true;
                pos++;
            }

            bingo = false;
        }

        /// <summary>
        /// Runs once, from the first game tick, after the canvas exists. Reset must run before the
        /// word is made, and the word must exist before SetRandomEmotion writes its emotion and
        /// builds findsound. The word starts at y=1000, below the design height, and rises into
        /// view.
        /// </summary>
        void LoadCanvas()
        {
            tryagain = new Sound("sounds/tryagain.mp3", MyCanvas);
            foundsound1 = new Sound("sounds/youfoundit.mp3", MyCanvas);
            foundsound2 = new Sound("sounds/YouMatchedItYea.mp3", MyCanvas);
            foundsound3 = new Sound("sounds/GreatMatchingYouDidIt.mp3", MyCanvas);
            bingosound = new Sound("sounds/bingo.mp3", MyCanvas);
            // The three praise sounds share one end handler, which acts only once bingo has been
            // latched.
            foundsound1.GetMediaElement().MediaEnded += new RoutedEventHandler(YouFoundIt_MediaEnded);
            foundsound2.GetMediaElement().MediaEnded += new RoutedEventHandler(YouFoundIt_MediaEnded);
            foundsound3.GetMediaElement().MediaEnded += new RoutedEventHandler(YouFoundIt_MediaEnded);
            bingosound.GetMediaElement().MediaEnded += new RoutedEventHandler(Bingo_MediaEnded);

            Reset();
            curword = new Word(1000, 1000, MyCanvas);
            curword.FadeOutDone += new Word.HandleFadeOutDone(curword_FadeOutDone);
            curword.MoveUpDone += new Word.HandleMoveUpDone(curword_MoveUpDone);
            curword.IsMovingUp = true;
            curword.MouseLeftButtonDown += new MouseButtonEventHandler(curword_MouseLeftButtonDown);
            SetRandomEmotion();
            AnimatedFF.FlyToComplete += new FireFly.HandleFlyToComplete(AnimatedFF_FlyToComplete);

            // Creates 51 background fireflies (0 through 50 inclusive) spread across the bottom
            // band, y 650 to 800.
            for (int cnt = 0; cnt <= 50; cnt++)
            {
                bgfirefly ff = new bgfirefly(Utils.RandomNumber(10, _startingWidth), Utils.RandomNumber(650, 800), MyCanvas);
                bgfireflies.Add(ff);
            }
            CanvasLoaded = true;
        }

        void curword_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            findsound.Play();
        }

        /// <summary>
        /// Fires when the rising word reaches its place. It announces the new emotion unless the
        /// round has already hit bingo.
        /// </summary>
        void curword_MoveUpDone()
        {
            if (bingo) return;
            findsound.Play();
        }

        /// <summary>
        /// Last step of the bingo sequence: once the bingo sound ends, every card fades out.
        /// gameloop_tick then resets the board when all their opacities fall below zero.
        /// </summary>
        void Bingo_MediaEnded(object sender, RoutedEventArgs e)
        {
            foreach (Card c in cards)
            {
                c.IsFadingOut = true;
            }
        }

        void YouFoundIt_MediaEnded(object sender, RoutedEventArgs e)
        {
            if (bingo)
            {
                AnimatedFF.FlyToLocation(new Point(1000, 300), true);
                bingosound.Play();
            }
        }

        /// <summary>
        /// Continues the chain after a match. The faded word takes a new emotion, returns to full
        /// opacity at y=1000 and rises again, with findsound replaced to match.
        /// </summary>
        void curword_FadeOutDone()
        {
            SetRandomEmotion();
            curword.Opacity = 1;
            curword.PosY = 1000;
            curword.IsMovingUp = true;
        }

        /// <summary>
        /// A flipped card sends AnimatedFF back to (60, 60). The word fades only if it has already
        /// risen to y 500 or higher.
        /// </summary>
        void newcard_CardFlipped()
        {
            AnimatedFF.FlyToLocation(new Point(60, 60), false);
            if (curword.PosY <= 500)
                curword.IsFadingOut = true;
        }

        /// <summary>
        /// During bingo the firefly keeps picking new points with x from 1000 to 1400, so it hovers
        /// on the right until the reset. Otherwise, its arrival at the cursor flips the matched
        /// card.
        /// </summary>
        void AnimatedFF_FlyToComplete()
        {
            if (bingo)
            {
                AnimatedFF.FlyToLocation(new Point(Utils.RandomNumber(1000, 1400), 300), true);
            }
            else
                selectedcard.IsFlipping = true;
        }

        /// <summary>
        /// Ignores clicks while the firefly is flying, while the word is still rising, or on a card
        /// already face-up. A wrong card shakes the card that holds the current emotion. A right
        /// card plays one of three praise sounds at random and starts the fly-to-cursor chain.
        /// </summary>
        void newcard_CardClicked(Card card)
        {
          
           

            if (AnimatedFF.IsFlyingToLocation) return;
            if (curword.IsMovingUp) return;
            if (card.IsFlipped) return;


            if (card.Emotion != curword.Emotion)
            {
                //Shake the card that matches the current word
                foreach (Card c in cards)
                {
                    // Stops without shaking anything if a card listed before the matching one is
                    // still flipping.
                    if (c.IsFlipping) return;
                    if (c.Emotion == curword.Emotion)
                    {
                        c.IsShaking = true;
                        tryagain.Play();
                        break;
                    }
                }
            }
            else
            {
                findsound.Stop();
                // RandomNumber is inclusive at both ends, so 1, 2 and 3 are equally likely.
                switch (Utils.RandomNumber(1, 3))
                {
                    case 1:
                        foundsound1.Play();
                        break;
                    case 2:
                        foundsound2.Play();
                        break;
                    case 3:
                        foundsound3.Play();
                        break;
                }
                
                
                selectedcard = card;
                AnimatedFF.FlyToLocation(cursorpos, true);
            }
        }
        
        bool bingo = false;
        /// <summary>
        /// Per-frame driver. The animations above the GoodToGo check run every tick. Everything
        /// after it, including the word, the bingo check and the banner, waits until all cards are
        /// settled.
        /// </summary>
        void gameloop_tick()
        {
            tickcount++;

            if (!CanvasLoaded)
            {
                LoadCanvas();
                return;
            }

            foreach (bgfirefly ff in bgfireflies)
            {
                ff.DoMove();
            }



            AnimatedFF.DoFly();
            foreach (Card c in cards)
            {
                if (c.IsFlipping) c.DoFlip(10);
                if (c.IsShaking) c.DoShake();
                if (c.IsFadingIn) c.DoFadeIn();
                if (c.IsFadingOut) c.DoFadeOut();
            }

            foreach (Card c in cards)
            {
                if (!c.GoodToGo)
                {
                    return; //wait until all cards are ok
                }
            }
           
            // bingo latches true here and only Reset clears it.
            if (HasBingo() && !bingo)
            {
               bingo = true;
            }
           
            //fade out word and replace
            if (curword.IsMovingUp && (!bingo || curword.Emotion == Word.enEmotion.bingo))
                curword.DoMoveUp();

            if (curword.IsFadingOut) 
                curword.DoFadeOut();

            // The bingo display waits until no praise sound is playing. Cards on the winning line
            // keep flipping at speed 20. pausedone stays false only when every card's opacity has
            // dropped below zero after the fade-out, and then a new round starts.
            if (bingo && !foundsound1.IsPlaying && !foundsound2.IsPlaying && !foundsound3.IsPlaying)
            {
                if (curword.Emotion != Word.enEmotion.bingo)
                    curword.Emotion = Word.enEmotion.bingo;

                bool pausedone = false;
                foreach (Card c in cards)
                {
                    if (c.HasBingo)
                    {
                        c.DoFlip(20);
                    }
                    if (c.CardOpacity >= 0) pausedone = true;
                }
                if (!pausedone)
                {
                    Reset();
                }
            }

            DoFullScreenDropDown();
        }


        /// <summary>
        /// Draws emotion values 0 to 8 until it finds one not yet in emotionsdrawn, then loads the
        /// matching prompt sound into findsound. There are nine values, so a tenth draw in one
        /// round would never finish; Reset must clear the list first.
        /// </summary>
        void SetRandomEmotion()
        {
            do
            {
                curword.Emotion = (Word.enEmotion)Utils.RandomNumber(0, 8);
            }
            while (emotionsdrawn.Contains(curword.Emotion));
            emotionsdrawn.Add(curword.Emotion);

            switch (curword.Emotion)
            {
                case Word.enEmotion.angry: findsound = new Sound("sounds/findangry.mp3", MyCanvas);
                    break;
                case Word.enEmotion.ashamed: findsound = new Sound("sounds/findashamed.mp3", MyCanvas);
                    break;
                case Word.enEmotion.disgusted: findsound = new Sound("sounds/finddisgusted.mp3", MyCanvas);
                    break;
                case Word.enEmotion.sad: findsound = new Sound("sounds/findsad.mp3", MyCanvas);
                    break;
                case Word.enEmotion.scared: findsound = new Sound("sounds/findscared.mp3", MyCanvas);
                    break;
                case Word.enEmotion.serious: findsound = new Sound("sounds/findserious.mp3", MyCanvas);
                    break;
                case Word.enEmotion.suprised: findsound = new Sound("sounds/findsuprised.mp3", MyCanvas);
                    break;
                case Word.enEmotion.upset: findsound = new Sound("sounds/findupset.mp3", MyCanvas);
                    break;
                case Word.enEmotion.happy: findsound = new Sound("sounds/findhappy.mp3", MyCanvas);
                    break;
                
            }
        }

        /// <summary>
        /// Returns the card at the given grid position and marks it HasBingo as a side effect.
        /// Returns null when no card matches.
        /// </summary>
        Card CardFind(int row, int col)
        {
            foreach (Card c in cards)
            {
                if (c.Row == row && c.Col == col)
                {
                    c.HasBingo = true;
                    return c;
                }
            }
            return null;
        }

        void ClearHasBingo()
        {
            foreach (Card c in cards)
            {
                c.HasBingo = false;
            }
        }

        /// <summary>
        /// Checks three rows, then three columns, then both diagonals. Each CardFind marks its
        /// card, and ClearHasBingo wipes the marks before the next line is tested. On a true
        /// result, exactly the three cards of the winning line keep HasBingo, which gameloop_tick
        /// uses to flip them. Because &amp;&amp; stops at the first face-down card, a failed line
        /// may mark fewer than three cards before the wipe.
        /// </summary>
        bool HasBingo()
        {
            if (CardFind(1, 1).IsFlipped && CardFind(1, 2).IsFlipped && CardFind(1, 3).IsFlipped) return true;
            else
            {
                ClearHasBingo();
                if (CardFind(2, 1).IsFlipped && CardFind(2, 2).IsFlipped && CardFind(2, 3).IsFlipped) return true;
                else
                {
                    ClearHasBingo();
                    if (CardFind(3, 1).IsFlipped && CardFind(3, 2).IsFlipped && CardFind(3, 3).IsFlipped) return true;
                    else
                    {
                        ClearHasBingo();
                        if (CardFind(1, 1).IsFlipped && CardFind(2, 1).IsFlipped && CardFind(3, 1).IsFlipped) return true;
                        else
                        {
                            ClearHasBingo();
                            if (CardFind(1, 2).IsFlipped && CardFind(2, 2).IsFlipped && CardFind(3, 2).IsFlipped) return true;
                            else
                            {
                                ClearHasBingo();
                                if (CardFind(1, 3).IsFlipped && CardFind(2, 3).IsFlipped && CardFind(3, 3).IsFlipped) return true;
                                else
                                {
                                    ClearHasBingo();
                                    if (CardFind(1, 1).IsFlipped && CardFind(2, 2).IsFlipped && CardFind(3, 3).IsFlipped) return true;
                                    else
                                    {
                                        ClearHasBingo();
                                        if (CardFind(1, 3).IsFlipped && CardFind(2, 2).IsFlipped && CardFind(3, 1).IsFlipped) return true;
                                        else
                                        {
                                            ClearHasBingo();
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a banner inviting full screen while the host is not in full screen. Both parts are
        /// found on the canvas by tag and text each tick and created on the first call. The label's
        /// Tag holds its creation time. The strip starts at y=-35 and moves down one pixel per tick
        /// until y=-5, which takes 30 ticks. Once 8 seconds have passed it moves up until y=-100,
        /// carrying the label 5 px right of and 7 px below its corner.
        /// </summary>
        void DoFullScreenDropDown()
        {
            if (Application.Current.Host.Content.IsFullScreen) return;

            VectorShape dropback = null;
            TextBlock lblfullscreen = null;
            foreach (object child in MyCanvas.Children)
            {
                if (child is VectorShape)
                {
                    if (((VectorShape)child).Tag == "dropback")
                    {
                        dropback = (VectorShape)child;
                    }
                }
                else
                    if (child is TextBlock)
                    {
                        if (((TextBlock)child).Text == "Click here for full screen mode. All right clicks and keystrokes will be disabled.")
                        {
                            lblfullscreen = (TextBlock)child;
                        }
                    }
            }

            if (dropback == null)
            {
                // A 605 by 35 strip centred for a 600-pixel width: x = 1440/2 - 300 - 2 = 418.
                dropback = new VectorShape(600 + 5, 30 + 5, _startingWidth / 2 - (600 / 2) - 2, -35, VectorShape.enShape.rectangle);
                dropback.FillColor = Color.FromArgb(255, 255, 221, 86);
                dropback.StrokeThickness = 1.0;
                dropback.Tag = "dropback";
                dropback.zIndex = 1000;
                MyCanvas.Children.Add(dropback);
            }

            if (lblfullscreen == null)
            {
                lblfullscreen = new TextBlock();
                lblfullscreen.FontSize = 15;
                lblfullscreen.Text = "Click here for full screen mode. All right clicks and keystrokes will be disabled.";
                lblfullscreen.SetValue(Canvas.ZIndexProperty, 1000 + 1);
                lblfullscreen.Cursor = Cursors.Hand;
                lblfullscreen.MouseLeftButtonDown += new MouseButtonEventHandler(lblfullscreen_MouseLeftButtonDown);
                lblfullscreen.Tag = DateTime.Now;
                MyCanvas.Children.Add(lblfullscreen);
            }

            // A collapsed strip means full screen was requested through the label, so nothing
            // moves any more.
            if (dropback.Visibility == Visibility.Collapsed) return;

            int direction = 1;
            // The direction flips once 8 seconds in all have passed since the banner came.
            if (((DateTime.Now - ((DateTime)lblfullscreen.Tag)).TotalSeconds) >= 8)
                direction *= -1;

            if ((dropback.PosY < -5 || direction < 0) && dropback.PosY > -100)
            {
                dropback.PosY += direction;

                lblfullscreen.SetValue(Canvas.LeftProperty, dropback.PosX + 5);
                lblfullscreen.SetValue(Canvas.TopProperty, dropback.PosY + 7);
            }
        }
        /// <summary>
        /// Enters full screen and hides both banner parts. They stay collapsed afterwards, so the
        /// banner does not come back after full screen is left.
        /// </summary>
        void lblfullscreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           Application.Current.Host.Content.IsFullScreen = true;
            
            foreach (object child in MyCanvas.Children)
            {
                if (child is VectorShape)
                {
                    if (((VectorShape)child).Tag == "dropback")
                    {
                        ((VectorShape)child).Visibility = Visibility.Collapsed;
                    }
                }
                else
                    if (child is TextBlock)
                    {
                        if (((TextBlock)child).Text == "Click here for full screen mode. All right clicks and keystrokes will be disabled.")
                        {
                            ((TextBlock)child).Visibility = Visibility.Collapsed;
                        }
                    }
            }
        }

        /// <summary>
        /// Stretches the canvas to the host size on each axis separately, so the aspect ratio is
        /// not kept. For example, a 1920 by 900 host gives ScaleX 1.333 and ScaleY 1.
        /// </summary>
        void Content_Resized(object sender, EventArgs e)
        {
            double userheight = Application.Current.Host.Content.ActualHeight;
            double userwidth = Application.Current.Host.Content.ActualWidth;

            CanvasScale.ScaleX = userwidth / _startingWidth;
            CanvasScale.ScaleY = userheight / _startingHeight;
        }
    }
}
