/*
 * Checks that the cached report wrapper creates a crCriticalStock inside the wrapper's own
 * component site and reports fixed cache settings. It also checks that the report exposes the
 * seven named sections of its layout.
 */
using System.ComponentModel;
using CrystalDecisions.ReportSource;
using ProcurementManagment;
using Xunit;

public class ReportTests
{
    [Fact]
    public void CachedReportCreatesTheCriticalStockReportInItsSite()
    {
        Container container = new Container();
        CachedcrCriticalStock cache = new CachedcrCriticalStock();
        // Adding the cache to a Container gives it a Site, which CreateReport is expected to pass
        // on to the report it builds.
        container.Add(cache);
        crCriticalStock report = Assert.IsType<crCriticalStock>(cache.CreateReport());
        Assert.Same(cache.Site, report.Site);
        ICachedReport cached = cache;
        Assert.True(cached.IsCacheable);
        Assert.False(cached.ShareDBLogonInfo);
        Assert.Equal(CachedReportConstants.DEFAULT_TIMEOUT, cached.CacheTimeOut);
        Assert.Null(cached.GetCustomizedCacheKey(null));
    }

    [Fact]
    public void SectionAccessorsGiveTheNamedSectionsOfTheEmbeddedLayout()
    {
        crCriticalStock report = new crCriticalStock();
        Assert.Equal("Section1", report.Section1.Name);
        Assert.Equal("Section2", report.Section2.Name);
        Assert.Equal("GroupHeaderSection1", report.GroupHeaderSection1.Name);
        Assert.Equal("Section3", report.Section3.Name);
        Assert.Equal("GroupFooterSection1", report.GroupFooterSection1.Name);
        Assert.Equal("Section4", report.Section4.Name);
        Assert.Equal("Section5", report.Section5.Name);
    }
}
