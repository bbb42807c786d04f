/*
 * Renderer contract: Create builds from a PrintTemplate, and Render fills that template with a
 * data object.
 */
using CalraNor.Views.Panels.Controls.Print.Template;

namespace CalraNor.Views.Panels.Controls.Print.Render
{
    public interface IDocumentRenderer
    {
        void Create(PrintTemplate template);//创建
        void Render(PrintTemplate template, object data);//数据 填充
    }
}
