/*
 * A scroll viewer that scrolls by touch panning.
 */
using System.Windows.Controls;

namespace ZensaLix.UIResources.Controls
{
    public class AiScrollViewerTouch : ScrollViewer
    {
        public AiScrollViewerTouch()
        {
            PanningMode = PanningMode.Both;
        }
    }
}
