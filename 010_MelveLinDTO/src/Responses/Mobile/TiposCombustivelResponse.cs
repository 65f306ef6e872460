/*
 * A string code and description pair for one fuel type.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class TiposCombustivelResponse
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
