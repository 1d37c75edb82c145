using static Renrelor.DAL.Common.Enums;

namespace Renrelor
{
    /// <summary>
    /// Component types the physical map gives to nodes that the allowed components don't hold: a
    /// switch, and a switch port link to several devices or to a device other than its reference.
    /// They take the ids whose images show them (see AllowedComponentEntity.ComponentImage).
    /// </summary>
    public enum ComponentEnum : ushort
    {
        Switch = AllowedComponentType.Switch,
        LinkMulticastComponent = AllowedComponentType.Link_Port,
        LinkDuplicateMACportViolation = AllowedComponentType.Violation
    }
}
