/*
 * Pairs new alert values in NovosDadosRegistro with the identifying fields of the row to change in
 * IdentificadorRegistro.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteAlertaEstruturaUpdateModel
    {
        public FatClienteAlertaModel NovosDadosRegistro { get; set; }
        public FatClienteAlertaBaseModel IdentificadorRegistro { get; set; }
    }
}
