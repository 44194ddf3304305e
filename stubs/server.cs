// Stand-in for the verification server.
#:sdk Microsoft.NET.Sdk.Web
#:property PublishAot=false
var app = WebApplication.Create(args);
var codes = app.Configuration["codes"]!.Split(',');
var receipts = new System.Collections.Concurrent.ConcurrentDictionary<string, Receipt>();

app.MapPost("api/check", (Request request) => codes.Contains(request.Code)
    ? Results.Ok(new { noticeVersion = "2026-11-17.2", retentionDays = 30 })
    : Results.NotFound(new { error = "El código no existe o caducó." }));
app.MapPost("api/reports", (Request request) =>
    receipts.AddOrUpdate(request.SubmissionId, _ => new(Guid.NewGuid(), DateTimeOffset.Now, false), (_, receipt) => receipt with { Duplicate = true }));
app.Run();

record Request(string Code, string SubmissionId);
record Receipt(Guid ReceiptId, DateTimeOffset ReceivedAt, bool Duplicate);
