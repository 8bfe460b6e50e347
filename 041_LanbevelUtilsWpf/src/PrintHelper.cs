/*
 * Builds DevExpress print preview windows and exports documents without showing a window. Every
 * public entry point goes through CreatePrintPreviewWindow, which wraps a preview model in a
 * PreviewControl hosted by a DXWindow. When the source has no pages yet, CreateDocument(true)
 * starts building them in the background after the window exists. The dialog variants call
 * StopPageBuilding once the modal window closes, so background page building does not go on after
 * the preview is gone.
 */
namespace Lanbevel.Utils.Wpf
{
    using System;
    using System.Reflection;
    using System.Windows;
    using Lanbevel.Utils.Wpf.ExtensionMethods;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports;

    public static class PrintHelper
    {
        /// <summary>
        /// Non-modal variant: returns the window right away and leaves page building running, so
        /// the caller owns the window's lifetime.
        /// </summary>
        public static Window ShowPrintPreview(Window owner, string title, ResourceDictionary resources, LinkBase base2)
        {
            var model = new LinkPreviewModel(base2);
            var wnd = CreatePrintPreviewWindow(owner, title, model, resources);
            // Pages are generated only when the document is empty; a link that already has pages
            // is previewed as it is.
            if (base2.PrintingSystem.Document.PageCount == 0)
            {
                base2.CreateDocument(true);
            }

            if (owner != null)
            {
                owner.Show(wnd);
            }
            else
            {
                wnd.Show();
            }

            return wnd;
        }

        /// <summary>
        /// Report variant: wraps the report in an XtraReportPreviewModel and reuses the model-based
        /// dialog overload.
        /// </summary>
        public static void ShowPrintPreviewDialog(Window owner, IReport report, string documentName, string title, ResourceDictionary resources)
        {
            var model = new XtraReportPreviewModel(report);

            try
            {
                // Uses <= 0, unlike the link paths, which test for exactly zero.
                if (report.PrintingSystemBase.Document.PageCount <= 0)
                {
                    report.CreateDocument(true);
                }

                ShowPrintPreviewDialog(owner, model, documentName, title, resources);
            }
            finally
            {
                // Runs in finally, so background building stops even when generation or the dialog
                // throws.
                report.StopPageBuilding();
            }
        }

        public static void ShowPrintPreviewDialog(Window owner, IDocumentPreviewModel model, string documentName, string title, ResourceDictionary resources)
        {
            var wnd = CreatePrintPreviewWindow(owner, title, model, resources);
            if (owner != null)
            {
                owner.ShowDialog(wnd);
            }
            else
            {
                wnd.ShowDialog();
            }
        }

        public static void ShowPrintPreviewDialog(Window owner, IPrintableControl source, string documentName, string title, ResourceDictionary resources)
        {
            // The temporary link is disposed only after the modal dialog returns, because
            // ShowDialog blocks until the window closes.
            using (var p = new PrintableControlLink(source))
            {
                p.DocumentName = documentName;
                ShowPrintPreviewDialogInternal(owner, title, resources, p);
            }
        }

        public static void ShowPrintPreviewDialog(Window owner, LinkBase link, string documentName, string title, ResourceDictionary resources) =>
            ShowPrintPreviewDialogInternal(owner, title, resources, link);

        /// <summary>
        /// Exports through a preview window that is created but never shown. The result is true
        /// only when the non-public Export method is found and the invoke does not throw. If the
        /// method is missing, the result is false. Exceptions from the invoke reach the caller
        /// after the window is closed.
        /// </summary>
        public static bool Export(IDocumentPreviewModel model, ExportFormat format) =>
            ((Func<bool>)(() =>
            {
                var host = CreatePrintPreviewWindow(null, null, model, null);
                var ret = false;
                try
                {
                    host.Dispatcher.Invoke((Action)(() =>
                    {
                        // Looks up the non-public instance method Export on DocumentPreviewControl
                        // by reflection; it takes the export format as its only argument.
                        var methodInfo = typeof(DocumentPreviewControl).GetMethod("Export", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (methodInfo != null)
                        {
                            // The control named "previewControl" inside the host window becomes
                            // the reflection target.
                            var previewControl = host.TryFindChild<DocumentViewer>("previewControl");
                            methodInfo.Invoke(previewControl, new object[] { format });
                            ret = true;
                        }
                    }));
                }
                finally
                {
                    // Closed in finally, so the hidden host window is released whether the export
                    // succeeds or throws.
                    host.Close();
                }

                return ret;
            }))();

        /// <summary>
        /// The LinkBase dialog path shared by the link and printable-control overloads.
        /// StopPageBuilding is reached only when ShowDialog returns normally.
        /// </summary>
        private static void ShowPrintPreviewDialogInternal(Window owner, string title, ResourceDictionary resources, LinkBase link)
        {
            var model = new LinkPreviewModel(link);
            var wnd = CreatePrintPreviewWindow(owner, title, model, resources);
            if (link.PrintingSystem.Document.PageCount == 0)
            {
                link.CreateDocument(true);
            }

            if (owner != null)
            {
                owner.ShowDialog(wnd);
            }
            else
            {
                wnd.ShowDialog();
            }

            link.StopPageBuilding();
        }

        /// <summary>
        /// Only wires the model into a PreviewControl and that control into a DXWindow with the
        /// given owner; it does not show the window. A null title leaves the window's default
        /// title.
        /// </summary>
        private static Window CreatePrintPreviewWindow(Window owner, string title, IPreviewModel model, ResourceDictionary resources)
        {
            var preview = new PreviewControl
            {
                Model = model,
            };

            var wnd = new DXWindow { Content = preview, Owner = owner };
            if (title != null)
            {
                wnd.Title = title;
            }

            if (resources != null)
            {
                // Merged into the preview control's own resources, not the window's, so the
                // overrides reach only the preview's subtree.
                preview.Resources.MergedDictionaries.Add(resources);
            }

            return wnd;
        }
    }
}
