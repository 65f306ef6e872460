/*
 * Returns one item's prices; only PrecoGarantia is non-nullable, so the other prices may come back
 * as null.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class ObterConSGItemHdResponseModel
    {
        public string ItemEstoque { get; set; }
        public decimal? PrecoAVista { get; set; }
        public decimal? PrecoPublicoAtual { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal PrecoGarantia { get; set; }
    }
}
