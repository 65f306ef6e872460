/*
 * Request for a stock quantity and balance run. Only Empresa, Revenda, Usuario, AnoMes and
 * OpcoesExecucao carry Required. The rest are optional texts, numbers and Char? values, where null
 * means nothing was sent. Some of these names reappear with the same types in
 * ObterApuraQtdESaldosEstoqueModel and RecalculaPisCofinsRequest.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ExecutarApuraQtdESaldosEstoqueRequest
    {
        /// <summary>
        /// Required never fails on a non-nullable Int32, because the value cannot be null. An
        /// omitted Empresa stays 0 and still passes validation.
        /// </summary>
        [Required]
        public Int32 Empresa { get; set; }

        [Required]
        public Int32 Revenda { get; set; }

        [Required]
        public Int32 Usuario { get; set; }

        /// <summary>
        /// AnoMes is a full DateTime, so day and time parts travel with it. An unset value is
        /// DateTime.MinValue, which Required also accepts.
        /// </summary>
        [Required]
        public DateTime AnoMes { get; set; }

        [Required]
        public int OpcoesExecucao { get; set; }

        public string TipoTransacao { get; set; }

        public Char? CkbAcertaEstoqueMesAtual { get; set; }

        public Int32? Comparacao { get; set; }

        public string ContaCusto { get; set; }

        public Char? CkbDescFretePF { get; set; }

        public string TranFretePF { get; set; }

        public string OrigemFretePf { get; set; }

        public Char? CkbExecutarTodasNotas { get; set; }

        public string CodigoItemPisCofins { get; set; }

        public Int64? NotaFiscal { get; set; }

        public Char? CkbIntegracaoContabil { get; set; }

        public Char? CkbRecalculaNotasServico { get; set; }

        public Char? CkbRecalculaNotasDescLivre { get; set; }

        public Char? CkbRecalculaCustoMedio { get; set; }

        public Char? CkbVeiculos { get; set; }

        public Char? CkbRecalculaQtdes { get; set; }

        public Char? CkbExecutarTodoEstoque { get; set; }

        public string CodigoItem { get; set; }

        public Char? CkbSaldosEntregaFutura { get; set; }

        public Char? CkbSaldosEstoqueArmazem { get; set; }

        public Char? CkbSaldosVendaFutura { get; set; }

        public Char? CkbExecutarTodoEstoqueTerceiros { get; set; }

        public string CodigoFabricanteTerceiros { get; set; }

        public Int64? IdSessaoAtiva { get; set; }
    }
}
