/*
 * Asks for payment options on a service order; it carries the same branch, order, service type,
 * franchise flag and user fields as EncerrarOsRequest.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarFormasPagamentoRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoOs { get; set; }
        public string TipoServico { get; set; }
        public bool FranquiaChecked { get; set; }
        public int Usuario { get; set; }
    }
}
