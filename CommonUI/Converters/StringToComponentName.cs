using System.Linq;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;

namespace CommonUI.Converters
{
    public static class StringToComponentName
    {
        /// <summary>
        /// The component-type name of the component at that IP address, read through the DAL;
        /// empty when there is no such component or type.
        /// </summary>
        public static string Convert(string ip)
        {
            try
            {
                DALManager.DALQueries queries = DALManager.GetInstance().Queries;
                AllowedComponentEntity component = queries.AllowedComponents.FirstOrDefault(c => c.IPAddress == ip);
                ComponentTypeEntity type = component == null ? null : queries.ComponentTypes.FirstOrDefault(t => t.ID == component.ComponentType);
                return type == null ? string.Empty : type.Name;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
