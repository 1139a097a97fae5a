/*
 * Supplies arguments by parameter name from a hashtable and ignores position; a missing name
 * returns false so another setter can fill that slot.
 */
using System.Reflection;
using System.Collections;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class NamedParameterSetter:IParameterSetter
	{
		private Hashtable	_Params;

		public				NamedParameterSetter(Hashtable	Params)
		{
			
			_Params = Params;
		}

		#region IParameterSetter Members

		/// <summary>
		/// There is nothing to rewind, since lookups keep no state.
		/// </summary>
		public void		reset()
		{
			
		}

		public bool		GetParameterValue(ParameterInfo pi, int ParameterLoc, ref object parameter)
		{
			string	name;

			name	  = pi.Name;
			if ( !_Params.ContainsKey(name) )
			{
				return false;
			}
			
			parameter = _Params[name];

			return true;
		}
		#endregion
	}
}
