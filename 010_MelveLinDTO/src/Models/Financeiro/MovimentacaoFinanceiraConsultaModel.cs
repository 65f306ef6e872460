using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// Query result holding both sides' totals and the rows.
    /// </summary>
    public class MovimentacaoFinanceiraConsultaModel
    {
        /// <summary>
        /// Saldo
        /// </summary>
        public double Saldo { get; set; }

        /// <summary>
        /// Total valor titulo
        /// </summary>
        public double TotalTituloLp { get; set; }

        /// <summary>
        /// Totais para contas a receber
        /// </summary>
        public MovimentacaoFinanceiraTotaisModel TotalReceber { get; set; }

        /// <summary>
        /// Totais para contas a pagar
        /// </summary>
        public MovimentacaoFinanceiraTotaisModel TotalPagar { get; set; }

        /// <summary>
        /// Movimentações do contas a pagar e/ou receber
        /// </summary>
        public List<MovimentacaoFinanceiraModel> Movimentos { get; set; }

        /// <summary>
        /// Both total objects start empty so callers can add to them without null checks.
        /// </summary>
        public MovimentacaoFinanceiraConsultaModel()
        {
            // Movimentos is not created here and stays null until assigned.
            TotalPagar = new MovimentacaoFinanceiraTotaisModel();
            TotalReceber = new MovimentacaoFinanceiraTotaisModel();
        }
    }
}
