/*
 * Has the same two fields as FilialRequest, but declares them flat instead of nesting or
 * inheriting them.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CarregarCamposAvaliacaoSeminovoRequest
    {
        public string CodigoFilial { get; set; }
        public string Bandeira { get; set; }
    }
}
