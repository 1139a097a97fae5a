/*
 * Base for engine jobs: a subclass implements StartJob and overrides Start, then pulls its
 * database context and JobHistory out of the loosely typed arrays with the Get helpers. Job
 * parameters arrive as an XML fragment of Control elements, which are looked up by Name and then
 * read through their Value or Guid attribute. The Cancel flag and the status fields are state
 * shared between the host and the running job's loop.
 */
using System;
using System.Xml;
using Neo.Core;
using log4net;
using Neo.Framework;

using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace cyviRix.JobEngine.Jobs
{
	public abstract class JobBase : ApplicationServer.Interfaces.Jobs.IJobInstance, IServiceTask
	{
		protected string			_statusMsg = "";
		protected bool				_cancel;
		protected int				_percentCompleted;
		protected static readonly ILog logger = cyviRix.Framework.Util.Logging.MyLogger;

		public abstract void		StartJob(JobHistory eo, IDBContext dbContext, string sParams);


		/// <summary>
		/// Takes the first IDBContext found and throws when there is none, so no job runs without
		/// one.
		/// </summary>
		protected IDBContext		GetDBContext(IContext[] contexts)
		{
			IDBContext			dbContext = null;
			foreach ( IContext context in contexts)
			{
				if ( context is IDBContext )
				{
					dbContext	= (IDBContext)context;
					break;
				}
			}
			if ( dbContext == null )
			{
				throw new Exception("Job started without IDBContext");
			}
			return dbContext;
		}

		/// <summary>
		/// Returns null rather than throwing when no JobHistory was passed.
		/// </summary>
		protected JobHistory		GetJobHistory(object[] parameters)
		{
			JobHistory	eo = null;
			foreach ( object p in parameters)
			{
				if ( p is JobHistory)
				{
					eo = (JobHistory)p;
					break;
				}
			}
			return eo;
		}

		/// <summary>
		/// The root wrapper lets a fragment with several top-level elements parse, and FirstChild
		/// is that root element.
		/// </summary>
		protected XmlNode		GetXmlNodes(string parms)
		{
			XmlDocument	xmlDoc	= new XmlDocument();
			xmlDoc.XmlResolver	= null;
			xmlDoc.LoadXml("<root>" + parms + "</root>");
			return xmlDoc.FirstChild;
		}

		protected XmlNode		GetControl(XmlNode node, string controlName)
		{
			return node.SelectSingleNode("descendant::Control[@Name='" + controlName + "']");
		}

		protected string		GetValue(XmlNode node, string attributeName)
		{
			XmlAttribute	aValueAttribute = node.Attributes[attributeName];
			if ( aValueAttribute != null )
			{
				return aValueAttribute.Value;
			}
			else
			{
				return null;
			}
		}

		protected string		GetValue(XmlNode node)
		{
			return GetValue(node, "Value");
		}

		/// <summary>
		/// Example: for "&lt;Control Name='Mode' Value='fast'/&gt;", asking for "Mode" gives "fast"
		/// and an unknown name gives null.
		/// </summary>
		protected string		GetControlValue(XmlNode xmlParms, string controlName)
		{
			XmlNode		node;

			node	= GetControl(xmlParms, controlName);
			if (node == null)
				return (null);
			return (GetValue(node));
		}

		/// <summary>
		/// An absent or empty Guid attribute gives Guid.Empty; a malformed value makes the Guid
		/// constructor throw FormatException.
		/// </summary>
		protected Guid			GetGuid(XmlNode node)
		{
			string		strGuid = GetValue(node, "Guid");
			if ( string.IsNullOrEmpty(strGuid) )
				return (Guid.Empty);
			return (new Guid(strGuid));
		}

		protected Guid			GetControlGuid(XmlNode xmlParms, string controlName)
		{
			XmlNode	node;

			node	= GetControl(xmlParms, controlName);
			if (node == null)
				return (Guid.Empty);
			return (GetGuid(node));
		}

		public virtual object	Start(object[] parameters, IContext[] contexts)
		{
			return null;
		}

		public virtual bool		Cancel
		{
			get 
			{
				return(_cancel); 
			}
			set 
			{
				_cancel = value;
			}
		}

		public virtual string	StatusMessage 
		{
			get{ return _statusMsg;}
		}


		public virtual int		StatusPercentComplete 
		{
			get{ return _percentCompleted;}
		}
	}

}
