/*
 * Holds a lot with up to five discount tiers, each one a Desconto and Quantidade pair numbered 1
 * to 5. It also holds a multi-brand quantity and the supplier's code and name. Every tier field is
 * nullable, so any tier may be absent.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class LotesDSHModel
    {
        public string CodigoLote { get; set; }

        public string DescricaoLote { get; set; }

        public double? Desconto1 { get; set; }

        public int? Quantidade1 { get; set; }

        public double? Desconto2 { get; set; }

        public int? Quantidade2 { get; set; }

        public double? Desconto3 { get; set; }

        public int? Quantidade3 { get; set; }

        public double? Desconto4 { get; set; }

        public int? Quantidade4 { get; set; }

        public double? Desconto5 { get; set; }

        public int? Quantidade5 { get; set; }

        public int? QuantidadeMultimarcas { get; set; }

        public string CodigoFornecedor { get; set; }

        public string NomeFornecedor { get; set; }
    }
}
