// Stand-in for Neo's entity mapping: the few attributes an entity class needs when it departs from the naming convention.
using System;

namespace Neo.Core
{
	/// <summary>The table or view an entity class reads and writes, when it is not named like the class.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class EntityTableAttribute : Attribute
	{
		public EntityTableAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	/// <summary>The key column, when neither the table's primary key nor &lt;Entity&gt;Uid names it (views, List tables).</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class EntityKeyAttribute : Attribute
	{
		public EntityKeyAttribute(string column) { Column = column; }
		public string Column { get; private set; }
	}

	/// <summary>On a property: the column it maps to; on a relation: the foreign-key column (to-one: in this table,
	/// to-many: in the related table).</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class EntityColumnAttribute : Attribute
	{
		public EntityColumnAttribute(string column) { Column = column; }
		public string Column { get; private set; }
	}
}
