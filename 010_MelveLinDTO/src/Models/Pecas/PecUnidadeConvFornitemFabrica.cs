/*
 * Adds a free string, ItemEstoquePub, to the inherited key and unit fields.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecUnidadeConvFornitemFabrica : PecUnidadeConvFornitemModel
    {
        public string ItemEstoquePub { get; set; }
    }
}
