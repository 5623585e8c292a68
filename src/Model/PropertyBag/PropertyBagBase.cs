/*
 * Wraps single named entries of a printer property bag as typed objects with Get and Set. A
 * concrete subclass assigns mPropName in its own constructor, after the base constructor has
 * stored the bag and set the name to an empty string. Each typed class forwards to the bag's
 * matching getter or setter and logs the call. It turns any exception into a return value instead
 * of throwing: a failed Get gives -1 for ints or null for strings and bytes, and Set gives S_OK
 * (0) on success or the exception's HResult on failure.
 */
using System;
using System.Text;
using PrinterExtensionComAPI.COMTypes;
using System.Reflection;

namespace SyvaVel.Model.PropertyBag
{
    /// <summary>
    /// T is the value type of the entry, while Set reports its outcome as an int status code
    /// whatever T is.
    /// </summary>
    public abstract class PropertyBagBase<T>
    {
        /// <summary>
        /// Key looked up in the bag; a subclass must assign it in its constructor, because the base
        /// only initialises it.
        /// </summary>
        protected string mPropName;
        protected ISPDPrinterPropertyBag mPropBag;

        public abstract T Get();

        public abstract int Set(T val);

        /// <summary>
        /// Being private, this constructor cannot be reached from subclasses, so each of them must
        /// chain to the constructor that takes a bag.
        /// </summary>
        private PropertyBagBase()
        {
        }

        public PropertyBagBase(ISPDPrinterPropertyBag propBag)
        {
            mPropName = "";
            mPropBag = propBag;
        }
    }

    /* Just for def org propbag interface */
    public abstract class IntPropertyBag : PropertyBagBase<int>
    {
        public IntPropertyBag(ISPDPrinterPropertyBag propBag)
            : base(propBag)
        {
        }

        public override int Get()
        {
            try
            {
                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Get()", mPropName);

                // A null bag or a missing entry makes this throw, and the catch below turns that
                // into -1.
                int ret = mPropBag.GetInt(mPropName);

                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "GetValue : {0}", ret);

                return ret;
            }

            catch (Exception e)
            {
                Log.FATAL(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0} Get(),Exception,{1}", mPropName, e.ToString());

                // -1 comes back for every failure, so a caller cannot tell a failed read from an
                // entry that really holds -1.
                return -1;
            }
        }
        
        public override int Set(int val)
        {
            try
            {
                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Set(),Value = {1}", mPropName, val);

                mPropBag.SetInt(mPropName, val);

                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "SetValue SUCCESS");

                return (int)HRESULT.S_OK;
            }

            catch (Exception e)
            {
                Log.FATAL(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Set(),Exception,{1}", mPropName, e.ToString());

                // The exception's HResult is returned in place of S_OK, so callers can compare the
                // result against the HRESULT codes.
                return e.HResult;
            }
        }
    }

    /* Just for def org propbag interface */
    public abstract class StringPropertyBag : PropertyBagBase<string>
    {
        public StringPropertyBag(ISPDPrinterPropertyBag propBag)
            : base(propBag)
        {
        }

        public override string Get()
        {
            try
            {
                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Get()", mPropName);

                string ret = mPropBag.GetString(mPropName);

                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "GetValue : {0}", ret);

                return ret;
            }

            catch (Exception e)
            {
                Log.FATAL(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Get(),Exception,{1}", mPropName, e.ToString());

                // A failed string read gives null, which differs from a stored empty string.
                return null;
            }
        }
        
        public override int Set(string val)
        {
            try
            {
                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Set(),Value = {1}", mPropName, val);

                mPropBag.SetString(mPropName, val);

                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "SetValue SUCCESS");

                return (int)HRESULT.S_OK;
            }

            catch(Exception e)
            {
                Log.FATAL(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Set(),Exception,{1}", mPropName, e.ToString());

                return e.HResult;
            }
        }
    }

    /* Just for def org propbag interface */
    public abstract class ByteArrayPropertyBag : PropertyBagBase<byte[]>
    {
        public ByteArrayPropertyBag(ISPDPrinterPropertyBag propBag)
            : base(propBag)
        {
        }

        public override byte[] Get()
        {
            try
            {
                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Get()", mPropName);

                byte[] ret = mPropBag.GetBytes(mPropName);

                // Only success is logged here, not the byte contents.
                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "GetValue SUCCESS");

                return ret;
            }

            catch (Exception e)
            {
                Log.FATAL(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Get(),Exception,{1}", mPropName, e.ToString());

                return null;
            }
        }

        public override int Set(byte[] val)
        {
            try
            {
                // Unlike the int and string setters, this logs only the key and leaves the byte
                // value out of the log.
                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Set()", mPropName);

                mPropBag.SetBytes(mPropName, val);

                Log.DEBUG(GetType().Name, MethodInfo.GetCurrentMethod().Name, "SetValue SUCCESS");

                return (int)HRESULT.S_OK;
            }

            catch (Exception e)
            {
                Log.FATAL(GetType().Name, MethodInfo.GetCurrentMethod().Name, "{0},Set(),Exception,{1}", mPropName, e.ToString());

                // As with the other setters, a failure is reported through the exception's
                // HResult.
                return e.HResult;
            }
        }
    }
}
