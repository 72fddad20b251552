// Stands in for the ootii geometry namespace: src/ names com.ootii.Geometry in a using (PeopleView.cs)
// and uses nothing from it, so this marker only makes the namespace exist.
namespace com.ootii.Geometry
{
    internal static class GeometryNamespace
    {
    }
}
