/*
 * Holds one payment condition of an Empresa: int code, description, payment type, return type and
 * UsuarioAprovCondPortaria, all but the code as strings.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCondicoesPagamentoModel
    {
        public int Empresa { get; set; }
        public int Condicao { get; set; }
        public string TipoPagto { get; set; }
        public string UsuarioAprovCondPortaria { get; set; }
        public string DesCondicao { get; set; }
        public string TipoRetorno { get; set; }
    }
}
