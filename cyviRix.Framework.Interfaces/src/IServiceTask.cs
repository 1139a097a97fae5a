/*
 * IServiceTask is a cancellable unit of work that reports a percentage and a message while
 * running. IServiceTaskManager is a session-bound WCF contract that starts such a task from a type
 * name, a Type or an instance and returns a Guid. The caller then passes that Guid to the status,
 * completion, result, cancel, exists and dispose calls.
 */
using System;
using System.ServiceModel;

namespace cyviRix.Framework.Interfaces
{
	public interface IServiceTask 
	{
		bool Cancel{get;set;}
		int StatusPercentComplete{get;}
		string StatusMessage{get;}
		object Start(object[] parameters, IContext[] contexts);
	}

	[ServiceContract(SessionMode=SessionMode.Required)]
	public interface IServiceTaskManager
	{	
		[OperationContract]
		[NetDataContract]
		Guid StartServerAsyncTask(string typeName, object[] args,  bool autoDispose, IContext[] contexts, string machineName);

		[OperationContract]
		[NetDataContract]
		Guid StartServerAsyncTaskType(Type type, object[] args,  bool autoDispose, IContext[] contexts, string machineName);

		/// <summary>
		/// This overload takes a task instance, and its explicit Name keeps it apart from the
		/// type-name overload, because WCF rejects duplicate operation names.
		/// </summary>
		[OperationContract(Name="StartServerAsyncTaskWithService")]
		[NetDataContract]
		Guid StartServerAsyncTask(IServiceTask service, object[] args,  bool autoDispose, IContext[] contexts, string machineName);

		[OperationContract] 
		[NetDataContract]
		void Cancel(Guid taskID);

		/// <summary>
		/// Returns completion, message and percent together through out parameters in one round
		/// trip.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		void GetStatus(Guid taskID, 
			out bool isComplete, out string message, 
			out int percentComplete);

		[OperationContract]
		[NetDataContract]
		bool IsComplete(Guid taskID);

		[OperationContract]
		[NetDataContract]
		object GetResult(Guid taskID);

		[OperationContract]
		[NetDataContract]
		void Dispose(Guid taskID);

		[OperationContract]
		[NetDataContract]
		bool Exists(Guid taskID);
            
	}
}
