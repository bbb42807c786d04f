using CalraNor.Views.Panels.Controls.Print.Template;

namespace CalraNor.Views.Panels.Controls.Print.Render
{
    public interface IDocumentRenderer
    {
        void Create(PrintTemplate doc);//创建
        void Render(PrintTemplate doc, object data);//数据 填充
    }
}
