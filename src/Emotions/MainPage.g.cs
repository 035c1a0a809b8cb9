// What the Silverlight build generates from MainPage.xaml.
namespace Emotions {
    public partial class MainPage : System.Windows.Controls.UserControl {
        internal System.Windows.Controls.Canvas MyCanvas;
        internal System.Windows.Media.ScaleTransform CanvasScale;
        internal Emotions.FireFly AnimatedFF;
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Emotions;component/MainPage.xaml", System.UriKind.Relative));
            this.MyCanvas = ((System.Windows.Controls.Canvas)(this.FindName("MyCanvas")));
            this.CanvasScale = ((System.Windows.Media.ScaleTransform)(this.FindName("CanvasScale")));
            this.AnimatedFF = ((Emotions.FireFly)(this.FindName("AnimatedFF")));
        }
    }
}
