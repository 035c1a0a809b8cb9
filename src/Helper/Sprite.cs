/*
 * Canvas-positioned image control used as the base for game objects. The constructor parses a XAML
 * template holding an Image with rotate and scale transforms. It applies the template so
 * OnApplyTemplate can capture those parts, and only then loads the image and sets the position;
 * reordering these steps would leave the parts null. Position, layering and opacity are kept in
 * fields and pushed to Canvas attached properties or to the inner image. IntersectsWith tests
 * whether two boxes overlap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace Helper
{
    public class Sprite : Control
    {
        private Image _spriteImage;
        private RotateTransform _rotateTransform;
        private ScaleTransform _scaleTransform;

        /// <summary>
        /// Logical size used for the transform centres and intersection tests. setWidth and
        /// setHeight change it without resizing the image or moving the existing transform centres.
        /// </summary>
        private int _width;
        private int _height;
        private double _posX = 0.0;
        private double _posY = 0.0;
        private int _zIndex;
        private double _Opacity = 1.0;
        /// <summary>
        /// The sprite from the last IntersectsWith call that hit, or null after a miss.
        /// </summary>
        public Sprite LastIntersectSprite;

        private string _spriteTemplate =
                "<ControlTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"" +
                 "                 xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
                "<Image x:Name=\"SpriteImage\">" +
                "   <Image.RenderTransform>" +
                "     <TransformGroup>" +
                    "     <RotateTransform x:Name=\"ImageTransform\">" +
                    "     </RotateTransform>" +
                    "     <ScaleTransform x:Name=\"ImageTransform_Scale\">" +
                    "     </ScaleTransform>" +
                "     </TransformGroup>" +
                "   </Image.RenderTransform>" +
                "</Image>" +
                "</ControlTemplate>" ;


        public Sprite(int width, int height, int left, int top, string image)
        {

            _width = width;
            _height = height;

            //Combine to load XML
            Template = (ControlTemplate)XamlReader.Load(_spriteTemplate);
            ApplyTemplate();
            SetImage(image);
            PosX = left;
            PosY = top;
            
        }


        public void setWidth(int value)
        {
            _width = value;
        }

        public void setHeight(int value)
        {
            _height = value;
        }

        public int GetWidth()
        {
            return _width;
        }

        public int GetHeight()
        {
            return _height;
        }

        /// <summary>
        /// Runs from ApplyTemplate in the constructor. The centres use integer division, so a 7x7
        /// sprite rotates and scales about (3, 3).
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _spriteImage = (Image)GetTemplateChild("SpriteImage");
            _rotateTransform = (RotateTransform)GetTemplateChild("ImageTransform");
            _scaleTransform = (ScaleTransform)GetTemplateChild("ImageTransform_Scale");

            _rotateTransform.CenterX = _width/2;
            _rotateTransform.CenterY = _height/2;
            _scaleTransform.CenterX = _width/2;
            _scaleTransform.CenterY = _height/2;
        }

        /// <summary>
        /// The path is relative to the application package, as in images/ffspec.png.
        /// </summary>
        public void SetImage(string resource)
        {
            Uri uri = new Uri(resource, UriKind.Relative);
            ImageSource image = new BitmapImage(uri);
            _spriteImage.Source = image;
        }

        /// <summary>
        /// Declares its own Opacity, separate from the inherited one. The value is applied to the
        /// inner image rather than the control, and the getter returns the stored field.
        /// </summary>
        public double Opacity
        {
            get
            {
                return _Opacity;
            }

            set
            {
                _Opacity = value;
                _spriteImage.Opacity = value;
            }
        }

        public int zIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                _zIndex = value;
                SetValue(Canvas.ZIndexProperty, _zIndex);
            }
        }

        /// <summary>
        /// The setter writes Canvas.Left, so the sprite only moves when its parent is a Canvas.
        /// </summary>
        public double PosX
        {
            get
            {
                return _posX;
            }
            set
            {
                _posX = value;
                SetValue(Canvas.LeftProperty, _posX);
            }
        }
        
        public double PosY
        {
            get
            {
                return _posY;
            }
            set
            {
                _posY = value;
                SetValue(Canvas.TopProperty, _posY);
            }
        }

        public void Rotate(int angle)
        {
            _rotateTransform.Angle = angle;
            _rotateTransform.Transform(new Point(_width, _height));
        }

        public void ResetRotate()
        {
            _rotateTransform.Angle = 0;
            _rotateTransform.Transform(new Point(_width, _height));
        }

        /// <summary>
        /// Two boxes overlap on an axis when either far edge falls within the other's span. With
        /// this box at 0, width 10, and the other at 5, width 10, xmax 10 lies within [5, 15], so x
        /// matches. With this box at 0, width 100, and the other at 10, width 20, xmax2 30 lies
        /// within [0, 100], so x matches. Both axes must match.
        /// </summary>
        public bool IntersectsWith(Sprite sp)
        {
            double xmax = (PosX + _width);
            double xmax2 = (sp.PosX + sp.GetWidth());
            double ymax = (PosY + _height);
            double ymax2 =(sp.PosY + sp.GetHeight());
            bool xmatch = false;
            bool ymatch = false;
            
            if (xmax >= sp.PosX && xmax <= xmax2)
            {
                xmatch = true;
            }
            if (xmax2 >= PosX && xmax2 <= xmax)
            {
                xmatch = true;
            }

            if (ymax >= sp.PosY && ymax <= ymax2)
            {
                ymatch = true;
            }
            if (ymax2 >= PosY && ymax2 <= ymax)
            {
                ymatch = true;
            }

            if (xmatch && ymatch)
            {
                LastIntersectSprite = sp;
                return true;
            }
            else
            {
                LastIntersectSprite = null;
                return false;
            }
        }
        /// <summary>
        /// Scales about the centre set in OnApplyTemplate, where 1.0 is the original size.
        /// </summary>
        public void Scale(double scalex, double scaley )
        {
            _scaleTransform.ScaleX = scalex;
            _scaleTransform.ScaleY = scaley;
        }

    }
}
