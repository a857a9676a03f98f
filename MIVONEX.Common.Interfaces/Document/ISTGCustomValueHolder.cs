using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent document custom value holder.
    /// </summary>
    public interface ISTGCustomValueHolder
    {
        /// <summary>
        /// Collection of custom values.
        /// </summary>
        IReadOnlyCollection<ISTGCustomValue> CustomValues { get; }

        /// <summary>
        /// Add new extension.
        /// </summary>
        /// <param name="name">Name of extension.</param>
        /// <param name="value">Object associated with extension.</param>
        /// <param name="failIfExist">True if operation should fail when extension already exist.</param>
        /// <returns>New custom value.</returns>
        ISTGCustomValue AddCustomValue(String name, String value, Boolean failIfExist);

        /// <summary>
        /// Loads value for specific name.
        /// </summary>
        /// <param name="name">Name of extension.</param>
        /// <returns>Value of specified extension.</returns>
        String LoadCustomValue(String name);

        /// <summary>
        /// Remove specific custom value.
        /// </summary>
        /// <param name="name">Name of custom value.</param>
        void RemoveCustomValue(String name);
    }
}
