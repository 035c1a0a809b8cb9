/*
 * A Control that draws an ellipse, a rectangle or a path by loading a XAML ControlTemplate string
 * and picking its named parts in OnApplyTemplate. Parts the template lacks stay null, so the
 * colour, thickness and size setters check each of the three before touching it. Rotation goes
 * through the RotateTransform named VectorPathTransform; the ellipse template does not have one,
 * so Rotate does nothing for circles. Position is cached in fields and written to Canvas.Left and
 * Canvas.Top, and IntersectsWith compares its box with a Sprite's.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.Windows.Markup;

namespace Helper
{
	public class VectorShape:System.Windows.Controls.Control
	{
		public enum enShape
		{
			circle,
			triangle,
			rectangle
		}

		Color _StrokeColor = Colors.Black;
		public Color StrokeColor
		{
			set
			{
				_StrokeColor = value;
				if (_vectorellipse != null) _vectorellipse.Stroke = new SolidColorBrush(_StrokeColor);
				if (_vectorpath != null) _vectorpath.Stroke = new SolidColorBrush(_StrokeColor);
				if (_vectorrectangle != null) _vectorrectangle.Stroke = new SolidColorBrush(_StrokeColor);
			}
			get { return _StrokeColor; }
		}

		Color _FillColor = Colors.White;
		public Color FillColor
		{
			set
			{
				_FillColor = value;
				if (_vectorellipse != null) _vectorellipse.Fill = new SolidColorBrush(_FillColor);
				if (_vectorpath != null) _vectorpath.Fill = new SolidColorBrush(_FillColor);
				if (_vectorrectangle != null) _vectorrectangle.Fill = new SolidColorBrush(_FillColor);
			}
			get { return _FillColor; }
		}

		Ellipse _vectorellipse;
		Path _vectorpath;
		Rectangle _vectorrectangle;
		RotateTransform _vectorpathtransform;
		int _width;
		int _height;
		double _StrokeThickness = 1;
		double _posX = 0;
		double _posY = 0;
		int _zIndex;

		string _shapeTemplate;

		/// <summary>
		/// The shape argument is not used here; pathdata is placed inside a XAML attribute, so it
		/// must be valid path markup and contain no double quote.
		/// </summary>
		public VectorShape(int width,int height,int left,int top,enShape shape,string pathdata)
		{
			_shapeTemplate = "<ControlTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\""
					+ " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">"

					+ "<Path Data=\""+pathdata+"\" x:Name=\"VectorPath\">"
					+ "<Path.RenderTransform>"
					+ "<TransformGroup>"
					+ "<RotateTransform x:Name=\"VectorPathTransform\">"
					+ "</RotateTransform>"
					+ "</TransformGroup>"
					+ "</Path.RenderTransform>"
					+"</Path>"
					+ "</ControlTemplate>";

			// Width and height are stored before ApplyTemplate because OnApplyTemplate uses them
			// to centre the rotation.
			_width = width;
			_height = height;
			this.Template = (ControlTemplate)XamlReader.Load(_shapeTemplate);
			ApplyTemplate();
			PosX = left;
			PosY = top;
			_vectorpath.Width = width;
			_vectorpath.Height = height;
			_vectorpath.Fill = new SolidColorBrush(Colors.White);
			_vectorpath.Stroke = new SolidColorBrush(Colors.Black);
			// Stretch.Fill scales the path geometry to the given width and height, whatever its
			// own coordinates.
			_vectorpath.Stretch = Stretch.Fill;
		}

		public VectorShape(int width, int height, int left, int top, enShape shape)
		{
			if (shape == enShape.circle)
			{
				_shapeTemplate = "<ControlTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\""
						+ " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">"

						+ "<Ellipse x:Name=\"VectorEllipse\">"
						+ "</Ellipse>"
						+ "</ControlTemplate>";
			}

			else
			{
				// Every shape other than circle, including triangle, gets the rectangle template.
				_shapeTemplate = "<ControlTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\""
						+ " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">"

						+ "<Rectangle x:Name=\"VectorRectangle\">"
						+ "<Rectangle.RenderTransform>"
						+ "<TransformGroup>"
						+ "<RotateTransform x:Name=\"VectorPathTransform\">"
						+ "</RotateTransform>"
						+ "<ScaleTransform x:Name=\"VectorPathTransform_Scale\">"
						+ "</ScaleTransform>"
						+ "</TransformGroup>"
						+ "</Rectangle.RenderTransform>"
						+ "</Rectangle>"
						+ "</ControlTemplate>";
			}

			_width = width;
			_height = height;
			this.Template = (ControlTemplate)XamlReader.Load(_shapeTemplate);
			ApplyTemplate();
			PosX = left;
			PosY = top;

			if (shape == enShape.circle)
			{
				_vectorellipse.Width = width;
				_vectorellipse.Height = height;
				_vectorellipse.Fill = new SolidColorBrush(Colors.White);
				_vectorellipse.Stroke = new SolidColorBrush(Colors.Black);
			}
			else
			{
				_vectorrectangle.Width = width;
				_vectorrectangle.Height = height;
				_vectorrectangle.Fill = new SolidColorBrush(Colors.White);
				_vectorrectangle.Stroke = new SolidColorBrush(Colors.Black);
			}
		}

		/// <summary>
		/// The new size does not move the rotation centre, which stays at half the size in place
		/// when the template was applied.
		/// </summary>
		public void setWidth(int value)
		{
			_width = value;
			// Sizes whichever part the template has, as the StrokeThickness setter does.
			if (_vectorellipse != null) _vectorellipse.Width = value;
			if (_vectorpath != null) _vectorpath.Width = value;
			if (_vectorrectangle != null) _vectorrectangle.Width = value;
		}

		public void setHeight(int value)
		{
			_height = value;
			if (_vectorellipse != null) _vectorellipse.Height = value;
			if (_vectorpath != null) _vectorpath.Height = value;
			if (_vectorrectangle != null) _vectorrectangle.Height = value;
		}

		public int GetWidth()
		{
			return _width;
		}

		public int GetHeight()
		{
			return _height;
		}

		public double StrokeThickness
		{
			set
			{
				_StrokeThickness = value;
				if (_vectorellipse != null) _vectorellipse.StrokeThickness = value;
				if (_vectorpath != null) _vectorpath.StrokeThickness = value;
				if (_vectorrectangle != null) _vectorrectangle.StrokeThickness = value;
			}
			get { return _StrokeThickness; }
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_vectorellipse = (Ellipse)GetTemplateChild("VectorEllipse");
			_vectorpath = (Path)GetTemplateChild("VectorPath");
			_vectorrectangle = (Rectangle)GetTemplateChild("VectorRectangle");
			_vectorpathtransform = (RotateTransform)GetTemplateChild("VectorPathTransform");
			// Integer halves of the stored size centre the rotation: the card frame's 236 by 193
			// gives (118, 96).
			if (_vectorpathtransform != null) _vectorpathtransform.CenterX = _width/2;
			if (_vectorpathtransform != null) _vectorpathtransform.CenterY = _height / 2;
		}

		/// <summary>
		/// Stored and also written to Canvas.ZIndex, which orders it only among children of the
		/// same Canvas.
		/// </summary>
		public int zIndex
		{
			get { return _zIndex; }
			set
			{
				_zIndex = value;
				SetValue(Canvas.ZIndexProperty, _zIndex);
			}
		}

		public double PosX
		{
			get { return _posX; }
			// The getter returns the cached field, so a Canvas.Left set elsewhere is not seen
			// here.
			set { _posX = value; SetValue(Canvas.LeftProperty, _posX); }
		}

		public double PosY
		{
			get { return _posY; }
			set { _posY = value; SetValue(Canvas.TopProperty, _posY); }
		}

		public void Rotate(int angle)
		{
			// The angle is absolute, not added to the current one; ResetRotate sets it back to 0.
			if (_vectorpathtransform != null) _vectorpathtransform.Angle = angle;
			if (_vectorpathtransform != null) _vectorpathtransform.Transform(new Point(_width, _height));
		}

		public void ResetRotate()
		{
			
			if (_vectorpathtransform != null) _vectorpathtransform.Angle = 0;
			if (_vectorpathtransform != null) _vectorpathtransform.Transform(new Point(_width, _height));
		}

		public Sprite LastIntersectSprite;
		/// <summary>
		/// The two boxes intersect when they overlap on both axes; an axis overlaps when either
		/// right (or bottom) edge lies within the other's span, touching edges included.
		/// </summary>
		public bool IntersectsWith(Sprite sp)
		{
			double my_right = this.PosX + this._width;
			double other_right = sp.PosX + sp.GetWidth();
			double my_bottom = this.PosY + this._height;
			double other_bottom = sp.PosY + sp.GetHeight();

			// determine if rightedge of firstobj is withing the bounds of secondobj
			bool firstOverlap = false, secondOverlap = false;
			// Example: this at X 0 with width 100 and a sprite at X 10 with width 10; 100 is
			// outside 10 to 20, but the sprite's right edge 20 lies within 0 to 100, so the next
			// check sets firstOverlap.
			if ((my_right >= sp.PosX) && (my_right <= other_right))
			{
				firstOverlap = true;
			}

			// determine if rightedge of secondobj is withing the bounds of firstobj
			if ((other_right >= this.PosX) && (other_right <= my_right))
			{
				firstOverlap = true;
			}

			// determine if bottomedge of firstobj is withing the bounds of secondobj
			if ((my_bottom >= sp.PosY) && (my_bottom <= other_bottom))
			{
				secondOverlap = true;
			}

			// determine if bottomedge of secondobj is withing the bounds of firstobj
			if ((other_bottom >= this.PosY) && (other_bottom <= my_bottom))
			{
				secondOverlap = true;
			}

			// LastIntersectSprite records the sprite only on a hit and is cleared on a miss.
			if (firstOverlap && secondOverlap)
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
	}
}
