// Stand-in for the Crystal Reports engine, not the engine: only the types and members that the typed
// reports and their cache wrappers use. A report reads its section names from its embedded layout
// (one name a line, in layout order) and renders nothing.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : Component
    {
    }

    public class ReportClass : ReportDocument
    {
        private ReportDefinition reportDefinition;

        public virtual string ResourceName { get; set; }
        public virtual bool NewGenerator { get; set; }
        public virtual string FullResourceName { get; set; }

        public ReportDefinition ReportDefinition
        {
            get
            {
                if (reportDefinition == null)
                {
                    Stream layout = GetType().Assembly.GetManifestResourceStream(FullResourceName)
                        ?? throw new InvalidOperationException("Report layout '" + FullResourceName + "' is not embedded in " + GetType().Assembly.GetName().Name);
                    using (StreamReader reader = new StreamReader(layout))
                        reportDefinition = new ReportDefinition { Sections = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries)
                            .Select(name => new Section { Name = name.Trim() }).ToArray() };
                }
                return reportDefinition;
            }
        }
    }

    public class ReportDefinition
    {
        public Section[] Sections { get; set; }
    }

    public class Section
    {
        public string Name { get; set; }
    }
}

namespace CrystalDecisions.ReportSource
{
    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    public static class CachedReportConstants
    {
        // The stand-in's own default.
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(1);
    }
}

namespace CrystalDecisions.Shared
{
    public class RequestContext
    {
    }

    public class ExportOptions
    {
    }
}
