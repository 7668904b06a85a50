// Stand-in for Microsoft.Office.Interop.Excel, the COM interop assembly of Microsoft Excel.
// It has only the members ZendaRio calls and reads and writes real .xlsx workbooks through
// ClosedXML, so no Excel has to be installed or running.
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; private set; }

        public object ActiveSheet { get; internal set; }

        /// <summary>
        /// Does nothing in this stub, while Excel's Quit closes Excel.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        private readonly Application app;

        internal Workbooks(Application app)
        {
            this.app = app;
        }

        /// <summary>
        /// Only Filename and ReadOnly are used here; Excel also applies the password, format and
        /// other arguments, which this stub ignores.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter,
            object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            XLWorkbook book = new XLWorkbook(new MemoryStream(File.ReadAllBytes(Filename)));
            IXLWorksheet sheet = book.Worksheets.FirstOrDefault(s => s.TabActive) ?? book.Worksheet(1);
            app.ActiveSheet = new Worksheet(sheet);
            return new Workbook(book, ReadOnly is bool && (bool)ReadOnly);
        }

        public Workbook Add(object Template)
        {
            XLWorkbook book = new XLWorkbook();
            app.ActiveSheet = new Worksheet(book.AddWorksheet("Sheet1"));
            return new Workbook(book, false);
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook book;

        internal Workbook(XLWorkbook book, bool readOnly)
        {
            this.book = book;
            ReadOnly = readOnly;
        }

        public bool ReadOnly { get; private set; }

        /// <summary>
        /// Always discards changes in this stub; Excel saves the workbook first when SaveChanges is
        /// true.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            book.Dispose();
        }
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public string Name
        {
            get { return sheet.Name; }
            set { sheet.Name = value; }
        }

        // Like Excel's, it spans from A1 to the last row and column holding a value.
        public Range UsedRange
        {
            get
            {
                IXLRow row = sheet.LastRowUsed();
                IXLColumn column = sheet.LastColumnUsed();
                return new Range(sheet, null, row == null ? 1 : row.RowNumber(), column == null ? 1 : column.ColumnNumber());
            }
        }

        public Range Cells
        {
            get { return new Range(sheet, null, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber); }
        }

        // Whatever the name says, the file is written as an .xlsx workbook (format 51).
        public void SaveAs(string Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            using (FileStream stream = File.Create(Filename))
                sheet.Workbook.SaveAs(stream);
        }
    }

    public class Range
    {
        private readonly IXLWorksheet sheet;
        private readonly IXLCell cell;
        private readonly int rows, columns;

        internal Range(IXLWorksheet sheet, IXLCell cell, int rows, int columns)
        {
            this.sheet = sheet;
            this.cell = cell;
            this.rows = rows;
            this.columns = columns;
        }

        public int Count
        {
            get { return rows * columns; }
        }

        public Range Rows
        {
            get { return new Range(sheet, null, rows, 1); }
        }

        public Range Columns
        {
            get { return new Range(sheet, null, 1, columns); }
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(sheet, sheet.Cell((int)RowIndex, (int)ColumnIndex), 1, 1); }
            set { sheet.Cell((int)RowIndex, (int)ColumnIndex).Value = XLCellValue.FromObject(value, null); }
        }

        // Blank gives null, text a string, a number (dates too) a double, as Excel's Value2 does.
        public object Value2
        {
            // Reading this on a range from UsedRange, Cells, Rows or Columns fails in this stub,
            // as no cell is held; Excel returns an array of all the values instead.
            get
            {
                XLCellValue value = cell.Value;
                if (value.IsBlank)
                    return null;
                if (value.IsText)
                    return value.GetText();
                if (value.IsBoolean)
                    return value.GetBoolean();
                return value.GetUnifiedNumber();
            }
        }
    }
}
