// Stand-in for the Neo ORM's interfaces (entity objects, lists, maps, stores) and its signature-only types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Neo.Core
{
	public interface IEntityObject
	{
		ObjectContext Context { get; }
		DataRow Row { get; }
		DataRowState RowState { get; }
		/// <summary>An object[] holding the key value(s).</summary>
		object PrimaryKeyValues { get; }
		object GetProperty(string name);
		void SetProperty(string name, object value);
		bool IsDBNullValue(string column);
		object GetPropertyPath(string path);
		object GetPropertyPath(string path, bool throwOnMissingProperty);
		void Delete();
	}

	public interface IGeneralObject : IEntityObject
	{
	}

	public interface IEntityObjectList : IList
	{
		/// <summary>Empties the list; with deleteObjects the members are deleted too (written at SaveChanges).</summary>
		void Clear(bool deleteObjects);
	}

	public interface IEntityObjectList<T> : IEntityObjectList, IEnumerable<T> where T : IEntityObject
	{
		new T this[int index] { get; }
		new IEnumerator<T> GetEnumerator();
		void Add(T item);
		bool Contains(T item);
		int IndexOf(T item);
		T FindFirst(string filterExpression, params object[] filterValues);
		T FindUnique(string filterExpression, params object[] filterValues);
		IEntityObjectList<T> Find(string filterExpression, params object[] filterValues);
		void Sort(string property);
		void Sort(string property, SortDirection direction);
		void Sort(string[] properties, SortDirection direction);
		IEntityObjectList<T> GetSortedList(string property);
		IEntityObjectList<T> GetSortedList(string property, SortDirection direction);
	}

	public interface IEntityMap
	{
		Type ObjectType { get; }
		Type ConcreteObjectType { get; }
		string TableName { get; }
		string KeyColumn { get; }
		string[] Columns { get; }
		int GetPropertyMaxSize(string column);
	}

	/// <summary>Resolves services; the product's StructureMap container implements it.</summary>
	public interface ICompositionRoot
	{
		object GetInstance(Type type);
	}

	public interface IObjectStore
	{
	}

	public interface IFetchSpecification
	{
		IEntityMap EntityMap { get; }
		Qualifier Qualifier { get; }
		PropertyComparer[] SortOrderings { get; }
		int FetchLimit { get; }
	}

	public interface IDataStoreCommand
	{
		string CommandText { get; }
		CommandType CommandType { get; }
		IList<IDataParameter> Parameters { get; }
	}

	public interface IDbDataStore
	{
	}

	public interface ISqlDataStore
	{
		string DatabaseServer { get; }
		string Database { get; }
	}

	/// <summary>Rows sent back by a save of a synchronised data set (named in the product's service interfaces only).</summary>
	[Serializable]
	public class SyncRowData
	{
	}

	/// <summary>A row's columns do not match the entity's.</summary>
	[Serializable]
	public class ColumnMismatchException : Exception
	{
		public ColumnMismatchException(string message) : base(message) { }
	}
}
