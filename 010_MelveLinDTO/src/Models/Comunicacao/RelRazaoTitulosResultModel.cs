/*
 * One title ledger report row, covering value, payment, return, cancellation and due dates with
 * customer, department and bank text.
 */
namespace MelveLin.DTO.Models.Comunicacao
{
    public class RelRazaoTitulosResultModel
    {
        public string Tipo { get; set; }
        /// <summary>
        /// ValorTitulo is a double; the other amount fields below are ints, so they take only whole
        /// values.
        /// </summary>
        public double ValorTitulo { get; set; }
        public string TipoTransacao { get; set; }
        public string Status { get; set; }
        public string PagarReceber { get; set; }
        public int ValorDevolucao { get; set; }
        public DateTime DataEmissao { get; set; }
        public int NroPagamento { get; set; }
        /// <summary>
        /// Only DataPagamento and DataDevolucao are nullable; DataCancelamento, DataContabil,
        /// DataEmissao and DataVencimento read DateTime.MinValue when unset.
        /// </summary>
        public DateTime? DataPagamento { get; set; }
        public int NroDevolucao { get; set; }
        public DateTime? DataDevolucao { get; set; }
        public int TituloOriginal { get; set; }
        public int Titulo { get; set; }
        public DateTime DataCancelamento { get; set; }
        public string TipoCobranca { get; set; }
        public int ValorPagamento { get; set; }
        public DateTime DataContabil { get; set; }
        /// <summary>
        /// MaiorPagamento and MaiorDevolucao are ints kept beside NroPagamento and NroDevolucao.
        /// </summary>
        public int MaiorPagamento { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
        public int Cliente { get; set; }
        public string Duplicata { get; set; }
        public int ValorDesconto { get; set; }
        public int ValorAcrescimo { get; set; }
        public string Banco { get; set; }
        public string NomeDepartamento { get; set; }
        public string NomeCliente { get; set; }
        public DateTime DataVencimento { get; set; }
        public string Historico { get; set; }
        public int MaiorDevolucao { get; set; }
        public string Ordem { get; set; }
    }
}
