/*
 * One row of the accessory management report, made of the following fields. Item code and
 * description, family, six-month demand and supplier record count. Order frequency, lead time,
 * safety stocks and availability. Vehicle sales over six months and the next-month forecast. Then
 * rates, forecast demand, Mip and Soq, all decimals.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class GestaoAcessoriosResult
    {
        /// <summary>
        /// The item code kept as text alongside the integer ItemEstoque below.
        /// </summary>
        public string ItemEstoquePub { get; set; }
        public int ItemEstoque { get; set; }
        public string DesItemEstoque { get; set; }
        public int Familia { get; set; }
        public string DesFamilia { get; set; }
        public int QtdeDemanda6Meses { get; set; }
        public int FornecItemQtdeReg { get; set; }
        public decimal FrequenciaPedidoOC { get; set; }
        public decimal TempoEntregaLT { get; set; }
        public decimal EstoqueSegurancaTE { get; set; }
        public decimal EstoqueSegurancaIccSCC { get; set; }
        public decimal Disponivel { get; set; }
        public int QtdeVendasVeiculos6Meses { get; set; }
        public int PrevVendasVeiculosProximoMes { get; set; }
        public decimal TaxaInstalacao { get; set; }
        public decimal Desafio { get; set; }
        public decimal TaxaRevisada { get; set; }
        public decimal DemandaPrevista { get; set; }
        public decimal Mip { get; set; }
        public decimal Soq { get; set; }
    }
}
