/*
 * A line item whose prices, quantity, tax, discount, total and date are all strings. Nothing here
 * converts or validates them, so formatting and parsing are left to producer and consumer.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class PecaResponse
    {
        public string ValorUnitario { get; set; }
        public string Quantidade { get; set; }
        public string ValorImposto { get; set; }
        public string ICMSRetido { get; set; }
        public string PorcentagemDesconto { get; set; }
        public string TotalItem { get; set; }
        public string Romaneio { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string Data { get; set; }
        public string Solicitante { get; set; }
        public string TipoServico { get; set; }
        public string ValorDesconto { get; set; }
    }
}
