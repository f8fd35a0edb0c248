/*
 * A process-wide singleton that keeps the in-memory component list and mirrors additions and
 * deletions into a Sofa.xml document. The folder for that file depends on how the process runs,
 * and when no folder applies the XML side is skipped and only CmpList changes. It also converts
 * IfExists and UpdateIntervalType values to and from the text stored in the XML, so the write and
 * read helpers must stay in step.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Deployment.Application;
using log4net;
using System.Reflection;
using Sofa.Component;

namespace Sofa.Commons
{
	public class CmpModelManager
	{
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private CmpModelManager() { }

		/// <summary>
		/// Recomputed on each access. A ClickOnce network deployment uses the roaming application
		/// data folder, a local run uses the debug directory, and a run hosted by PresentationHost
		/// gets null, which turns off file persistence.
		/// </summary>
		private static string s_AppPath
		{
			get
			{
				if (!ApplicationDeployment.IsNetworkDeployed)
				{
					if (Process.GetCurrentProcess().ProcessName != "PresentationHost")
					{
						return Path.Combine(ContainerParameter.DebugDirectoryLocation, "Sofa");
					}
					else return null;
				}
				else
					return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sofa");
			}
		}
		private static string s_AppFile { get { return s_AppPath != null ? Path.Combine(s_AppPath, "Sofa.xml") : null; } }

		private XDocument m_CmpFile = null;

		private static CmpModelManager m_Instance = null;
		private static readonly object s_InstanceLocker = new object();

		/// <summary>
		/// Created on first access; every access takes the lock, so concurrent first calls still
		/// share one instance.
		/// </summary>
		public static CmpModelManager Instance
		{
			get
			{
				lock (s_InstanceLocker)
				{
					if (m_Instance == null)
					{
						m_Instance = new CmpModelManager();
					}
					return m_Instance;
				}
			}
		}

        private List<CmpModelBase> cmpList;


        public List<CmpModelBase> CmpList
        {
          get { return cmpList; }
          set { cmpList = value; }
        }

		/// <summary>
		/// Returns a new empty list on each call and leaves CmpList untouched.
		/// </summary>
		public List<CmpModelBase> LoadData()
		{
			return new List<CmpModelBase>();
		}

		/// <summary>
		/// Case-insensitive through ToUpper: "useit" gives UseIt, while unrecognised text such as
		/// "Never" gives Default. A null argument throws NullReferenceException from ToUpper.
		/// </summary>
		public IfExists FromStringToIfExists(string ifExistsStr)
		{
			string ifExists = ifExistsStr.ToUpper();

			if (ifExists == "ASK")
				return IfExists.Ask;
			else if (ifExists == "DEFAULT")
				return IfExists.Default;
			else if (ifExists == "DONOTUSEIT")
				return IfExists.DoNotUseIt;
			else if (ifExists == "USEIT")
				return IfExists.UseIt;
			else
				return IfExists.Default;
		}

		/// <summary>
		/// Only MONTH and WEEK are recognised, ignoring case; any other text, empty included, gives
		/// Day.
		/// </summary>
		public UpdateIntervalType FromStringToUpdateIntervalType(string updateIntervalType)
		{
			String caseUpdateIntervalType = updateIntervalType.ToUpper();

			if (caseUpdateIntervalType == "MONTH")
				return UpdateIntervalType.Month;
			else if (caseUpdateIntervalType == "WEEK")
				return UpdateIntervalType.Week;
			else
				return UpdateIntervalType.Day;
		}

		/// <summary>
		/// The list is updated before the file, so if saving throws the in-memory entry stays.
		/// Enums are written through the to-string helpers so the matching FromString methods read
		/// them back.
		/// </summary>
		public void AddComponent(CmpModelBase cmp)
		{

			CmpList.Add(cmp);

			if (s_AppFile != null)
			{
				XElement xml_cmp = new XElement("Component", new XAttribute("ProductName", cmp.ProductName),
					new XElement("TargetContainerName", cmp.TargetContainerName),
					new XElement("Version", cmp.Version),
					new XElement("ControlDllName", cmp.ControlDllName),
					new XElement("ControlFullName", cmp.ControlFullName),
					new XElement("Label", cmp.Label),
					new XElement("UpdateIntervalType", FromUpdateIntervalTypeToString(cmp.UpdateIntervalType)),
					new XElement("UpdateIntervalValue", cmp.UpdateIntervalValue),
					new XElement("UpdateLastTime", cmp.UpdateLastTime),
					new XElement("ImageURI", cmp.ImageURI),
					new XElement("AvalonContentType", cmp.AvalonContentType),
					new XElement("AvalonPaneGroup", cmp.AvalonPaneGroup),
					new XElement("IfExists_DefaultValue", FromIfExistsToString(cmp.IfExists_DefaultValue)));
				// Requires a Container root with a ComponentList child; the whole document is
				// rewritten on each save.
				m_CmpFile.Element("Container").Element("ComponentList").Add(xml_cmp);
				m_CmpFile.Save(s_AppFile);

			}
		}

		public string FromUpdateIntervalTypeToString(UpdateIntervalType updateIntervalType)
		{
			if (updateIntervalType == UpdateIntervalType.Month) return "Month"; 
			else if(updateIntervalType == UpdateIntervalType.Week) return "Week"; 
			else return "Day";
		}

	

		public string FromIfExistsToString(IfExists ifExists)
		{
			if (ifExists == IfExists.Ask) return "Ask";
			else if (ifExists == IfExists.Default) return "Default";
			else if (ifExists == IfExists.DoNotUseIt) return "DoNotUseIt";
			else if (ifExists == IfExists.UseIt) return "UseIt";
			else return "Default";
		}

		public void DeleteApp(string productName)
		{
			// Single throws unless exactly one entry matches the cleaned-up name; the file is
			// matched on the same name.
			CmpList.Remove(CmpList.Single(c => c.ProductName == Helpers.cleanUpString(productName)));

			if (s_AppFile != null)
			{
				// Searches the whole document, so every Component with a matching ProductName
				// attribute is removed, not just the first.
				IEnumerable<XElement> cmps = m_CmpFile.Descendants("Component").Where(cmp => cmp.Attribute("ProductName").Value == Helpers.cleanUpString(productName));
				cmps.Remove();

				m_CmpFile.Save(s_AppFile);
			}
		}
	}
}
