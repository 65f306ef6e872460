/*
 * Tags a controller or action with a named group that the Excel export reads; a null or empty name
 * throws, but whitespace is accepted.
 */
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using System;

namespace MelveLin.Utils
{
    /// <summary>
    /// One target may carry several groups, and each yields its own export row.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class MethodGroupAttribute : Attribute
    {
        public string GroupName { get; private set; }

        public MethodGroupAttribute(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                throw new ArgumentNullException(nameof(groupName));
            }

            GroupName = groupName;
        }
    }
}
