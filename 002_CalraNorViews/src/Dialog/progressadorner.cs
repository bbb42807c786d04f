/*
 * Covers an element with a translucent dark mask that holds a centred 150 by 150 LoadingDialog
 * showing the given message. The mask panel is the adorner's only visual child and is exposed to
 * WPF through VisualChildrenCount and GetVisualChild. ArrangeOverride stretches the panel to the
 * adorner's full size. GetDialog lets callers reach the dialog's worker and message methods.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CalraNor.Views.Dialog
{
    internal class ProgressAdorner : Adorner
    {
        private VisualCollection _visualCollection;
        private LoadingDialog dialog;
        private DockPanel _maskPanel;

        public ProgressAdorner(UIElement adornedElement, string message) : base(adornedElement)
        {
            _visualCollection = new VisualCollection(this);
            dialog = new LoadingDialog
            {
                Width = 150,
                Height = 150,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            dialog.SetMessage(message);
            _maskPanel = new DockPanel();

            // ARGB hex: black at alpha 0xAA, about 67% opaque, so the adorned element stays
            // faintly visible underneath.
            _maskPanel.Background = new BrushConverter().ConvertFromString("#AA000000") as Brush;
            _maskPanel.Children.Add(dialog);
            _visualCollection.Add(_maskPanel);
        }

        public LoadingDialog GetDialog()
        {
            return dialog;
        }

        protected override int VisualChildrenCount
        {
            get { return _visualCollection.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualCollection[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _maskPanel.Arrange(new Rect(finalSize));
            return base.ArrangeOverride(finalSize);
        }
    }
}
