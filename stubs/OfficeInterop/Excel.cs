// Stand-in for Microsoft.Office.Interop.Excel (the COM interop assembly of Microsoft Excel, not served):
// only the types ComLog's "Excel (via HTML)" export names. No Excel is installed here, so creating the
// application fails as COM does on a machine without Excel (class not registered).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlExcel9795 = 43, xlXMLSpreadsheet = 46, xlOpenXMLWorkbook = 51 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public enum XlSaveConflictResolution { xlLocalSessionChanges = 2 }

    public interface _Workbook
    {
        void SaveAs(object fileName, object fileFormat, object password, object writeResPassword, object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution, object addToMru, object textCodepage, object textVisualLayout, object local);

        void Close(object saveChanges, object fileName, object routeWorkbook);
    }

    public interface Workbooks
    {
        _Workbook Open(object fileName, object updateLinks, object readOnly, object format, object password, object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable, object notify, object converter, object addToMru, object local, object corruptLoad);
    }

    public interface Application
    {
        Workbooks Workbooks { get; }

        void Quit();
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            throw new COMException("Retrieving the COM class factory for Excel failed: class not registered (Excel is not installed).", unchecked((int)0x80040154));
        }

        public Workbooks Workbooks { get { return null; } }

        public void Quit()
        {
        }
    }
}
