// Stands in for the EasyInput plug-in's constants: the axes of a motion reading.
namespace EasyInput
{
    public static class EasyInputConstants
    {
        public enum COMPONENT_AXIS
        {
            X,
            Y,
            Z
        }
    }
}
