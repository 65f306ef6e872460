/*
 * A member-less class with default internal access, visible only inside this assembly.
 */
namespace MelveLin.DTO.Models.Pecas
{
    class PecPrecoCustoModel
    {
    }
}
