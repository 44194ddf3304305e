/*
 * Record of one account finding; Verified stays false unless set explicitly.
 */
namespace NGuard;

internal sealed record IdentityFinding(
    string Kind,
    string Provider,
    string AccountId,
    string AccountName,
    string Email,
    string Source,
    bool Verified = false);
