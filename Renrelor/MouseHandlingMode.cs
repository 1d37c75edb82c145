/*
 * Mouse interaction modes, from no handling to dragging, panning and zooming.
 */
namespace Renrelor
{
    public enum MouseHandlingMode
    {
        None,
        DraggingRectangles,
        Panning,
        Zooming,
        DragZooming,
    }
}
