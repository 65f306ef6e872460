/*
 * Holds one service line of an invoice: the service model, labour code, description, quantity, and
 * double amounts for expected, discount and sale.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ReturnItensNotaFiscalServicos
    {
        public string ModeloServico { get; set; }

        /// <summary>
        /// Código do serviço da nota fiscal
        /// </summary>
        public string MaoDeObra { get; set; }
        public string Descricao { get; set; }
        public double ValorDeveria { get; set; }
        public double Quantidade { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorVenda { get; set; }

    }
}
