// HL7 escape sequences of one message (missing class, written from its callers in the parsers): its delimiters written as
// \F\ \S\ \T\ \R\ \E\ become the characters again; other sequences (\.br\, \X0D0A\ ...) are kept for the processors.
using System.Text;

namespace cyviRix.Framework.InterfaceEngine.Parser
{
	public class escaping
	{
		private readonly string _field, _component, _repeat, _escape, _subcomponent;

		public escaping(string field, string component, string repeat, string escape, string subcomponent)
		{
			_field = field;
			_component = component;
			_repeat = repeat;
			_escape = escape;
			_subcomponent = subcomponent;
		}

		public string unescape(string data)
		{
			StringBuilder sb = new StringBuilder();
			int i = 0;
			while (i < data.Length)
			{
				if (i + 2 >= data.Length || data[i].ToString() != _escape || data[i + 2].ToString() != _escape)
				{
					sb.Append(data[i]);
					i++;
					continue;
				}
				switch (data[i + 1])
				{
					case 'F': sb.Append(_field); break;
					case 'S': sb.Append(_component); break;
					case 'T': sb.Append(_subcomponent); break;
					case 'R': sb.Append(_repeat); break;
					case 'E': sb.Append(_escape); break;
					default: sb.Append(data, i, 3); break;
				}
				i += 3;
			}
			return sb.ToString();
		}
	}
}
