/*
 * Declares create, read, update and delete for runtime service registrations keyed by int id;
 * insert and update return the stored object.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO.Configuration;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IRegistrationStorage
    {
        /// <summary>
        /// Inserts new registration
        /// </summary>
        /// <returns>Object inserted</returns>
        DtoRuntimeServiceRegistration InsertRegistration(DtoRuntimeServiceRegistration registration);

        DtoRuntimeServiceRegistration GetRegistration(int id);

        IList<DtoRuntimeServiceRegistration> GetRegistrations();

        DtoRuntimeServiceRegistration UpdateRegistration(DtoRuntimeServiceRegistration updatedRegistration);

        /// <summary>
        /// Reports the outcome as a bool.
        /// </summary>
        bool DeleteRegistration(int id);
    }
}
