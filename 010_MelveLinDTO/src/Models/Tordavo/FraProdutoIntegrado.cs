/*
 * Declares an empty class with no properties and no stored values.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraProdutoIntegrado
    {
    }
}
