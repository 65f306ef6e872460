/*
 * Holds one item line with quantity, ICMS and IPI figures, Cfop and order. Ipi, Posicao and
 * Sistema are nullable and stay null when unset, while every other numeric field defaults to 0.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ItemRecompraRennotia
    {
        public decimal? Ipi { get; set; }
        public long? Posicao { get; set; }
        public string CodItem { get; set; }
        public char? Sistema { get; set; }
        public string Cfop { get; set; }
        public decimal Quantidade { get; set; }
        public decimal AliquotaIcms { get; set; }
        public decimal BaseIcms { get; set; }
        public decimal ValIcms { get; set; }
        public decimal ValIpi { get; set; }
        public decimal VlrItem { get; set; }
        public int Ordem { get; set; }
    }
}
