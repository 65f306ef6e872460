/*
 * Lists evaluations for a branch and user, paged by IntervaloResultado, whose start and count are
 * strings.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarAvaliacaoSeminovoRequest
    {
        public FilialRequest Filial { get; set; }
        public IntervaloResultadoRequest IntervaloResultado { get; set; }
        public string CodigoUsuario { get; set; }
    }
}
