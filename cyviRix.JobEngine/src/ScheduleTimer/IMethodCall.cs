/*
 * Contract for invoking a method synchronously or asynchronously, using either its own parameter
 * list or a parameter setter the caller supplies; the two internal delegates match the synchronous
 * call shapes.
 */
using System;

namespace cyviRix.JobEngine.ScheduleTimer
{
    internal delegate object Exec();
    internal delegate object Exec2(IParameterSetter Params);

    public interface IMethodCall
    {
        ParameterSetterList ParamList { get; }
        object Execute();
        object Execute(IParameterSetter Params);
        IAsyncResult BeginExecute(AsyncCallback callback, object obj);
        IAsyncResult BeginExecute(IParameterSetter Params, AsyncCallback callback, object obj);
    }
}
