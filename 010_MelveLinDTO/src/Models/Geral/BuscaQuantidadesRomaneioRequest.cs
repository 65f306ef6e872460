/*
 * Identifies a stock item, an optional Kit and three double quantities; a null Kit is distinct
 * from zero.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class BuscaQuantidadesRomaneioRequest
    {
        public int ItemEstoque { get; set; }
        public int? Kit { get; set; }
        public double QuantidadeSolicitada { get; set; }
        public double QuantidadeRomaneio { get; set; }
        public double Quantidade { get; set; }
    }
}
