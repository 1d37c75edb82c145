using System.Windows.Controls;

namespace CommonUI.UserControls
{
    /// <summary>
    /// The canvas of a map. Its items are moved by their drag handles; LockCanvas guards changes to
    /// its children.
    /// </summary>
    public class DragCanvas : Canvas
    {
        private readonly object m_LockCanvas = new object();

        public object LockCanvas
        {
            get { return m_LockCanvas; }
        }
    }
}
