/*
 * Stock item key: Empresa plus ItemEstoque, the update identifier.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaItemEstoqueBaseModel
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
    }
}
