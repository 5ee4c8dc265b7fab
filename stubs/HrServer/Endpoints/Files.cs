// Stand-in for the HR back end: file uploads (photos of check-ins, OT and visit check-ins, leave
// and task attachments, the profile photo) kept in the store's files folder, and the downloads
// (mobile/File/*, api/fileservice/*, api/Payslip/*): photos, attachments, payslip PDFs, the QR badge.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using HrServer.Core;

namespace HrServer.Endpoints;

public static class Files
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Map(WebApplication app, Store s)
    {
        // ---- uploads: multipart with a "files" (or "file") part; the URL may end with
        // base64("IMG_<time>/<dest>[/<id>]"); dest / id may also come as form fields.

        Api.Post(app, "api/fileservice/Upload/uploadEmployeePhoto/{**rest}", c =>
        {
            var (name, _, _) = Take(c);
            var emp = c.Store.Employee(Decode(c.Route("rest"))) ?? c.Me;
            if (name == null) return Reply.Text("Upload Fail: no file");
            emp["Photo"] = name;
            return Reply.Text("Successfully Upload");
        });

        foreach (var action in new[] { "UploadAttendanceLogPhotoWithEncrypt", "UploadAttendanceLogPhoto" })
            Api.Post(app, $"mobile/File/{action}/{{**rest}}", c =>
            {
                var (name, dest, _) = Take(c);
                return Reply.Text(Punch(c, dest ?? "", name));
            });

        Api.Post(app, "mobile/File/UploadLogPhoto/{**rest}", c =>
        {
            var (name, dest, id) = Take(c);
            var p = (dest ?? "").Split('_');
            if (p.Length < 5) return Reply.Raw(new JsonObject { ["error"] = "Bad overtime check-in data." });
            return Results.Content(Overtime.CheckInOut(c.Store, c.Me, id, !p[^1].Equals("Outtime", StringComparison.OrdinalIgnoreCase), Dot(p[^3]), Dot(p[^2]), name),
                "application/json; charset=utf-8", Encoding.UTF8);
        });

        Api.Post(app, "mobile/File/UploadVisitLogPhoto/{**rest}", c =>
        {
            var (name, dest, id) = Take(c);
            return Reply.Text(Tasks.Log(c.Store, c.Me, dest ?? "", id, name));
        });

        foreach (var action in new[] { "Mobile_UploadLeaveAttachFile", "Mobile_UploadVisitAttachFile" })
            Api.Post(app, $"mobile/File/{action}/{{**rest}}", c =>
            {
                var (name, _, _) = Take(c);
                return name == null ? Reply.Text("Upload Fail: no file") : Reply.Raw(JsonValue.Create(name));
            });

        // ---- downloads

        Api.Post(app, "mobile/File/Mobile_GetEmployeeLoginPhoto", c => Reply.Data(Photo(c.Store, c.Me)));
        Api.Post(app, "mobile/File/GetEmployeeImage", c => Reply.Data(Photo(c.Store, c.Store.Employee(c.S("Val")))));

        Api.Post(app, "mobile/file/GetEmployeeQRPhoto", c =>
            Reply.Raw(new JsonObject { ["image"] = "data:image/png;base64," + Convert.ToBase64String(Qr.Png(c.Me.Str("EmployeeCode") ?? "")) }));

        Api.Post(app, "mobile/File/GetLeaveAttachDownloadImage", c =>
            Attachments(c.Store, c.Store.ById("leaverequests", "LeaveRequestIdval", c.S("LeaveRequestIdval")).Str("AttachFileName")));

        Api.Post(app, "mobile/File/GetVisitAttachDownloadImage", c =>
            Attachments(c.Store, !string.IsNullOrEmpty(c.S("AssignID")) ? c.Store.ById("tasks", "AssignID", c.S("AssignID")).Str("AttachFileName")
                : c.Store.ById("visits", "VisitID", c.S("VisitID")).Str("AttachFileName")));

        // The punches (with place and photo) behind a supervisor's day view: InTime / OutTime are the punch times it listed.
        Api.Post(app, "mobile/File/GetAttLogBySupervisor", c =>
        {
            var emp = c.Store.Employee(c.S("Val"));
            var times = new[] { c.S("InTime"), c.S("OutTime") }.Select(Dates.Parse).OfType<DateTime>().ToList();
            var rows = times.Select(t => emp == null ? null : Hr.Punches(c.Store, emp, t).FirstOrDefault(p => p.Str("LogTime") == t.ToString("HH:mm:ss", Inv)))
                .OfType<JsonObject>().Select(p => (JsonNode)new JsonObject
                {
                    ["Presstime"] = p.Str("LogDate") + "T" + p.Str("LogTime"), ["lattitude"] = Dash(p.Str("Lat")), ["longitude"] = Dash(p.Str("Lng")),
                    ["inout"] = p.Str("InOut"), ["image"] = c.Store.GetFile(p.Str("Photo")) is { } b ? Convert.ToBase64String(b) : "",
                });
            return Reply.Data(new JsonArray(rows.ToArray()));
        });

        Api.Get(app, "api/Payslip/GetPayslipList", c => Reply.Data(new JsonArray(Slips(c.Store, c.Me).Select(p =>
        {
            var month = p.Date("PaymonthDate") ?? DateTime.Today;
            return (JsonNode)new JsonObject
            {
                ["PayslipID"] = p.Int("PayslipID"), ["PayslipName"] = "Payslip " + month.ToString("MMMM yyyy", Inv), ["PayslipDate"] = Dates.Iso(month),
                ["PayslipFile"] = $"payslip_{p.Int("PayslipID")}.pdf", ["IsActive"] = true, ["PaymonthDate"] = Dates.Iso(month),
                ["LastModifiedDate"] = Dates.Iso(p.Date("paymentto") ?? month), ["paymentfrom"] = p.Str("paymentfrom"), ["paymentto"] = p.Str("paymentto"),
            };
        }).ToArray())));

        Api.Post(app, "mobile/File/GetPayslipFile", c =>
        {
            var month = c.D("PaymonthDate") ?? c.D("PaymonthFrom");
            var slip = Slips(c.Store, c.Me).FirstOrDefault(p => p.Date("PaymonthDate") is { } d && month != null && d.Year == month.Value.Year && d.Month == month.Value.Month);
            if (slip == null) return Reply.Raw(new JsonObject { ["data"] = null, ["message"] = "No payslip for that month." });
            return Reply.Raw(new JsonObject { ["data"] = Convert.ToBase64String(Pdf.Payslip(c.Me, slip)), ["extension"] = "pdf" });
        });
    }

    static IEnumerable<JsonObject> Slips(Store s, JsonObject emp)
        => s.All("payslips").Where(p => p.Int("EmployeeID") == emp.Int("EmployeeID")).OrderByDescending(p => p.Date("PaymonthDate"));

    static string Dot(string v) => v.Replace('-', '.');
    static string Dash(string? v) => (v ?? "").Replace('.', '-');

    static string? Decode(string? b64)
    {
        if (string.IsNullOrEmpty(b64)) return null;
        try { return Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(b64).TrimEnd('/'))); }
        catch (FormatException) { return null; }
    }

    /// Stores the uploaded file; returns its stored name (null when none), the dest text and the record id sent with it.
    static (string? name, string? dest, string? id) Take(Call c)
    {
        var parts = (Decode(c.Route("rest")) ?? "").Split('/', 3);
        string? Field(params string[] keys) => keys.Select(k => c.Form?[k].ToString()).FirstOrDefault(v => !string.IsNullOrEmpty(v));
        var dest = Field("dest", "DestFileName", "destinationFileName") ?? (parts.Length > 1 ? parts[1] : null);
        var id = Field("id", "ID", "AttendanceRequestIDval", "AssignID") ?? (parts.Length > 2 ? parts[2] : null);
        var file = c.Form?.Files.GetFile("files") ?? c.Form?.Files.GetFile("file") ?? c.Form?.Files.FirstOrDefault();
        if (file == null || file.Length == 0) return (null, dest, id);
        using var ms = new MemoryStream();
        file.CopyTo(ms);
        var name = c.Store.PutFile(file.FileName, ms.ToArray());
        Console.WriteLine($"[upload] {c.Http.Request.Path} {file.FileName} -> {name} dest={dest} id={id}");
        return (name, dest, id);
    }

    /// A check-in / check-out: dest "{ShiftID}__log_empID_pressTime_{lat}_{lng}_Intime|{GPSLocationID}" ("_OutTime" for out).
    static string Punch(Call c, string dest, string? photo)
    {
        var halves = dest.Split('|');
        var p = halves[0].Split('_');
        if (p.Length < 4) return "Fail: bad check-in data";
        double.TryParse(Dot(p[^3]), NumberStyles.Float, Inv, out var lat);
        double.TryParse(Dot(p[^2]), NumberStyles.Float, Inv, out var lng);
        var zone = halves.Length > 1 && int.TryParse(halves[1], out var z) ? z : 0;
        var place = c.Store.ById("gpslocations", "GPSLocationID", zone);
        if (place != null && Meters(lat, lng, Num(place, "Lat"), Num(place, "Lng")) > Num(place, "Radius") + 50)
            return $"Fail: you are not at {place.Str("LocationName")}";
        var isIn = p[^1].StartsWith("In", StringComparison.OrdinalIgnoreCase);
        int.TryParse(p[0], out var shift);
        Hr.Punch(c.Store, c.Me, DateTime.Now, isIn, shift, zone, lat, lng, photo);
        return isIn ? "Intime Success" : "Outtime Success";
    }

    static double Num(JsonObject o, string f) => double.TryParse(o.Str(f), NumberStyles.Float, Inv, out var d) ? d : 0;

    static double Meters(double lat1, double lng1, double lat2, double lng2)
    {
        double R(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lng2 - lng1) / 2), 2);
        return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    /// An employee's photo as base64: the uploaded one, else a plain grey picture made here.
    static string Photo(Store s, JsonObject? e)
        => s.GetFile(e.Str("Photo")) is { } b ? Convert.ToBase64String(b) : Convert.ToBase64String(Qr.Image(new bool[1, 1], 64, 0));

    /// {data:[base64 of each file], extension} of "name1,name2" attachments.
    static IResult Attachments(Store s, string? names)
    {
        var list = (names ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var data = new JsonArray(list.Select(n => s.GetFile(n)).OfType<byte[]>().Select(b => (JsonNode)Convert.ToBase64String(b)).ToArray());
        var ext = list.Length > 0 ? Path.GetExtension(list[0]).TrimStart('.').ToLowerInvariant() : "";
        return Reply.Raw(new JsonObject { ["data"] = data, ["extension"] = ext });
    }
}

/// A QR code (byte mode, error correction L, versions 1-4, mask 0) drawn as a PNG.
static class Qr
{
    static readonly int[] DataWords = { 0, 19, 34, 55, 80 }, EccWords = { 0, 7, 10, 15, 20 };

    public static byte[] Png(string text) => Image(Modules(Encoding.UTF8.GetBytes(text)), 8, 4);

    static bool[,] Modules(byte[] text)
    {
        var v = Enumerable.Range(1, 4).FirstOrDefault(v => text.Length + 2 <= DataWords[v]);
        if (v == 0) { v = 4; text = text[..(DataWords[4] - 2)]; }
        // the bits: mode 0100, 8-bit length, the bytes, terminator, padding
        var bits = new List<bool>();
        void Put(int value, int n) { for (var i = n - 1; i >= 0; i--) bits.Add(((value >> i) & 1) == 1); }
        Put(4, 4); Put(text.Length, 8);
        foreach (var b in text) Put(b, 8);
        Put(0, Math.Min(4, DataWords[v] * 8 - bits.Count));
        while (bits.Count % 8 != 0) bits.Add(false);
        for (var pad = 0xEC; bits.Count < DataWords[v] * 8; pad ^= 0xEC ^ 0x11) Put(pad, 8);
        var data = Enumerable.Range(0, DataWords[v]).Select(i => (byte)Enumerable.Range(0, 8).Sum(j => bits[i * 8 + j] ? 128 >> j : 0)).ToArray();
        var all = data.Concat(Ecc(data, EccWords[v])).ToArray();

        var size = 17 + 4 * v;
        var m = new bool[size, size];
        var fixedAt = new bool[size, size];
        void Set(int x, int y, bool dark) { m[y, x] = dark; fixedAt[y, x] = true; }
        for (var i = 0; i < size; i++) { Set(6, i, i % 2 == 0); Set(i, 6, i % 2 == 0); }
        foreach (var (cx, cy) in new[] { (3, 3), (size - 4, 3), (3, size - 4) })
            for (var dy = -4; dy <= 4; dy++)
                for (var dx = -4; dx <= 4; dx++)
                {
                    int x = cx + dx, y = cy + dy, d = Math.Max(Math.Abs(dx), Math.Abs(dy));
                    if (x >= 0 && x < size && y >= 0 && y < size) Set(x, y, d != 2 && d != 4);
                }
        if (v > 1)
            for (var dy = -2; dy <= 2; dy++)
                for (var dx = -2; dx <= 2; dx++) Set(size - 7 + dx, size - 7 + dy, Math.Max(Math.Abs(dx), Math.Abs(dy)) != 1);
        // format information: level L (01), mask 0
        var rem = 1 << 3;
        for (var i = 0; i < 10; i++) rem = (rem << 1) ^ ((rem >> 9) * 0x537);
        var format = ((1 << 3) << 10 | rem) ^ 0x5412;
        bool F(int i) => ((format >> i) & 1) == 1;
        for (var i = 0; i <= 5; i++) Set(8, i, F(i));
        Set(8, 7, F(6)); Set(8, 8, F(7)); Set(7, 8, F(8));
        for (var i = 9; i < 15; i++) Set(14 - i, 8, F(i));
        for (var i = 0; i < 8; i++) Set(size - 1 - i, 8, F(i));
        for (var i = 8; i < 15; i++) Set(8, size - 15 + i, F(i));
        Set(8, size - 8, true);
        // the codewords, zigzag from the bottom right, with mask 0 ((x + y) even flips)
        var k = 0;
        for (var right = size - 1; right >= 1; right -= 2)
        {
            if (right == 6) right = 5;
            for (var vert = 0; vert < size; vert++)
                for (var j = 0; j < 2; j++)
                {
                    int x = right - j, y = ((right + 1) & 2) == 0 ? size - 1 - vert : vert;
                    if (fixedAt[y, x]) continue;
                    var dark = k < all.Length * 8 && ((all[k >> 3] >> (7 - (k & 7))) & 1) == 1;
                    k++;
                    m[y, x] = dark ^ ((x + y) % 2 == 0);
                }
        }
        return m;
    }

    static byte Mul(int x, int y)
    {
        var z = 0;
        for (var i = 7; i >= 0; i--) { z = (z << 1) ^ ((z >> 7) * 0x11D); z ^= ((y >> i) & 1) * x; }
        return (byte)z;
    }

    /// Reed-Solomon error correction words of the data.
    static byte[] Ecc(byte[] data, int n)
    {
        var div = new byte[n];
        div[n - 1] = 1;
        byte root = 1;
        for (var i = 0; i < n; i++)
        {
            for (var j = 0; j < n; j++) { div[j] = Mul(div[j], root); if (j + 1 < n) div[j] ^= div[j + 1]; }
            root = Mul(root, 2);
        }
        var r = new byte[n];
        foreach (var b in data)
        {
            var f = b ^ r[0];
            Array.Copy(r, 1, r, 0, n - 1);
            r[n - 1] = 0;
            for (var i = 0; i < n; i++) r[i] ^= Mul(div[i], f);
        }
        return r;
    }

    /// A grey-scale PNG of the modules (dark = black), each `scale` pixels, with a white border;
    /// a 1x1 blank grid with border 0 gives a plain light picture.
    public static byte[] Image(bool[,] m, int scale, int border)
    {
        int n = m.GetLength(0), side = (n + 2 * border) * scale;
        var raw = new byte[side * (side + 1)];
        for (var y = 0; y < side; y++)
            for (var x = 0; x < side; x++)
            {
                int my = y / scale - border, mx = x / scale - border;
                var dark = my >= 0 && my < n && mx >= 0 && mx < n && m[my, mx];
                raw[y * (side + 1) + 1 + x] = dark ? (byte)0 : border == 0 ? (byte)0xC8 : (byte)0xFF;
            }
        using var z = new MemoryStream();
        using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal)) zs.Write(raw);
        using var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        void Chunk(string type, byte[] body)
        {
            var head = Encoding.ASCII.GetBytes(type);
            png.Write(BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(body.Length)));
            png.Write(head);
            png.Write(body);
            png.Write(BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(Crc(head.Concat(body)))));
        }
        var ihdr = new byte[13];
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(ihdr, side);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), side);
        ihdr[8] = 8; // 8-bit grey
        Chunk("IHDR", ihdr);
        Chunk("IDAT", z.ToArray());
        Chunk("IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static uint Crc(IEnumerable<byte> bytes)
    {
        var c = 0xFFFFFFFFu;
        foreach (var b in bytes)
        {
            c ^= b;
            for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
        }
        return ~c;
    }
}
