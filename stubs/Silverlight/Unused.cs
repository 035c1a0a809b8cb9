// Stand-in for Silverlight namespaces that the program names only in using lines: one empty type each,
// so that those lines compile. See README.md.
namespace System.Windows.Documents { public class LineBreak { } }
namespace System.Windows.Ink { public class StrokeCollection { } }
namespace System.Windows.Media.Animation { public class Storyboard { } }
namespace System.Windows.Controls.Primitives { public class Popup { } }
namespace System.Windows.Resources { public class StreamResourceInfo { } }
