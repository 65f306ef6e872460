/*
 * Mirrors one lancamento entry: its Empresa, Revenda, AnoMes and number keys, account, nature,
 * value and origin, plus optional SAP integration and conciliation fields. Nullable members allow
 * optional columns to stay unset.
 */
using System;

namespace MelveLin.DTO.Models.Contabilidade
{
    public class CtbLancamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int AnoMes { get; set; }
        public int Lancamento { get; set; }
        public int? LcoOrigem { get; set; }
        public int Usuario { get; set; }
        public string Conta { get; set; }
        public int? HistoricoPadrao { get; set; }
        public int Dia { get; set; }
        public int? RevendaOperacao { get; set; }
        /// <summary>
        /// Natureza is a non-nullable char, so it is '\0' when unset.
        /// </summary>
        public char Natureza { get; set; }
        public int? Operacao { get; set; }
        /// <summary>
        /// ValLancamento is a double, unlike the decimal Valor in SomaLancamentoModel, so amounts
        /// here are binary floating point.
        /// </summary>
        public double ValLancamento { get; set; }
        public string Origem { get; set; }
        public string HisComplementar { get; set; }
        public int? Documento { get; set; }
        public char? LcoOK { get; set; }
        public string Identificador { get; set; }
        public string TipoLco { get; set; }
        public int? LancamentoMensal { get; set; }
        public string ChaveSAP { get; set; }
        public DateTime? DthrIntegracaoSAP { get; set; }
        public char? Conciliado { get; set; }
        public DateTime? DtaConciliacao { get; set; }
        public string MotivoConciliacao { get; set; }
        public int? UsuarioConciliacao { get; set; }
        public char? EncerramentoExercicio { get; set; }
        public int? Cliente { get; set; }
    }
}
