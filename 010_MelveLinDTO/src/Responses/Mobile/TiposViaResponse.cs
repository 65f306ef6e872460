/*
 * A string code and description pair, shaped like the other Tipos types.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class TiposViaResponse
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
