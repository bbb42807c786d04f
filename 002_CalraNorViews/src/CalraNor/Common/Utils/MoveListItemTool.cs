using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 列表项拖动时的移动提示：在拖动范围的装饰层上以半透明方式绘制被拖动的列表项
    /// </summary>
    public class MoveListItemTool : Adorner
    {
        private readonly Rectangle child;
        private double leftOffset;
        private double topOffset;

        /// <summary>
        /// 创建提示
        /// </summary>
        /// <param name="adornedElement">拖动范围</param>
        /// <param name="dragItem">被拖动的列表项</param>
        /// <param name="opacity">透明度</param>
        public MoveListItemTool(UIElement adornedElement, UIElement dragItem, double opacity)
            : base(adornedElement)
        {
            // The item is painted through a VisualBrush, so the hint follows its current look
            // without taking it out of the task bar.
            VisualBrush brush = new VisualBrush(dragItem);
            brush.Opacity = opacity;
            child = new Rectangle();
            child.Width = dragItem.RenderSize.Width;
            child.Height = dragItem.RenderSize.Height;
            child.Fill = brush;
            // The hint must not take the drop itself.
            IsHitTestVisible = false;
            AddVisualChild(child);
        }

        /// <summary>
        /// 提示左边距（拖动范围内的坐标）
        /// </summary>
        public double LeftOffset
        {
            get { return leftOffset; }
            set
            {
                leftOffset = value;
                UpdatePosition();
            }
        }

        /// <summary>
        /// 提示上边距（拖动范围内的坐标）
        /// </summary>
        public double TopOffset
        {
            get { return topOffset; }
            set
            {
                topOffset = value;
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            AdornerLayer layer = Parent as AdornerLayer;
            if (layer != null)
            {
                layer.Update(AdornedElement);
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(child.DesiredSize));
            return finalSize;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(leftOffset, topOffset));
            return result;
        }
    }
}
