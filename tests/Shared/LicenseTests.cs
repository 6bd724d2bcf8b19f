/*
 * Checks that a missing licence is logged as a warning without throwing, and how often it is
 * logged. A sink is installed for the duration of the test to capture the warnings.
 */
using System.Collections.Generic;
using Avalonia.Logging;
using QuaneniaSoftware.Properties;
using Xunit;

namespace Tests.Shared;

public class LicenseTests
{
    /// <summary>
    /// The product id 4711 is what identifies this product's warnings in the captured log.
    /// </summary>
    private sealed class TestProductInfo : UIAssemblyInfoBase
    {
        public override int ProductId => 4711;
    }

    private sealed class CapturingSink : ILogSink
    {
        public List<string> Messages { get; } = new();
        /// <summary>
        /// Only the Quanenia area is captured, and each entry records the level and the property
        /// values.
        /// </summary>
        public bool IsEnabled(LogEventLevel level, string area) => area == "Quanenia";
        public void Log(LogEventLevel level, string area, object? source, string messageTemplate) => Log(level, area, source, messageTemplate, []);
        public void Log(LogEventLevel level, string area, object? source, string messageTemplate, params object?[] propertyValues)
        {
            lock (Messages)
                Messages.Add($"{level}: {string.Join(" ", propertyValues)}");
        }
    }

    [Fact]
    public void MissingLicenceIsReportedOncePerProductWithoutThrowing()
    {
        var sink = new CapturingSink();
        // The global sink is saved and restored in finally, so other tests keep their logger even
        // if validation throws.
        var previous = Logger.Sink;
        Logger.Sink = sink;
        try
        {
            var product = new TestProductInfo();
            product.ValidateLicense(this);
            // The same instance does not report again, even for another caller, but a new instance
            // reports once more, which gives two warnings in total.
            product.ValidateLicense(new object());
            new TestProductInfo().ValidateLicense(this);
        }
        finally
        {
            Logger.Sink = previous;
        }

        var reports = sink.Messages.FindAll(m => m.Contains("4711"));
        Assert.Equal(2, reports.Count);
        Assert.All(reports, m => Assert.StartsWith("Warning: No licence was found", m));
    }
}
