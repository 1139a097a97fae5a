/*
 * Fills a method's argument array by asking each setter in the order it was added and taking the
 * first that answers for a position.
 */
using System.Reflection;
using System.Collections;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class ParameterSetterList
	{
		private ArrayList _List = new ArrayList();

		public ParameterSetterList()
		{
			
		}

		public void		Add(IParameterSetter setter)
		{
			_List.Add(setter);
		}

		public IParameterSetter[]	ToArray()
		{
			return (IParameterSetter[])_List.ToArray(typeof(IParameterSetter));
		}

		/// <summary>
		/// Rewinds every setter so that order-based ones restart at their first value.
		/// </summary>
		public void				reset()
		{
			foreach (IParameterSetter setter in _List )
			{
				setter.reset();
			}
		}

		/// <summary>
		/// A position no setter fills stays null. Example: a single order setter holding (1, 2),
		/// used for a three-parameter method, gives [1, 2, null].
		/// </summary>
		public object[]		GetParameters(MethodInfo Method)
		{
			ParameterInfo[]	args = Method.GetParameters();

			object[] parameters = new object[args.Length];

			for(int i = 0; i < args.Length; i++)
			{
				SetValue(args[i], i, ref parameters[i]);
			}

			return parameters;
		}

		/// <summary>
		/// LastSetter is asked only for positions the list left empty, so the stored setters take
		/// precedence.
		/// </summary>
		public object[]		GetParameters(MethodInfo Method, IParameterSetter LastSetter)
		{
			ParameterInfo[]	args = Method.GetParameters();

			object[] parameters = new object[args.Length];

			for(int i = 0; i < args.Length; i++)
			{
				if ( !SetValue(args[i], i, ref parameters[i]) )
				{
					LastSetter.GetParameterValue(args[i], i, ref parameters[i]);
				}
			}

			return parameters;
		}

		private bool		SetValue(ParameterInfo Info, int i, ref object Value)
		{
			foreach (IParameterSetter setter in _List )
			{
				if ( setter.GetParameterValue(Info, i, ref Value) )
				{
					return true;
				}
			}

			return false;
		}
	}
}
