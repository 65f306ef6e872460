/*
 * Pairs new region values with the identifying fields of the row to change.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteRegiaoEstruturaUpdateModel
    {
        public FatClienteRegiaoModel NovosDadosRegistro { get; set; }
        public FatClienteRegiaoBaseModel IdentificadorRegistro { get; set; }
    }
}
