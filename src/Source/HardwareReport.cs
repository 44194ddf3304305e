/*
 * Value-equal record of hardware details, with RAM counted in bytes.
 */
namespace NGuard;

internal sealed record HardwareReport(
    string Manufacturer,
    string Model,
    string Processor,
    int LogicalProcessors,
    long RamBytes);
