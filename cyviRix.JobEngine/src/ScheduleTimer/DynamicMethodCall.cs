/*
 * Same contract as the delegate-based call, but over a MethodInfo and a target object, invoked
 * through reflection with arguments built by the inherited setters.
 */
using System;
using System.Reflection;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class DynamicMethodCall:MethodCallBase, IMethodCall
	{
		private object		_obj;
		private MethodInfo	_method;
		private Exec		_exec;

		/// <summary>
		/// A null target suits only a static method, since reflection needs an instance otherwise.
		/// </summary>
		public				DynamicMethodCall(MethodInfo method)
		{
			_obj	= null;
			_method	= method;
		}

		public				DynamicMethodCall(object obj, MethodInfo method)
		{
			_obj	= obj;
			_method	= method;
		}

		public				DynamicMethodCall(object obj, MethodInfo method, IParameterSetter setter)
		{
			_obj	= obj;
			_method	= method;
			base.ParamList.Add(setter);
		}

		#region IMethodCall Members

		public MethodInfo	Method
		{
			get
			{ 
				return _method; 
			}
			set
			{
				_method = value;
			}
		}

		public object		Execute()
		{
			return _method.Invoke(_obj, GetParameterList(Method));
		}

		public object		Execute(IParameterSetter Params)
		{
			// Positions left empty by the stored setters are filled from Params.
			return _method.Invoke(_obj,GetParameterList(Method, Params));
		}

		/// <summary>
		/// Runs Execute asynchronously through the Exec delegate's BeginInvoke.
		/// </summary>
		public IAsyncResult	BeginExecute(AsyncCallback callback, object obj)
		{
			_exec		= new Exec(Execute);
			return   _exec.BeginInvoke(callback, null);
		}

		public IAsyncResult	BeginExecute(IParameterSetter Params, AsyncCallback callback, object obj)
		{
			Exec2	exec;

			exec		= new Exec2(Execute);
		    return exec.BeginInvoke(Params, callback, null);
		}
		#endregion
	}

}
