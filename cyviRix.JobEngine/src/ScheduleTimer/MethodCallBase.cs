/*
 * Holds the ordered parameter setters shared by the method-call wrappers and builds argument
 * arrays from them.
 */
using System.Reflection;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class MethodCallBase
	{
		public MethodCallBase()
		{
			
		}

		ParameterSetterList	_ParamList = new ParameterSetterList();

		public ParameterSetterList 	ParamList
		{
			get
			{
				return _ParamList;
			}
		}

		protected object[]		GetParameterList(MethodInfo Method)
		{
			// Resetting first rewinds order-based setters, so every call starts again from their
			// first value.
			this.ParamList.reset();
			object[] ret = ParamList.GetParameters(Method);
			return ret;
		}

		protected object []		GetParameterList(MethodInfo Method, IParameterSetter Params)
		{
			this.ParamList.reset();
			if (Params != null)
				Params.reset();
			object[] ret = ParamList.GetParameters(Method, Params);
			return ret;
		}
	}
}
