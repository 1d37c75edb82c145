/*
 * Declares a callback signature that receives a single EntityTypes value named tableID.
 */
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Client
{
    public delegate void ChangedDataBaseEventHandler(EntityTypes tableID);
}
