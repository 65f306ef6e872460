/*
 * Pairs new asset values with the identifying fields of the row to change.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteBensEstruturaUpdateModel
    {
        public FatClienteBensModel NovosDadosRegistro { get; set; }
        public FatClienteBensBaseModel IdentificadorRegistro { get; set; }
    }
}
