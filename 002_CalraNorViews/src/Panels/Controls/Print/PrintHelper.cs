/*
 * Builds printable documents in two steps. LoadDocumentAndRender fills a fresh PrintTemplate's
 * FlowDocument with the data. CreateDocument then paginates a FlowDocument into an XPS document
 * held in memory, which the caller closes.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using CalraNor.Views.Panels.Controls.Print.Render;
using CalraNor.Views.Panels.Controls.Print.Template;

namespace CalraNor.Views.Panels.Controls.Print
{
    public class PrintHelper
    {
        public static FlowDocument LoadDocumentAndRender(object data, IDocumentRenderer renderer = null)
        {
            var template = new PrintTemplate();
            FlowDocument doc = template.Document;
            doc.PagePadding = new Thickness(50);
            // DataContext lets bindings in the template's blocks read from data. Create runs
            // before Render, so Render can fill the blocks that Create added.
            doc.DataContext = data;

            if (renderer != null)
            {
                renderer.Create(template);
                renderer.Render(template, data);
            }
            return doc;
        }

        public static XpsDocument CreateDocument(FlowDocument doc)
        {
            var stream = new MemoryStream();
            Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            var packageUri = new Uri("pack://InMemoryDocument.xps");
            // AddPackage fails if the URI is already in the PackageStore, so a package left at
            // this fixed URI by an earlier call is removed first, and each call replaces the last.
            PackageStore.RemovePackage(packageUri);
            PackageStore.AddPackage(packageUri, package);

            var xps = new XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri);

            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xps);
            writer.Write(((IDocumentPaginatorSource)doc).DocumentPaginator);

            return xps;
        }
    }
}
