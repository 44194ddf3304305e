/*
 * Immutable record combining SystemReport, HardwareReport and warnings; LocalAnalysis may be
 * omitted and is then null.
 */
namespace NGuard;

internal sealed record DeviceReport(
    string CapturedAt,
    string AppVersion,
    string DeviceId,
    string DevicePublicKey,
    string DeviceKeyStorage,
    SystemReport System,
    HardwareReport Hardware,
    string[] CollectionWarnings,
    LocalAnalysisReport? LocalAnalysis = null);
