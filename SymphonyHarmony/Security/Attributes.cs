/*
 * Marks a method with one allow-or-deny flag, fixed when the attribute is built and read through
 * AllowAccess; overrides inherit it, and only one may be applied per method.
 */
using System;

namespace Symphony.Harmony.Security
{
    #region MethodSecurityAttribute
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class MethodSecurityAttribute : Attribute
    {
        private readonly bool mAllowAccess;

        public MethodSecurityAttribute(bool allowAccess)
        {
            mAllowAccess = allowAccess;
        }
        
        public bool AllowAccess { get { return mAllowAccess; } }
    }
    #endregion

}// namespace
