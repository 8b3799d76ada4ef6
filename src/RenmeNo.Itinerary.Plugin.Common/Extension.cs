/*
 * Converts between typed lists and DataTables by reflection, and turns null strings into empty
 * ones. ToDataTable makes one column per property of T and one row per item. ToList goes the other
 * way: it creates one TSource per row and copies only the columns whose name and type both match a
 * writable property. Both methods unwrap Nullable<T> to its underlying type, so an int? property
 * lines up with an int column.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace RenmeNo.Itinerary.Plugin.Common
{
    public static class Extension
    {
        /// <summary>
        /// Columns follow the order TypeDescriptor reports. An empty list yields a table with
        /// columns but no rows.
        /// </summary>
        public static DataTable ToDataTable<T>(this List<T> iList)
        {
            DataTable dataTable = new DataTable();
            PropertyDescriptorCollection properties =
                TypeDescriptor.GetProperties(typeof(T));
            for (int i = 0; i < properties.Count; i++)
            {
                PropertyDescriptor property = properties[i];
                System.Type propertyType = property.PropertyType;
                // A DataColumn cannot take a Nullable<T> type, so a DateTime? property becomes a
                // DateTime column.
                if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(System.Nullable<>))
                {
                    propertyType = System.Nullable.GetUnderlyingType(propertyType);
                }
                dataTable.Columns.Add(property.Name, propertyType);
            }
            // One buffer is reused for every item. Rows.Add copies the values into a new row, so
            // overwriting the buffer for the next item leaves earlier rows intact.
            object[] values = new object[properties.Count];
            foreach (T item in iList)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = properties[i].GetValue(item);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        public static List<TSource> ToList<TSource>(this System.Data.DataTable dataTable) where TSource : new()
        {

            var dataList = new List<TSource>();

            // NonPublic is included, so properties with private setters are also filled.
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var aTrueObjectPropertyNames =
                typeof(TSource).GetProperties(flags).Where(aProp => aProp.CanWrite).
                    Select(aProp => new { aProp.Name, Type = System.Nullable.GetUnderlyingType(aProp.PropertyType) ?? aProp.PropertyType }).
                    ToList();

            var dataTablePropertyNames = dataTable.Columns.Cast<System.Data.DataColumn>().
                Select(aHeader => new { Name = aHeader.ColumnName, Type = aHeader.DataType }).ToList();


            // Anonymous types compare by Name and Type together. A long column named Age is
            // therefore skipped for an int Age property instead of failing later in SetValue.
            var commonProperties = aTrueObjectPropertyNames.Intersect(dataTablePropertyNames).ToList();


            foreach (var aRow in dataTable.AsEnumerable().ToList())
            {
                var aTSource = new TSource();
                foreach (var aProperty in commonProperties)
                {
                    System.Reflection.PropertyInfo propertyInfo = aTSource.GetType().GetProperty(aProperty.Name, flags);
                    // DBNull becomes null, which a reference-type or Nullable property can accept.
                    var value = (aRow[aProperty.Name] == System.DBNull.Value) ? null : aRow[aProperty.Name]; //if database field is nullable
                    propertyInfo.SetValue(aTSource, value, null);
                }
                dataList.Add(aTSource);
            }
            return dataList;
        }

        public static string ToNonNullableString(this string inputValue)
        {
            // Non-null input is returned unchanged, as the same reference.
            string returnValue = inputValue;
            if (returnValue == null)
            {
                returnValue = string.Empty;
            }
            return returnValue;
        }
    }

}
