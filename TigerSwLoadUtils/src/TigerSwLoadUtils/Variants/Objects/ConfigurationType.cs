/*
 * Distinguishes two configuration kinds, with Sw as 0 and Language as 1 by implicit numbering.
 */
namespace TigerSwLoadUtils.Variants.Objects
{
    public enum ConfigurationType
    {
        Sw,
        Language
    }
}
