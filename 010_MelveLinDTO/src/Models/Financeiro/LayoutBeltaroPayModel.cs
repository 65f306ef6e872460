/*
 * A plain property bag with no logic. Whatever reads the file fills these values, and nothing in
 * this class checks or converts them.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// One settlement file line from the BeltaroPay acquirer; most fields stay as text so codes
    /// with leading zeros survive.
    /// </summary>
    public class LayoutBeltaroPayModel
    {
        public string CodigoRegistro { get; set; }
        public string IdentificacaoLoja { get; set; }
        public string NsuHostTransacao { get; set; }
        /// <summary>
        /// The transaction and posting dates and the time are kept as text, so parsing them is left
        /// to the reader and a malformed value is not rejected here.
        /// </summary>
        public string DataTransacao { get; set; }
        public string HorarioTransacao { get; set; }
        public string TipoLancamento { get; set; }
        public string DataLancamento { get; set; }
        public string TipoProduto { get; set; }
        public string MeioCaptura { get; set; }
        /// <summary>
        /// Money values are decimal, so adding up gross, discount and net amounts keeps exact
        /// decimal cents with no binary rounding.
        /// </summary>
        public decimal ValorBrutoVenda { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLiquidoVenda { get; set; }
        public string NumeroCartao { get; set; }
        /// <summary>
        /// NumeroParcela is an int but NumeroTotalParcelas is text, so comparing them, as in
        /// checking parcel 3 of "03", needs a conversion first.
        /// </summary>
        public int NumeroParcela { get; set; }
        public string NumeroTotalParcelas { get; set; }
        public string NsuHostParcela { get; set; }
        public decimal ValorBrutoParcela { get; set; }
        public decimal ValorDescontoParcela { get; set; }
        public decimal ValorLiquidoParcela { get; set; }
        public string Banco { get; set; }
        public string Agencia { get; set; }
        public string Conta { get; set; }
        public string CodigoAutorizacao { get; set; }
        public string CodigoBandeira { get; set; }
        public string CodigoProduto { get; set; }
        /// <summary>
        /// The interchange, administration and anticipation fee amounts are decimal, like the sale
        /// amounts, so they can be subtracted from the gross values directly.
        /// </summary>
        public decimal ValorTxInterchange { get; set; }
        public decimal ValorTxAdministracao { get; set; }
        public decimal ValorTxInterchangeParcela { get; set; }
        public decimal ValorTxAdministracaoParcela { get; set; }
        public decimal ValorRedutorMultiFronteira { get; set; }
        public decimal ValorTxAntecipacao { get; set; }
        public decimal ValorLiquidoAntecipado { get; set; }
        public string TipoDeTransacao { get; set; }
        public string CodigoPedido { get; set; }
        public string Reservado { get; set; }
        public string SiglaPais { get; set; }
        public string NumeroTerminal { get; set; }
        public string Reservado2 { get; set; }
        public string TransactionId { get; set; }
        public string PaymentId { get; set; }
        public string NSeq { get; set; }
        public string IdentificacaoPIX { get; set; }
    }
}
