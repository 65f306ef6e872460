/*
 * Flat row that combines Proposta, Veiculo, Chassi and DesModelo with client, Vendedor, approval,
 * status, transaction, invoice and date fields plus a commission value; it holds no nested
 * objects, so each value sits in its own property.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaControleFinanceiroVendaDiretaModel
    {
        public string Veiculo { get; set; }
        public int Empresa { get; set; }
        public int Departamento { get; set; }
        public string AprFinanceira { get; set; }
        public string AprGerencial { get; set; }
        public string Chassi { get; set; }
        public int Cliente { get; set; }
        public string Contato { get; set; }
        public string DesModelo { get; set; }
        public string DesSituacao { get; set; }
        /// <summary>
        /// All four dates are non-nullable DateTime, so a row without, say, a credit notification
        /// still carries DateTime.MinValue in DtaNotificacaoCredito.
        /// </summary>
        public DateTime DtaEmissao { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
        public DateTime DtaNotificacaoCredito { get; set; }
        public DateTime DtaVenda { get; set; }
        public string Negociacao { get; set; }
        public string NomeCliente { get; set; }
        public string NomeVendedor { get; set; }
        public string NotificacaoCredito { get; set; }
        public string NovoUsado { get; set; }
        /// <summary>
        /// NumeroNotaFiscal with SerieNotaFiscal and NumeroNotaVendaDireta with
        /// SerieNotaFiscalVendaDireta form two separate number and series pairs.
        /// </summary>
        public int NumeroNotaFiscal { get; set; }
        public int NumeroNotaVendaDireta { get; set; }
        public string Proposta { get; set; }
        public int Revenda { get; set; }
        public string Sel { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string SerieNotaFiscalVendaDireta { get; set; }
        public string Situacao { get; set; }
        public string Status { get; set; }
        public string TipoTransacao { get; set; }
        public string TipoVenda { get; set; }
        public string UsuarioVendedor { get; set; }
        /// <summary>
        /// Stored as decimal, which keeps exact cents rather than binary floating-point
        /// approximations.
        /// </summary>
        public decimal ValComissaoConcessionaria { get; set; }
        public string Vendedor { get; set; }
    }
}
