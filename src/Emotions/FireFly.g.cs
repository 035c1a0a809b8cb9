// What the Silverlight build generates from FireFly.xaml.
namespace Emotions {
    public partial class FireFly : System.Windows.Controls.UserControl {
        internal System.Windows.Controls.Canvas LayoutRoot;
        internal System.Windows.Controls.Image firefly1;
        internal System.Windows.Controls.Image firefly2;
        internal System.Windows.Controls.Image light;
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Emotions;component/FireFly.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Canvas)(this.FindName("LayoutRoot")));
            this.firefly1 = ((System.Windows.Controls.Image)(this.FindName("firefly1")));
            this.firefly2 = ((System.Windows.Controls.Image)(this.FindName("firefly2")));
            this.light = ((System.Windows.Controls.Image)(this.FindName("light")));
        }
    }
}
