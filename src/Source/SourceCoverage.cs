/*
 * Immutable record pairing a source with a status, both plain strings.
 */
namespace NGuard;

internal sealed record SourceCoverage(string Source, string Status);
