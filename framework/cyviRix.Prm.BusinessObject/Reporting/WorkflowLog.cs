using System;
using System.Collections.Generic;
using System.Text;

namespace cyviRix.Framework.Reporting
{
	/// <summary>
	/// A tree of log lines a workflow (a billing batch, a financial note audit ...) writes as it goes: Create with a
	/// receivable type opens a root, Create with a parent opens a child under it (written from its callers; it lives in
	/// the business-object assembly because ARBatch takes it).
	/// </summary>
	public class WorkflowLog
	{
		private readonly List<WorkflowLog> children = new List<WorkflowLog>();
		private readonly List<KeyValuePair<string, bool>> lines = new List<KeyValuePair<string, bool>>();

		private WorkflowLog(string name, short receivableType, WorkflowLog parent)
		{
			Name = name;
			ReceivableType = receivableType;
			Parent = parent;
			Started = DateTime.Now;
		}

		public string Name { get; private set; }
		public short ReceivableType { get; private set; }
		public WorkflowLog Parent { get; private set; }
		public DateTime Started { get; private set; }
		public IList<WorkflowLog> Children { get { return children.AsReadOnly(); } }

		/// <summary>True when this log or one below it has an error line.</summary>
		public bool HasErrors
		{
			get { return lines.Exists(l => l.Value) || children.Exists(c => c.HasErrors); }
		}

		public static WorkflowLog Create(string name, short receivableType)
		{
			return new WorkflowLog(name, receivableType, null);
		}

		public static WorkflowLog Create(string name, WorkflowLog parent)
		{
			var log = new WorkflowLog(name, parent == null ? (short)0 : parent.ReceivableType, parent);
			if (parent != null)
				parent.children.Add(log);
			return log;
		}

		public void Add(string line)
		{
			Add(line, false);
		}

		public void Add(string line, bool isError)
		{
			lines.Add(new KeyValuePair<string, bool>(line, isError));
		}

		/// <summary>The tree as indented text, errors marked.</summary>
		public override string ToString()
		{
			var text = new StringBuilder();
			Write(text, 0);
			return text.ToString();
		}

		private void Write(StringBuilder text, int depth)
		{
			string indent = new string(' ', depth * 2);
			text.AppendLine(indent + Name);
			foreach (var line in lines)
				text.AppendLine(indent + "  " + (line.Value ? "ERROR: " : "") + line.Key);
			foreach (var child in children)
				child.Write(text, depth + 1);
		}
	}
}
