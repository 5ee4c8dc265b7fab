// Stand-in for the HR back end: the payslip PDF, written by hand (one page of text, valid xref).
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace HrServer.Core;

public static class Pdf
{
    /// A one-page PDF listing the lines given (Helvetica, top to bottom).
    public static byte[] Text(IEnumerable<string> lines)
    {
        var content = new StringBuilder("BT /F1 12 Tf 50 790 Td 16 TL\n");
        foreach (var l in lines)
            content.Append('(').Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
        content.Append("ET");
        var stream = Encoding.ASCII.GetBytes(content.ToString());
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {stream.Length} >>\nstream\n{Encoding.ASCII.GetString(stream)}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// The payslip of one month for an employee, from the payslip record's amounts.
    public static byte[] Payslip(JsonObject emp, JsonObject slip)
    {
        var ci = CultureInfo.InvariantCulture;
        var month = Dates.Parse(slip.Str("PaymonthDate")) ?? DateTime.Today;
        int basic = slip.Int("Basic"), allowance = slip.Int("Allowance"), deduction = slip.Int("Deduction");
        return Text(new[]
        {
            "Payslip " + month.ToString("MMMM yyyy", ci),
            $"Employee: {emp.Str("EmployeeName")} ({emp.Str("EnrollNumber")})",
            $"Department: {emp.Str("Department")}   Designation: {emp.Str("Designation")}",
            $"Period: {slip.Str("paymentfrom")} to {slip.Str("paymentto")}",
            $"Basic salary: {basic.ToString("N0", ci)}",
            $"Allowance: {allowance.ToString("N0", ci)}",
            $"Deduction: {deduction.ToString("N0", ci)}",
            $"Net pay: {(basic + allowance - deduction).ToString("N0", ci)}",
        });
    }
}
