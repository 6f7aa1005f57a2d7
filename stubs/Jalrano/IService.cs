// Stands in for the Jalrano framework, which can't be had: marks the classes the start registers.
namespace Jalrano;

public interface IService
{
}
