/*
 * Closes a service order. Beyond the fields it shares with BuscarFormasPagamentoRequest, it adds
 * the payer and the Reinf payment codes, all nullable strings that may be omitted.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class EncerrarOsRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoOs { get; set; }
        public string? TipoServico { get; set; }
        public int Usuario { get; set; }
        public bool FranquiaChecked { get; set; }
        public string? FontePagadora { get; set; }
        public string? CodigoPagtoPCCReinf { get; set; }
        public string? CodigoPagtoIRReinf { get; set; }
    }
}
