/*
 * Copies values between objects and DataTable rows by reflection, matching a type's public fields
 * and properties to columns that have the same name. It also holds XML serialization, card
 * masking, overlap, list conversion and decimal formatting helpers. Row filling reads the members
 * that GetFields and GetProperties pick with canRead. Object building writes the members picked
 * with canWrite into an instance made by the public parameterless constructor. In both directions,
 * members marked XmlIgnore or lacking a matching column are left out, and the fill methods compute
 * the member lists once per call before looping.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using LanraLix.CommonLibrary.Algorithms;

namespace LanraLix.CommonLibrary
{
    public class Util
    {
        #region fill dataTable

        /// <summary>
        /// Appends one new row per array element; a null array leaves the table unchanged. Members
        /// come from the array's declared element type, so members that exist only on a derived
        /// element type are not copied.
        /// </summary>
        public static void FillDataTable(DataTable tbl, Array arr)
        {
            if (arr == null)
            {
                return;
            }
            Type t = arr.GetType().GetElementType();
            ArrayList lstFields = GetFields(tbl, t);
            ArrayList lstProperties = GetProperties(tbl, t, true, false);
            // BeginLoadData turns off notifications, index maintenance and constraints while rows
            // are added; EndLoadData turns them back on and checks the constraints at that point.
            tbl.BeginLoadData();
            DataRow newRow;
            foreach (object o in arr)
            {
                newRow = tbl.NewRow();
                FillDataRow(newRow, o, lstFields, lstProperties);
                tbl.Rows.Add(newRow);
            }
            tbl.EndLoadData();
        }

        /// <summary>
        /// Works like FillDataTable but also stores each element object in objectColumnName. It
        /// throws, instead of returning, when the table, array or column name is missing or the
        /// column does not exist.
        /// </summary>
        public static void FillDataTableWithObjects(DataTable tbl, Array arr, string objectColumnName)
        {
            if (tbl == null || arr == null || string.IsNullOrEmpty(objectColumnName))
                throw new Exception(Strings.E_FillDataRowWithObject_NullObject);
            if (!tbl.Columns.Contains(objectColumnName))
                throw new Exception(string.Format(Strings.E_FillDataRowWithObject_WrongColumn,objectColumnName));
            Type t = arr.GetType().GetElementType();
            ArrayList lstFields = GetFields(tbl, t);
            ArrayList lstProperties = GetProperties(tbl, t, true, false);
            tbl.BeginLoadData();
            DataRow newRow;
            foreach (object o in arr)
            {
                newRow = tbl.NewRow();
                FillDataRow(newRow, o, lstFields, lstProperties);
                // Written after the member copy, so the column holds the object even if a member
                // with the same name was copied into it.
                newRow[objectColumnName] = o;
                tbl.Rows.Add(newRow);
            }
            tbl.EndLoadData();
        }

        /// <summary>
        /// Uses obj's runtime type, unlike FillDataTable, which uses the array's element type; a
        /// null obj leaves the row unchanged.
        /// </summary>
        public static void FillDataRow(DataRow row, object obj)
        {
            if (obj == null)
            {
                return;
            }
            Type t = obj.GetType();
            ArrayList lstFields = GetFields(row.Table, t);
            ArrayList lstProperties = GetProperties(row.Table, t, true, false);
            FillDataRow(row, obj, lstFields, lstProperties);
        }

        public static void FillDataRowWithObject(DataRow row, object obj, string objectColumnName)
        {
            if (row == null || obj == null || string.IsNullOrEmpty(objectColumnName))
                throw new Exception(Strings.E_FillDataRowWithObject_NullObject);
            if(!row.Table.Columns.Contains(objectColumnName))
                throw new Exception(string.Format(Strings.E_FillDataRowWithObject_WrongColumn,objectColumnName));
            Type t = obj.GetType();
            ArrayList lstFields = GetFields(row.Table, t);
            ArrayList lstProperties = GetProperties(row.Table, t, true, false);
            FillDataRow(row, obj, lstFields, lstProperties);
            row[objectColumnName] = obj;
        }

        /// <summary>
        /// The member lists were filtered against the row's table, so each name indexes an existing
        /// column.
        /// </summary>
        private static void FillDataRow(DataRow newRow, object o, ArrayList lstFields, ArrayList lstProperties)
        {
            // A null member, a nullable one among them, is written as DBNull.
            foreach (FieldInfo fi in lstFields)
                newRow[fi.Name] = fi.GetValue(o) ?? DBNull.Value;
            foreach (PropertyInfo pi in lstProperties)
                newRow[pi.Name] = pi.GetValue(o, null) ?? DBNull.Value;
        }
        #endregion


        #region FillArray
        /// <summary>
        /// Builds one object per row, in row order, through the public parameterless constructor,
        /// and sets only writable properties. It returns null rather than an empty array when the
        /// table has no rows or the type has no such constructor.
        /// </summary>
        public static object[] FillArray(DataTable dt, Type type)
        {
            if (dt == null)
            {
                throw new ArgumentNullException("dt", "dt argument should not be null");
            }

            if (!(dt.Rows.Count > 0))
            {
                return null;
            }
            object[] arr = new object[dt.Rows.Count];

            ArrayList lstFields = GetFields(dt, type);
            ArrayList lstProperties = GetProperties(dt, type, false, true);

            // Type.EmptyTypes asks for a public instance constructor without parameters; a type
            // with only parameterized constructors gives null.
            ConstructorInfo ci = type.GetConstructor(Type.EmptyTypes);

            if (ci == null)
            {
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                arr[i] = FillObject(dt.Rows[i], ci, lstFields, lstProperties);
            }
            return arr;
        }

        /// <summary>
        /// Turns the null results of FillArray into an empty list, so callers get an empty list for
        /// an empty table or a type without a parameterless constructor.
        /// </summary>
        public static List<T> FillArray<T>(DataTable dt)
        {
            List<T> ret = new List<T>();
            object[] objs = FillArray(dt, typeof(T));
            if (objs == null) return ret;
            foreach (object obj in objs)
                ret.Add((T)obj);
            return ret;
        }

        /// <summary>
        /// Builds one object from a single row, using the row's table to match columns. It returns
        /// null when the row has no table or the type lacks a public parameterless constructor.
        /// </summary>
        public static object FillObject(DataRow dr, Type type)
        {
            if (dr == null)
            {
                throw new ArgumentNullException("dr", "dr argument should not be null");
            }

            DataTable dt = dr.Table;

            if (dt == null)
            {
                return null;
            }
            ConstructorInfo ci = type.GetConstructor(Type.EmptyTypes);

            if (ci == null)
            {
                return null;
            }

            ArrayList lstFields = GetFields(dt, type);

            ArrayList lstProperties = GetProperties(dt, type, false, true);
            return FillObject(dr, ci, lstFields, lstProperties);
        }

        private static object FillObject(DataRow dr, ConstructorInfo ci, ArrayList alFields, ArrayList alProperties)
        {
            // Each call creates a fresh instance, so the objects built by FillArray share no state
            // through this step.
            object oInstance = ci.Invoke(new object[] { });

            object value;
            foreach (FieldInfo fi in alFields)
            {
                value = dr[fi.Name];
                if (Convert.IsDBNull(value))
                {
                    // DBNull becomes whatever DataConvert.GetDefaultValue gives for the field
                    // type; if that is null, the field is set to null below without conversion.
                    value = DataConvert.GetDefaultValue(fi.FieldType);
                }

                if (value is Guid && fi.FieldType.Equals(typeof(string)))   //convert Guid value to string
                {
                    value = value.ToString();
                }
                // Convert.ChangeType throws when the cell value cannot be converted to the field
                // type, which stops the whole fill. A nullable member takes its underlying type,
                // and a null value is set as it is.
                fi.SetValue(oInstance, value == null ? null : Convert.ChangeType(value, Nullable.GetUnderlyingType(fi.FieldType) ?? fi.FieldType));
            }
            foreach (PropertyInfo pi in alProperties)
            {
                value = dr[pi.Name];
                if (Convert.IsDBNull(value))
                {
                    value = DataConvert.GetDefaultValue(pi.PropertyType);
                }

                if (value is Guid && pi.PropertyType.Equals(typeof(string)))   //convert Guid value to string
                {
                    value = value.ToString();
                }

                // A cell holding 5 as int, read into a property of type long?, converts through
                // long to 5L, and that value is then set on the nullable property.
                pi.SetValue(oInstance, value == null ? null : Convert.ChangeType(value, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType), null);
            }

            return oInstance;
        }
        #endregion

        /// <summary>
        /// Keeps public fields that carry no XmlIgnore attribute, inherited ones included, and
        /// whose name is a column of tbl.
        /// </summary>
        private static ArrayList GetFields(DataTable tbl, Type elementType)
        {
            ArrayList alFields = new ArrayList();
            FieldInfo fi;
            FieldInfo[] fis = elementType.GetFields();
            for (int i = 0; i < fis.Length; i++)
            {
                fi = fis[i];
                if (!fi.IsPublic)
                {
                    continue;
                }
                if (fi.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length > 0)
                {
                    continue;
                }
                else if (!tbl.Columns.Contains(fi.Name))
                {
                    continue;
                }
                else
                {
                    alFields.Add(fi);
                }
            }
            return alFields;
        }

        /// <summary>
        /// Row filling passes canRead and object building passes canWrite, so a read-only property
        /// is copied into rows but skipped when objects are built.
        /// </summary>
        private static ArrayList GetProperties(DataTable tbl, Type elementType, bool canRead, bool canWrite)
        {
            ArrayList alProperties = new ArrayList();
            PropertyInfo pi;
            PropertyInfo[] pis = elementType.GetProperties();
            for (int i = 0; i < pis.Length; i++)
            {
                pi = pis[i];
                if (canRead && !pi.CanRead)
                {
                    continue;
                }
                else if (canWrite && !pi.CanWrite)
                {
                    continue;
                }
                else if (pi.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length > 0)
                {
                    continue;
                }
                else if (!tbl.Columns.Contains(pi.Name))
                {
                    continue;
                }
                else
                {
                    alProperties.Add(pi);
                }
            }
            return alProperties;
        }

        /// <summary>
        /// translate object to T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        public static T ObjectTranslate<T>(object o)
        {
            //get type
            Type type = o.GetType();

            // Makes a deep copy by serializing o as T to XML and reading it back, so T must be
            // XML-serializable; an o that is not a T gives default(T). A null o throws at the
            // GetType call above.
            if (o is T)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                MemoryStream ms = new MemoryStream();
                xmlSerializer.Serialize(ms, o);
                ms.Seek(0, SeekOrigin.Begin);
                return (T)xmlSerializer.Deserialize(ms);
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Serializes the object to XML and returns the outer XML of its document element.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string TranslateXMLText(object o)
        {
            // Serializes with o's runtime type, so a null o throws. Reading the result back
            // through XmlDocument leaves the serializer's XML declaration out of the returned
            // text.
            XmlSerializer xmlSerializer = new XmlSerializer(o.GetType());
            MemoryStream ms = new MemoryStream();
            xmlSerializer.Serialize(ms, o);
            ms.Seek(0, SeekOrigin.Begin);
            XmlDocument doc = new XmlDocument();
            doc.Load(ms);
            return doc.DocumentElement.OuterXml;
        }

        /// <summary>
        /// Get the card mask number.
        /// </summary>
        /// <param name="orgCardNumber"></param>
        /// <returns></returns>
        public static string GetCardMaskNumber(string orgCardNumber)
        {
            // Keeps the last four characters and replaces the rest with X; null and strings of
            // four characters or fewer come back unchanged.
            if (orgCardNumber == null || orgCardNumber.Length <= 4)
            {
                return orgCardNumber;
            }
            else
            {
                // For 1234567890, of length 10, padding "X" to width 6 gives XXXXXX, and the
                // result is XXXXXX7890.
                return "X".PadLeft(orgCardNumber.Length - 4, 'X') + orgCardNumber.Substring(orgCardNumber.Length - 4);
            }
        }

        #region HaveOverlap
        /// <summary>
        /// To judge whether two time range overlap or not.
        /// Return true if overlapped which includes partially 
        /// overlap and complete overlap.
        /// </summary>
        /// <param name="startTime1">start time of the first range, inclusive.</param>
        /// <param name="endTime1">end time of the first range, inclusive.</param>
        /// <param name="startTime2">start time of the second range, inclusive.</param>
        /// <param name="endTime2">end time of the second range, inclusive.</param>
        /// <returns></returns>
        public static bool HaveOverlap(DateTime startTime1, DateTime endTime1, DateTime startTime2, DateTime endTime2)
        {
            bool result = false;
            // Touching ranges count as overlapping: 08:00-12:00 and 12:00-13:00 pass because 08:00
            // <= 13:00 and 12:00 <= 12:00, whereas TimeRange.IsOverlapped treats that pair as not
            // overlapping.
            if (startTime1 <= endTime2 && startTime2 <= endTime1)
            {
                result = true;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Converts an Icon into an Image object.
        /// </summary>
        /// <param name="icon">Icon object to convert.</param>
        /// <returns>An Image object.</returns>
        public static Image ConvertIcon(Icon icon)
        {
            // Mono's IconConverter does not convert to Image; ToBitmap is what that conversion does.
            return icon.ToBitmap();
        }

        #region BindingList & List
        /// <summary>
        /// Copies into a new list in enumeration order; adding to or removing from one list does
        /// not affect the other, but reference-type elements are the same objects in both.
        /// </summary>
        public static List<T> ConvertFromBindingList<T>(BindingList<T> bindingList)
        {
            List<T> list = new List<T>();
            foreach (T t in bindingList)
                list.Add(t);
            return list;
        }

        /// <summary>
        /// Adds each element in list order to a new BindingList, so later adds or removes on either
        /// list do not affect the other.
        /// </summary>
        public static BindingList<T> ConvertFromList<T>(List<T> list)
        {
            BindingList<T> bindingList = new BindingList<T>();
            list.ForEach(delegate(T n) { bindingList.Add(n); });
            return bindingList;
        }
        #endregion

        /// <summary>
        /// remove decimal useless zero.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string RemoveDecimalZero(decimal value)
        {
            // Trims trailing fractional zeros; for example, 12.500 gives "12.5" and 3.000 gives
            // "3". The invariant culture gives '.' as the separator that the split looks for.
            string[] str = value.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');

            // One part means the text had no '.', as with 3m, which prints as 3. A decimal keeps
            // its scale, so 3.000m prints as 3.000 and takes the two-part path.
            if (str.Length == 1)
                return str[0];
            else if (str.Length == 2)
            {
                if (string.IsNullOrEmpty(str[1]))
                    return str[0];
                else
                {
                    // 12.500 splits into 12 and 500, RemoveZero gives 5, and 12.5 is returned; for
                    // 3.000 the fraction becomes empty and 3 is returned.
                    string retStr = RemoveZero(str[1]);
                    if (string.IsNullOrEmpty(retStr))
                        return str[0];
                    else
                        return str[0] + "." + retStr;
                }
            }
            else
                throw new Exception("parse decimal error");
        }

        /// <summary>
        /// Drops trailing '0' characters one at a time; a fraction made only of zeros, such as 000,
        /// becomes an empty string, which the caller treats as having no fraction.
        /// </summary>
        private static string RemoveZero(string retStr)
        {
            while (retStr.Length > 0)
            {
                if (retStr.EndsWith("0"))
                    retStr = retStr.Substring(0, retStr.Length - 1);
                else
                    return retStr;
            }

            return string.Empty;
        }
    }
}
