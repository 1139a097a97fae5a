/*
 * Wraps a delegate as a schedulable call whose arguments are assembled by the inherited parameter
 * setters on every run. It runs either synchronously through Execute or through a delegate's
 * asynchronous BeginInvoke.
 */
using System;
using System.Reflection;

namespace cyviRix.JobEngine.ScheduleTimer
{
	public class DelegateMethodCall:MethodCallBase, IMethodCall
	{
		private Delegate	_f;
		private Exec		_exec;

		public				DelegateMethodCall(Delegate f)
		{
			_f = f;
		}

		public				DelegateMethodCall(Delegate f, params object[] Params)
		{
			// Fewer values than the delegate has parameters are allowed, and later setters fill
			// the rest; more values are rejected here.
			if ( f.Method.GetParameters().Length < Params.Length )
			{
				throw new ArgumentException("Too many parameters specified for delegate",
					"f");
			}
			_f = f;
			base.ParamList.Add(new OrderParameterSetter(Params));
		}

		public				DelegateMethodCall(Delegate f, IParameterSetter Params)
		{
			_f = f;
			base.ParamList.Add(Params);
		}

		#region IMethodCall Members

		public Delegate		f
		{
			get
			{
				return _f; 
			} 
			set
			{
				_f = value;
			}
		}

		public MethodInfo	Method
		{
			get
			{
				return _f.Method;
			}
		}

		public object		Execute()
		{
			return f.DynamicInvoke(GetParameterList(Method));
		}

		/// <summary>
		/// The given setter fills only the positions that the stored setters leave empty.
		/// </summary>
		public object		Execute(IParameterSetter Params)
		{
			return f.DynamicInvoke(GetParameterList(Method, Params));
		}

		public IAsyncResult	BeginExecute(AsyncCallback callback, object obj)
		{
			_exec		= new Exec(Execute);
			return   _exec.BeginInvoke(callback, obj);
		}

		public IAsyncResult	BeginExecute(IParameterSetter Params, AsyncCallback callback, object obj)
		{
			Exec2	exec;

			exec	= new Exec2(Execute);

			return exec.BeginInvoke(Params, callback, obj);
		}
		#endregion
	}
}
