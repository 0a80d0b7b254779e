/*
 * Turns objects, simple values and dictionaries into ADO.NET DataTables and DataSets. For complex
 * types, the columns come from GetDataFields: only properties carrying MITEBEX_DataInterfaceField
 * become columns. Types implementing MITEBEX_IHasExtendedProperties also gain a string column for
 * each extended key, added while the rows are filled. A dictionary is converted by building one
 * table from its keys and one from its values with the generic item overload, then merging the two
 * into a single row per entry. The DataSet overloads each wrap one table and rethrow any failure
 * as MITEBEX_Exception 551, 552 or 553.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DesignPatterns.Adapter
{
    [ComVisible(true)]
    public class MITEBEX_DataAdapter : MITEBEX_IDataAdapter
    {
        #region class construction
        public MITEBEX_DataAdapter() {}
        #endregion
        #region MITEBEX_IDataAdapter Members

        /// <summary>
        /// Returns only properties marked with MITEBEX_DataInterfaceField, counting attributes
        /// inherited from base members, in the order MITEBEX_UtilsReflection.GetProperties gives
        /// them. A type with no marked properties yields an empty array.
        /// </summary>
        public PropertyInfo[] GetDataFields(Type tt)
        {
            var dataFields = new List<PropertyInfo>();
            var props = MITEBEX_UtilsReflection.GetProperties(tt);
            foreach (var property in props)
            {
                var customAttributes = property.GetCustomAttributes(typeof(MITEBEX_DataInterfaceField), true);
                if ((customAttributes != null) && (customAttributes.Length > 0))
                {
                    dataFields.Add(property);
                }
            }
            return dataFields.ToArray();
        }


        /// <summary>
        /// The pairs are copied into a Dictionary first, so a duplicate or null key makes Add
        /// throw; that failure surfaces as MITEBEX_Exception 551.
        /// </summary>
        public DataSet GetDataSet<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            try
            {
                var dictionary = new Dictionary<TKey, TValue>();

                foreach (var item in items)
                    dictionary.Add(item.Key, item.Value);

                return GetDataSet(dictionary);
            }
            catch (Exception ex)
            {
                throw new MITEBEX_Exception(551, "Unable to retrieve a dataset for the requested dictionary", ex);
            }
        }

        public DataSet GetDataSet<TKey, TValue>(Dictionary<TKey, TValue> items)
        {
            try
            {
                // Every dictionary dataset is named "DS", whatever the key and value types.
                var dataSet = new DataSet("DS");
                var table = GetDataTable(items);
                dataSet.Tables.Add(table);

                return dataSet;
            }
            catch (Exception ex)
            {
                throw new MITEBEX_Exception(552, "Unable to retrieve a dataset for the requested dictionary", ex);
            }
        }

        public DataTable GetDataTable<TKey, TValue>(Dictionary<TKey, TValue> items)
        {
            // Keys and Values bind to the IEnumerable<T> overload. A Dictionary enumerates both in
            // the same order, so row i of each table belongs to the same entry.
            var keysTable = GetDataTable(items.Keys);
            var valuesTable = GetDataTable(items.Values);

            var dataTable = new DataTable("MergeDT");

            // String-to-string dictionaries get plain "key" and "value" columns. Other types take
            // the table-prefixed names: for example, Int32 keys with String values give
            // "Int32_DT_Int32" and "String_DT_String", while Int32 keys with Int32 values give
            // "Int32_DT_Int32" and "value_Int32_DT_Int32".
            if (typeof(TKey) == typeof(String) && typeof(TValue) == typeof(String))
            {
                dataTable.Columns.Add("key", typeof(String));
                dataTable.Columns.Add("value", typeof(String));
            }
            else
            {
                foreach (DataColumn column in keysTable.Columns)
                    dataTable.Columns.Add(GetFullColumnName(keysTable, column), column.DataType);

                foreach (DataColumn column in valuesTable.Columns)
                {
                    var name = GetFullColumnName(valuesTable, column);
                    dataTable.Columns.Add(dataTable.Columns.Contains(name) ? "value_" + name : name, column.DataType);
                }
            }

            // The key count is used for both tables, which matches because both come from the same
            // dictionary.
            int minRows = keysTable.Rows.Count;

            for (int i = 0; i < minRows; i++)
            {
                DataRow dr = dataTable.NewRow();

                for (int col1 = 0; col1 < keysTable.Columns.Count; col1++)
                    dr[col1] = keysTable.Rows[i][col1];

                for (int col2 = 0; col2 < valuesTable.Columns.Count; col2++)
                    dr[col2 + keysTable.Columns.Count] = valuesTable.Rows[i][col2];

                dataTable.Rows.Add(dr);
            }

            return dataTable;
        }

        private static string GetFullColumnName(DataTable dataTable, DataColumn column)
        {
            return dataTable.TableName + "_" + column.ColumnName;
        }

        /// <summary>Creates a dataset with a table containing the objects</summary>
        /// <remarks>This is useful if you want to dump the list in a report</remarks>
        /// <exception cref="MITEBEX_Exception">Throws MITEBEX_Exception on error</exception>
        public DataSet GetDataSet<T>(IEnumerable<T> items)
        {
            try
            {
                // For T = Order the dataset is "Order_DS" and its table "Order_DT". Any failure,
                // including one from reading a property, is rethrown as MITEBEX_Exception 553.
                var dataSet = new DataSet(typeof(T).Name + "_DS");
                var table = GetDataTable(items);
                dataSet.Tables.Add(table);

                return dataSet;
            }
            catch (Exception ex)
            {
                throw new MITEBEX_Exception(553, "Unable to retrieve a dataset for the requested items", ex);
            }
        }

        /// <summary>Creates a datatable for the objects</summary>
        /// <remarks>This is useful if you want to dump the list in a report</remarks>
        public DataTable GetDataTable<T>(IEnumerable<T> items)
        {
            var currentType = typeof(T);
            var table = new DataTable(GetDataTableName(currentType));

            // Enums, strings, Int32, Int64, float, double, decimal and Boolean become a one-column
            // table. Every other type goes through the marked-property mapping.
            if (currentType.IsEnum || currentType == typeof(String) || currentType == typeof(Int32) || currentType == typeof(Int64) || currentType == typeof(float) || currentType == typeof(Double) || currentType == typeof(Decimal) || currentType == typeof(Boolean))
            {
                FillDataTable_SimpleType(items, currentType, table);
                return table;
            }

            FillDataTable_ComplexType(items, currentType, table);
            return table;
        }

        private static void FillDataTable_SimpleType<T>(IEnumerable<T> items, Type currentType, DataTable table)
        {
            // The single column is named after the type, for example "Int32" in table "Int32_DT",
            // and each item fills column 0 of its own row.
            table.Columns.Add(currentType.Name, currentType);

            foreach (T item in items)
            {
                var row = table.NewRow();

                row[0] = item;

                table.Rows.Add(row);
            }
        }

        private void FillDataTable_ComplexType<T>(IEnumerable<T> items, Type currentType,
                                                  DataTable table)
        {
            var dataFields = GetDataFields(currentType);

            foreach (PropertyInfo dataField in dataFields)
            {
                // A second property with an existing column name adds no column. Both then write
                // into that column in turn, and the later value is the one kept.
                if (!table.Columns.Contains(dataField.Name))
                {
                    var col = table.Columns.Add(dataField.Name, dataField.PropertyType);

                    object[] customAttributes = dataField.GetCustomAttributes(typeof(MITEBEX_DataInterfaceField),
                                                                              true);

                    if ((customAttributes != null) && (customAttributes.Length > 0))
                    {
                        foreach (object attrib in customAttributes)
                        {
                            // Only the first matching attribute decides: Output direction marks
                            // the column ReadOnly, and any other direction leaves it writable.
                            if (attrib.GetType().FullName == typeof(MITEBEX_DataInterfaceField).FullName)
                            {
                                if (((MITEBEX_DataInterfaceField)attrib).Direction !=
                                    MITEBEX_Direction.Output)
                                    break;

                                col.ReadOnly = true;

                                break;
                            }
                        }
                    }
                }
            }


            // Checked once per type, not per item, and the cast below relies on it.
            var isTypeExtended = currentType.IsTypeDerivedFromType(typeof(MITEBEX_IHasExtendedProperties));


            foreach (T item in items)
            {
                var row = table.NewRow();

                //fill row

                foreach (PropertyInfo dataField in dataFields)
                {
                    // Each marked property is read by reflection. A failing getter propagates, and
                    // GetDataSet<T> turns it into MITEBEX_Exception 553.
                    row[dataField.Name] = dataField.GetValue(item, null);
                }

                if (isTypeExtended)
                {
                    var ext = (MITEBEX_IHasExtendedProperties)item;

                    foreach (var keyValuePair in ext.ExtendedProperties)
                    {
                        const string prefix = "ExtendedProperty";

                        // Dots and underscores are stripped, so the key "Price.Net_2" becomes
                        // column "ExtendedPropertyPriceNet2". Keys that differ only in those
                        // characters share one column, and the later value wins.
                        var name = prefix + keyValuePair.Key.Replace(".", string.Empty).Replace("_", string.Empty);

                        if (!table.Columns.Contains(name))

                        {
                            // A column added partway through leaves the rows already added with
                            // DBNull in it.
                            table.Columns.Add(name, typeof(String));
                        }

                        row[name] = keyValuePair.Value;
                    }
                }

                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// For example, type Order gives table name "Order_DT".
        /// </summary>
        private static string GetDataTableName(Type currentType)
        {
            return currentType.Name + "_DT";
        }

        #endregion
    }

}
