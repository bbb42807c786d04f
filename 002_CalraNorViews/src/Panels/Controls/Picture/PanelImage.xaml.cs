/*
 * Shows one picture in the ImgShow element and lets the user zoom it with the mouse wheel, drag it
 * with the left button, rotate it in quarter turns and reset the view. The wheel and drag handlers
 * change the scale held in sfr and the translation held in tlt, and Turn changes the angle held in
 * rtr. movingObject links a press, the moves that follow and the release, so dragging works only
 * between MouseDown and MouseUp on the same image. Clear disposes a BitmapImage's stream before
 * dropping the source, and SetImageSource and Reset both call it first.
 */
using CalraNor.Common.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Panels.Controls.Picture
{
    /// <summary>
    /// PanelImage.xaml 的交互逻辑
    /// </summary>
    public partial class PanelImage : UserControl
    {
        #region
        /// <summary>
        /// 保存移动的对象
        /// </summary>
        private Image movingObject;

        /// <summary>
        /// 保存拖拽进入的位置
        /// </summary>
        private Point StartPosition;

        /// <summary>
        /// 保存结束离开的位置
        /// </summary>
        private Point EndPosition;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public PanelImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgShow_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Image theImage = sender as Image;

            if (e.Delta > 0)  //鼠标滚轮先上滚
            {
                theImage.RenderTransformOrigin = new Point(0.5, 0.5);

                // The sign of ScaleX is kept, so a negative ScaleX stays negative while its size
                // grows and ScaleY grows with it, e.g. 1 becomes 1.05 and -1 becomes -1.05. Once
                // ScaleX is past 5 or below -5, the wheel stops enlarging the image.
                if (sfr.ScaleX > 0 && sfr.ScaleX <= 5)
                {
                    sfr.ScaleX += 0.05;
                    sfr.ScaleY += 0.05;
                }
                else if (sfr.ScaleX < 0 && sfr.ScaleX >= -5)
                {
                    sfr.ScaleX -= 0.05;
                    sfr.ScaleY += 0.05;
                }
            }
            else  //鼠标滚轮后下滚
            {
                theImage.RenderTransformOrigin = new Point(0.5, 0.5);

                // Shrinking stops once ScaleX is between -0.2 and 0.2, so the image never
                // collapses to zero size or flips its sign, e.g. 0.2 becomes 0.15 and then no
                // longer changes.
                if (sfr.ScaleX >= 0.2)
                {
                    sfr.ScaleX -= 0.05;
                    sfr.ScaleY -= 0.05;
                }
                else if (sfr.ScaleX <= -0.2)
                {
                    sfr.ScaleX += 0.05;
                    sfr.ScaleY -= 0.05;
                }
            }
        }

        /// <summary>
        /// 保存当前拖拽的图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgShow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image theImage = sender as Image;
            movingObject = theImage;
            // The press point is measured in the image's own coordinates, and MouseMove uses it as
            // the base for every drag offset.
            StartPosition = e.GetPosition(theImage);
        }

        /// <summary>
        /// 拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgShow_MouseMove(object sender, MouseEventArgs e)
        {
            Image theImage = sender as Image;

            // 是否往左按下
            if (e.LeftButton == MouseButtonState.Pressed && sender == movingObject)
            {
                EndPosition = e.GetPosition(theImage);

                // The offset is the distance from the press point to the cursor, and it is added
                // to the translation on each move event.
                double offsetX = EndPosition.X - StartPosition.X;
                double offsetY = EndPosition.Y - StartPosition.Y;

                tlt.X += offsetX;
                tlt.Y += offsetY;
            }
        }

        /// <summary>
        /// 释放图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgShow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the reference makes MouseMove ignore further moves until the next press.
            movingObject = null;
        }

        /// <summary>
        /// 旋转图片
        /// </summary>
        public void Turn()
        {
            double newAngle = rtr.Angle + 90;

            // Angles run 90, 180, 270, 360, and then wrap to 90, because 360 itself is not greater
            // than 360.
            if (newAngle > 360)
            {
                newAngle = newAngle - 360;
            }

            rtr.Angle = newAngle;
            ImgShow.RenderTransformOrigin = new Point(0.5, 0.5);
        }

        /// <summary>
        /// 重置展示区
        /// </summary>
        public void Reset()
        {
            // 释放资源
            Clear();

            // The rotation angle is not reset here, so a turned image stays turned.
            sfr.CenterX = 0;
            sfr.CenterY = 0;
            sfr.ScaleX = 1;
            sfr.ScaleY = 1;
            tlt.X = 0;
            tlt.Y = 0;
        }

        /// <summary>
        /// 释放图片资源
        /// </summary>
        public void Clear()
        {
            if (ImgShow.Source != null)
            {
                // 释放已经用BitmapImage赋值给Source的对象
                if (ImgShow.Source is BitmapImage)
                {
                    BitmapImage bitmapImage = ImgShow.Source as BitmapImage;

                    // Only a bitmap with a stream has something to dispose; the source is cleared
                    // whether or not it had one.
                    if (bitmapImage.StreamSource != null)
                    {
                        bitmapImage.StreamSource.Dispose();
                    }
                }

                ImgShow.Source = null;
            }
        }

        /// <summary>
        /// 获取图片资源
        /// </summary>
        /// <returns></returns>
        public ImageSource GetImageSource()
        {
            return ImgShow.Source;
        }

        /// <summary>
        /// 设置图片资源
        /// </summary>
        /// <param name="name"></param>
        /// <param name="path"></param>
        public void SetImageSource(string name, string path)
        {
            // 清空原有图片资源
            Clear();

            ImgShow.Source = ImageUtil.ReadImageToBitmapImage(path);
            ImgShow.ToolTip = name;
        } 
    }
}
