using System;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe de retorno de dados de situação de credito do cliente
    /// </summary>
    public class SituacaoCreditoCliente
    {
        /// <summary>
        /// Monetary values are non-nullable, so absent amounts read as 0. Only the limit date can
        /// be null.
        /// </summary>
        public string DescricaoBloqueioCredito { get; set; }
        public DateTime? DataLimiteCredito { get; set; }
        public decimal LimiteCredito { get; set; }
        public decimal LimiteCreditoGrupo { get; set; }
        public decimal TotalCompras { get; set; }
        public decimal VlrNaoFaturado { get; set; }
        public decimal SaldoLimite { get; set; }
    }
}
