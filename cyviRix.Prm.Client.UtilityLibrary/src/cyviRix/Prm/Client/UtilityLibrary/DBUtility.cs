using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Neo.Framework;
using System.Collections.Generic;
using Neo.Core;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    public static class DBUtility
    {
        public static ObjectFactory GetObjectFactory(string businessObjectType, ObjectContext objectContext)
        {
            // Keeps only the last segment of a dotted type name before adding "factory".
            int index = businessObjectType.LastIndexOfAny(new char[] { '.' });
            if (index > 0)
            {
                businessObjectType = businessObjectType.Substring(index + 1, businessObjectType.Length - (index + 1));
            }

            Type factoryType = global::Framework.Activation.TypeResolver.GetTypeWithPartialName(businessObjectType + "factory", true);
            return GetObjectFactory(factoryType, objectContext);
        }

        public static ObjectFactory GetObjectFactory(Type factoryType, ObjectContext objectContext)
        {

            ObjectFactory factory = (ObjectFactory)Activator.CreateInstance(factoryType, new object[] { objectContext });
            return factory;
        }

        public static bool AlreadyExists(ObjectContext objectContext, string businessObjectType,
                                        string column, object val)
        {
            return AlreadyExists(objectContext, businessObjectType, column, val, Guid.Empty);
        }

        public static bool AlreadyExists(ObjectContext objectContext, Type factoryType,
                                string column, object val)
        {
            return AlreadyExists(objectContext, factoryType, column, val, Guid.Empty);
        }

        public static bool AlreadyExists(ObjectContext objectContext, string businessObjectType,
                                        string column, object val, Guid primaryKey)
        {
            
            ObjectFactory factory = GetObjectFactory(businessObjectType, objectContext);
            return AlreadyExists(objectContext, factory, column, val, primaryKey);
        }

        public static bool AlreadyExists(ObjectContext objectContext, Type factoryType,
                               string column, object val, Guid primaryKey)
        {

            ObjectFactory factory = GetObjectFactory(factoryType, objectContext);
            return AlreadyExists(objectContext, factory, column, val, primaryKey);
        }

        /// <summary>
        /// Tells whether any record has column equal to val, ignoring the record whose first key
        /// value is primaryKey.
        /// </summary>
        public static bool AlreadyExists(ObjectContext objectContext, ObjectFactory factory,
                                            string column, object val, Guid primaryKey)
        {
            // The load flags are cleared so Find queries the store, not only loaded objects, then
            // restored in finally.
            bool markAllAsLoaded = objectContext.MarkAllAsLoaded;
            bool alreadyLOaded = true;

            alreadyLOaded = objectContext.IsLoaded(factory.EntityMap);
            try
            {
                if (alreadyLOaded)
                {
                    objectContext.UnMarkAsLoaded(factory.EntityMap.ObjectType);
                }
                if (markAllAsLoaded)
                {
                    objectContext.MarkAllAsLoaded = false;
                }

                // The column name is joined into the query text and only val is passed as a
                // parameter.
                IList busList = factory.Find(column + " = {0}", val);
                if (primaryKey == Guid.Empty)
                {
                    return busList.Count > 0;
                }
                else
                {
                    foreach (IEntityObject curBus in busList)
                    {
                        // Assumes the first primary key value is a Guid.
                        if ((Guid)((object[])curBus.PrimaryKeyValues)[0] != primaryKey)
                        {
                            return true;
                        }
                    }
                }
            }
            finally
            {
                if (alreadyLOaded)
                {
                    objectContext.MarkAsLoaded(factory.EntityMap.ObjectType);
                }
                if (markAllAsLoaded)
                {
                    objectContext.MarkAllAsLoaded = true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns defValue when the column is missing or DBNull; a non-string value gives null.
        /// </summary>
        public static string GetRowValue(DataRow dr, string col, string defValue)
        {
            if (dr.Table.Columns.Contains(col) &&
                dr[col] != DBNull.Value)
            {

                return dr[col] as string;

            }
            return defValue;
        }

        public static int GetRowValue(DataRow dr, string col, int defValue)
        {
            if (dr.Table.Columns.Contains(col) &&
                dr[col] != DBNull.Value)
            {

                // Throws if the stored value is not a boxed int.
                return (int)dr[col];

            }
            return defValue;
        }

    }
}
