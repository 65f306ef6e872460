/*
 * Invoice details for contact distribution. Each DetalhesNotaModel row holds an invoice with its
 * last sale date, a counter and an item value, and the wrapper adds a labelled total.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.VEP.Gestao
{
    public class DistribuicaoContatosDetalhesNotaModel
    {
        public List<DetalhesNotaModel> ListaNotasFiscais { get; set; }
        public string TextoReferenteAoValorTotal { get; set; }
        public double ValorTotal { get; set; }
    }

    public class DetalhesNotaModel
    {
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public DateTime DataUltimaVenda { get; set; }
        public int Contador { get; set; }
        public double ValorItens { get; set; }
    }
}
