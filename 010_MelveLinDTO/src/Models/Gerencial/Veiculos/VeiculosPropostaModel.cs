/*
 * Defines a vehicle proposal row with dates, customer, chassis and payment figures, together with
 * its filter and the wrapper that attaches that filter to the shared saved-filter base. The row
 * only stores values. Fields that look derived, such as dias, mesEmissao, valReceber and
 * perPendente, are plain setters that compute nothing, so whoever fills the row must supply them.
 */
using System;
using System.ComponentModel.Design;

namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosPropostaModel
    {
        public int proposta { get; set; }

        public int notaFiscal { get; set; }

        /// <summary>
        /// empresaRevenda is a string kept alongside the separate int fields empresa and revenda,
        /// and nothing in this class keeps the three consistent.
        /// </summary>
        public string empresaRevenda {  get; set; }

        public int empresa { get; set; }

        public int revenda { get; set; }

        public DateTime dtaEmissao { get; set; }

        public DateTime dtaAtual { get; set; }

        public int mesEmissao { get; set; }

        public int dias {  get; set; }

        public int cliente { get; set; }

        public string nomeCliente { get; set; }

        public string chassi { get; set; }

        public string veiculo { get; set; }

        public double valVenda { get; set; }

        public double valDesconto { get; set; }

        public double valRecebido { get; set; }

        public double valAdiantamento { get; set; }

        public double valCheque { get; set; }

        public double valReceber { get; set; }

        public double valUsado { get; set; }

        public double valUsadoPendente { get; set; }

        public string situacao {  get; set; }

        public double perPendente { get; set; }        
    }

    public class FiltrosVeiculoProposta
    {
        /// <summary>
        /// Numeric filters start at 0 and text filters start empty, so every field has a non-null
        /// value on a new instance. Vendedor is held as text, not as a number.
        /// </summary>
        public FiltrosVeiculoProposta()
        {
            Proposta = 0;
            NotaFiscal = 0;
            Chassi = "";
            Cliente = 0;
            CondPagamento = "";
            Vendedor = "";
        }

        public int Proposta { get; set; }

        public int NotaFiscal { get; set; }

        public string Chassi { get; set; }

        public int Cliente { get; set; }

        public string CondPagamento { get; set; }

        public string Vendedor { get; set; }
    }

    public class GravaFiltrosProposta : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoProposta veiculoProposta { get; set; }
    }

}
