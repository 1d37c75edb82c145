/*
 * Declares a callback signature whose handlers receive a single EntityKey argument.
 */
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Client
{
   public delegate void ChangedDataBaseRowEventHandler(EntityKey entityKey);
   
}
