/*
 * Hands out its values one per request in order, ignoring which parameter asks, and returns false
 * once they run out.
 */
using System.Reflection;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class OrderParameterSetter:IParameterSetter
	{
		private object[]	_ParamList;
		private int		_counter;

		public			OrderParameterSetter(params object[] _Params)
		{
			_ParamList = _Params;
		}

		/// <summary>
		/// Must run before each argument build, or the counter carries on from the previous run.
		/// </summary>
		public void		reset()
		{
			_counter = 0;
		}

		public bool		GetParameterValue(System.Reflection.ParameterInfo pi, int ParameterLoc, ref object parameter)
		{
			if ( _counter >= _ParamList.Length )
			{
				return false;
			}
			parameter = _ParamList[_counter++];
			return true;
		}
	}
}
