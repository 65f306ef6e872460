/*
 * Pairs a record's new values with the Id-only key of the record they replace.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GerAlertaServicoEstruturaUpdateModel
    {
        public GerAlertaServicoModel NovosDadosRegistro { get; set; }
        public GerAlertaServicoBaseModel IdentificadorRegistro { get; set; }
    }
}
