/*
 * Kinds of resource that a viewer object can report.
 */
namespace PribeTo.SimsViewer.Resource {
    public enum ResourceType {
        CASPart,
        
    }
}
