/*
 * Contract for parsed resources, giving a grouping ID, name and kind.
 */
using PribeTo.SimsViewer.Resource;

namespace PribeTo.SimsViewer.Interfaces
{
    public interface IResourceViewer
    {
        uint PropertyID { get; set; }
        string Name { get; set; }
        ResourceType ResourceType { get; set; }
    }
}
