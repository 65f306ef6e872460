/*
 * Pairs a Modelo string with its Famila string; either may be null.
 */
namespace MelveLin.DTO.Models.Oficina.RelatorioImprOs
{
    public class ObterDadosModeloModel
    {
        public string Modelo { get; set; }
        public string Famila { get; set; }
    }
}
