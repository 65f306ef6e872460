/*
 * A string code and description pair for one service type.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class TiposServicoResponse
    {
        public string CodigoTipoServico { get; set; }
        public string DescricaoTipoServico { get; set; }
    }
}
