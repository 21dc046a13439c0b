/*
 * Reads WMI instances and copies their properties into new objects of type T by matching public
 * property names. The source defaults to T's type name, so a class named after a WMI class queries
 * that class. Select reads the QueryOption flags to decide whether to enumerate a class directly,
 * connect an impersonating scope, include subclass instances, or run a searcher with the first
 * condition string. All results then pass through the same property-copying loop. A failure on one
 * property is swallowed, a failure of the query itself surfaces as a ManagementException, and the
 * instance collection is disposed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;

using Melvato.Util.Collections;

namespace Melvato.Util.Wmi
{
    public abstract class AbstractWindowsManagementInstrumentationQuery<T> : IWindowsManagementInstrumentationQuery<T>
        where T : new()
    {
        protected AbstractWindowsManagementInstrumentationQuery()
        {
            // Example: a query over CIM_LogicalDevice uses the WMI class name CIM_LogicalDevice.
            this.Source = typeof(T).Name;
            this.QueryOption = WindowsManagementInstrumentationQueryOptions.None;
        }

        protected AbstractWindowsManagementInstrumentationQuery(string source) : this()
        {
            // A null or empty source keeps the type-name default.
            if (!string.IsNullOrEmpty(source))
            {
                this.Source = source;
            }
        }

        protected AbstractWindowsManagementInstrumentationQuery(string source, WindowsManagementInstrumentationQueryOptions option)
            : this(source)
        {
            this.QueryOption = option;
        }

        public virtual string Source { get; set; }
        public virtual WindowsManagementInstrumentationQueryOptions QueryOption { get; set; }

        public virtual IList<T> SelectAll()
        {
            return this.Select();
        }

        public virtual IList<T> Select(IWmiQuery wql)
        {
            // The query object renders its text against this Source, and that text becomes the
            // first condition.
            return this.Select(wql.ToQuery(this.Source));
        }

        public virtual IList<T> Select(params string[] condition)
        {
            if (string.IsNullOrEmpty(this.Source))
            {
                throw new InvalidOperationException();
            }

            // With the Distinct flag, results go into a Set<T> instead of a List<T>.
            IList<T> results = ((this.QueryOption & WindowsManagementInstrumentationQueryOptions.Distinct) == WindowsManagementInstrumentationQueryOptions.Distinct) ? (IList<T>)new Set<T>() : new List<T>();
            ManagementObjectCollection manageds = null;

            try
            {
                T obj = new T();
                // The properties are read once, from a throwaway instance, and reused for every
                // WMI object.
                var obj_props = obj.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                DateTimeFormatInfo dtf = new DateTimeFormatInfo();
                if (this.QueryOption == WindowsManagementInstrumentationQueryOptions.None)
                {
                    // With no options, the conditions are not used and every instance of the
                    // Source class is returned.
                    manageds = new ManagementClass(this.Source).GetInstances();
                }
                else
                {
                    ManagementScope mscope = null;
                    EnumerationOptions eopt = null;

                    #region options configure

                    if ((this.QueryOption & WindowsManagementInstrumentationQueryOptions.Impersonation) == WindowsManagementInstrumentationQueryOptions.Impersonation)
                    {// Connect scope
                        var conn_opt = new ConnectionOptions();
                        conn_opt.Impersonation = ImpersonationLevel.Impersonate;
                        conn_opt.EnablePrivileges = true;

                        // With impersonation, Source is used as the scope path rather than a class
                        // name, so the searcher branch then needs the full query text in
                        // condition[0].
                        mscope = new ManagementScope(this.Source, conn_opt);
                        mscope.Connect();
                    }

                    if ((this.QueryOption & WindowsManagementInstrumentationQueryOptions.EnumerateDeep) == WindowsManagementInstrumentationQueryOptions.EnumerateDeep)
                    {// Inherits instances collection
                        eopt = new EnumerationOptions();
                        // Includes instances of subclasses of Source.
                        eopt.EnumerateDeep = true;
                    }

                    #endregion

                    #region start query

                    if ((this.QueryOption & WindowsManagementInstrumentationQueryOptions.Searcher) == WindowsManagementInstrumentationQueryOptions.Searcher)
                    {// searcher

                        if (mscope != null)
                        {
                            if (condition == null || condition.Length == 0)
                            {
                                throw new InvalidOperationException();
                            }

                            if (eopt != null)
                            {
                                manageds = new ManagementObjectSearcher(mscope, new SelectQuery(condition[0]), eopt).Get();
                            }
                            else
                            {
                                manageds = new ManagementObjectSearcher(mscope, new SelectQuery(condition[0])).Get();
                            }
                        }
                        else
                        {
                            if (condition == null || condition.Length == 0)
                            {
                                // Without a scope, Source is the class name, and condition[0], if
                                // given, becomes the where clause of the SelectQuery; any further
                                // conditions are ignored.
                                manageds = new ManagementObjectSearcher(new SelectQuery(this.Source)).Get();
                            }
                            else
                            {
                                manageds = new ManagementObjectSearcher(new SelectQuery(this.Source, condition[0])).Get();
                            }
                        }
                    }
                    else
                    {// query
                        if (eopt != null)
                        {
                            manageds = new ManagementClass(this.Source).GetInstances(eopt);
                        }
                        else
                        {
                            manageds = new ManagementClass(this.Source).GetInstances();
                        }
                    }

                    #endregion

                }

                if (manageds != null)
                {
                    foreach (ManagementObject managed in manageds)
                    {
                        T result = new T();
                        foreach (var prop in obj_props)
                        {
                            try // if property is not exist..
                            {
                                // An unknown property name makes the indexer throw, and the
                                // surrounding catch turns that into a skipped property.
                                var managed_value = managed.Properties[prop.Name].Value;
                                // A null WMI value never reaches the setter. Special-name
                                // properties are skipped here, and for the others the conversion
                                // throws and the catch leaves the default value.
                                if (managed_value == null && prop.IsSpecialName)
                                {// skip
                                    continue;
                                }

                                var type_code = Type.GetTypeCode(prop.PropertyType);
                                if (type_code.Equals(TypeCode.String) || type_code.Equals(TypeCode.Empty) || type_code.Equals(TypeCode.Object))
                                {
                                    // Strings and reference-typed properties receive the value's
                                    // text form.
                                    prop.SetValue(result, managed_value.ToString(), null);
                                }
                                else if (type_code.Equals(TypeCode.DateTime))
                                {
                                    try
                                    { // yyyyMMddHHmmss.mmmmmmsUUU
                                        // WMI datetimes have the form yyyyMMddHHmmss.mmmmmmsUUU.
                                        // Only the first 18 characters, down to milliseconds, are
                                        // parsed, so the UTC offset and the sub-millisecond digits
                                        // are dropped. A malformed value leaves the property at
                                        // its default.
                                        prop.SetValue(result, DateTime.ParseExact(
                                            managed_value.ToString().Substring(0, 18) // yyyyMMddHHmmss.fff
                                            , "yyyyMMddHHmmss.fff", dtf), null);
                                        continue;
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Other types are converted by Convert.ChangeType to the
                                    // property's type code; a failed conversion leaves the
                                    // default.
                                    prop.SetValue(result, Convert.ChangeType(managed_value, type_code), null);
                                }
                            }
                            catch
                            {   // ignore
                            } // try-catch
                        } // foreach

                        results.Add(result);
                    } // foreach
                }

            }
            catch (Exception ex)
            {
                // A management error passes through as it is; any other exception is wrapped, with
                // the original kept as the inner exception.
                throw ex is ManagementException ? ex : new ManagementException(ex.Message, ex);
            }
            finally
            {
                try
                {
                    if (manageds != null)
                    {
                        // Errors during disposal are ignored, so they cannot replace the result or
                        // the original exception.
                        manageds.Dispose();
                    }
                }
                catch
                {
                }
            }

            return results;
        }
    }
}
