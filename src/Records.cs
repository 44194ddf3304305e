/*
 * Immutable records for the analysis results, the user's consent and the submission sent to the
 * server, plus the check and receipt replies read back from it.
 */
namespace NGuard;

internal sealed record LocalAnalysisReport(string ReviewedAt, bool SelectionConfirmed, IdentityFinding[] Findings, SourceCoverage[] Coverage);

internal sealed record AnalysisDraft(IdentityFinding[] Findings, SourceCoverage[] Coverage);

internal sealed record Consent(bool Accepted, string Version, string AcceptedAt);

/// <summary>
/// ReportJson holds the report as a JSON string rather than as a nested object.
/// </summary>
internal sealed record Submission(int SchemaVersion, string Code, string SubmissionId, Consent Consent, string ReportJson, string Signature);

internal sealed record Receipt(string ReceiptId, string ReceivedAt, bool Duplicate);

internal sealed record CheckResult(string ExpiresAt, string NoticeVersion, int RetentionDays);
