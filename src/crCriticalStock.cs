/*
 * Binds the embedded Crystal Reports file crCriticalStock.rpt to a typed ReportClass and exposes
 * its seven report sections by position. CachedcrCriticalStock implements ICachedReport so a
 * report cache or viewer can obtain new crCriticalStock instances through CreateReport. The cache
 * settings are fixed: caching on, database logon info not shared, the library's default timeout
 * and no custom cache key. All property setters in both classes discard assigned values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;

namespace ProcurementManagment
{
/// <summary>
/// Summary description for crCriticalStock.
/// </summary>
public class crCriticalStock : ReportClass
{
	public crCriticalStock()
	{
	}
	public override string ResourceName
	{
		get
		{
			return "crCriticalStock.rpt";
		}
		set
		{
			// do nothing
		}
	}

	public override bool NewGenerator
	{
		get
		{
			return true;
		}
		set
		{
			// do nothing
		}
	}
  
		/// <summary>
		/// The namespace-qualified resource name under which the report file is looked up in the
		/// assembly.
		/// </summary>
		public override string FullResourceName
		{
			get
			{
				return "ProcurementManagment.crCriticalStock.rpt";
			}
			set
			{
				// do nothing
			}
		}
	
	/// <summary>
	/// Each section property indexes ReportDefinition.Sections by position (0 to 6); if the
	/// report's section layout changes, these return different sections or throw. The attributes
	/// hide them from the property grid and designer serialization.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section1
		{
			get
			{
				return this.ReportDefinition.Sections[0];
			}
		}
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section2
		{
			get
			{
				return this.ReportDefinition.Sections[1];
			}
		}
	/// <summary>
	/// The group header sits at index 2 and its footer at index 4, with Section3 between them.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection1
		{
			get
			{
				return this.ReportDefinition.Sections[2];
			}
		}
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section3
		{
			get
			{
				return this.ReportDefinition.Sections[3];
			}
		}
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection1
		{
			get
			{
				return this.ReportDefinition.Sections[4];
			}
		}
	
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section4
		{
			get
			{
				return this.ReportDefinition.Sections[5];
			}
		}
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CrystalDecisions.CrystalReports.Engine.Section Section5
		{
			get
			{
				return this.ReportDefinition.Sections[6];
			}
		}
	}

/// <summary>
/// Gives the component a toolbox icon taken from the report.bmp resource next to ExportOptions.
/// </summary>
[ToolboxBitmapAttribute(typeof(ExportOptions), "report.bmp")]
public class CachedcrCriticalStock : Component, ICachedReport
{
	public CachedcrCriticalStock()
	{
	}
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual bool IsCacheable
	{
		get 
		{ 
			return true; 
		}
	
		set 
		{ 
		}

	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual bool ShareDBLogonInfo
	{
		get 
		{
			// False, so cached reports do not share database logon information.
			return false;
		}
	
		set 
		{
		}

	}
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual TimeSpan CacheTimeOut
	{
		get 
		{ 
			return CachedReportConstants.DEFAULT_TIMEOUT; 
		}
	
		set 
		{ 
		}

	}
	
	/// <summary>
	/// Builds a fresh report on every call and passes on this component's Site so design-time
	/// services reach it.
	/// </summary>
	public virtual ReportDocument CreateReport()
	{
		crCriticalStock rpt = new crCriticalStock();
		rpt.Site = this.Site;
		return rpt;
	}

	public virtual string GetCustomizedCacheKey(RequestContext request)
	{ 
		// Returning null leaves the cache key to the cache itself.
		return null;
	}
}

}
