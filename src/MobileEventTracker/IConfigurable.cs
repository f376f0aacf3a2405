/*
 * Implementers expose a readable and writable Configuration object through one property.
 */
namespace MobileEventTracker
{
    public interface IConfigurable
    {
        Configuration Configuration { get; set; }
    }
}
