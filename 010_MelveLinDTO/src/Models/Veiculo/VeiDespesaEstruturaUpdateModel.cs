/*
 * Update envelope that pairs the new expense data with the base model identifying the existing
 * row.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDespesaEstruturaUpdateModel
    {
        public VeiDespesaModel NovosDadosRegistro { get; set; }
        public VeiDespesaBaseModel IdentificadorRegistro { get; set; }
    }
}
