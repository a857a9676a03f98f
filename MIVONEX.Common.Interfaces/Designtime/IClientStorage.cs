using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Client Storage Interface
    /// </summary>
    public interface IClientStorage
    {
        /// <summary>
        /// This function loads all the client organizations from the DB.
        /// </summary>
        /// <returns>If client organizations exist, then an IList of DTODesignerClientOrganization is returned.
        /// There are 2 conditions when it returns an empty list:
        /// 1. If the DB does not exist           
        /// 2. If No client organization exists
        /// 
        /// (it never returns a NULL list - so there are no exception conditions)
        /// </returns>
        IList<DtoClientOrganization> LoadAllClientOrganizations();

        /// <summary>
        /// This function loads one client organization from the DB.
        /// </summary>
        /// <param name="clientOrganizationID"> is the client organization id</param>
        /// <returns>If this specfic client organization exists, then a DTODesignerClientOganization is returned.
        /// There are 2 conditions when it returns an empty DTODesignerClientOganization (with zero id and empty name):
        /// 1. If the DB does not exist           
        /// 2. If No client organization wiith that Id exists</returns>
        DtoClientOrganization LoadClientOrganization(int clientOrganizationID);
        /// <summary>
        /// This function to Create a new Client Organization.
        /// </summary>
        /// <param name="clientOrganization">This is the Client Organization object to be created.</param>
        /// <returns>If successful, returns an object with the ClienOrganizationID and all other data as passed in.
        /// If there is an error in saving the new client the returned object will be null. </returns>
        DtoClientOrganization CreateClientOrganization(DtoClientOrganization clientOrganization);

        /// <summary>
        /// This function to Update an existing Client Organization.
        /// </summary>
        /// <param name="clientOrganization">This is the Client Organization object to be updated.</param>
        /// <returns>If the update is successful it returns true.Otherwise, it returns false.</returns>
        bool UpdateClientOrganization(DtoClientOrganization clientOrganization);

        /// <summary>
        /// This function to Delete an existing Client Organization.
        /// </summary>
        /// <param name="clientOrganizationID">This is the Client Organization id to be deleted.</param>
        /// <returns>If the delete is successful it returns true.Otherwise, it returns false.</returns>
        bool DeleteClientOrganization(int clientOrganizationID);



    }
}
