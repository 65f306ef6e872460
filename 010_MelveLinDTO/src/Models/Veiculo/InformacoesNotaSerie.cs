/*
 * Pairs an invoice number with its series for the produto, servico and remessa invoices. It has no
 * JSON attributes, so names serialize as written.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesNotaSerie
    {
        public int? NotaProduto { get; set; }

        public string? SerieProduto { get; set; }

        public int? NotaServico { get; set; }

        public string? SerieServico { get; set; }

        public int? NotaRemessa { get; set; }

        public string? SerieRemessa { get; set; }
    }
}
