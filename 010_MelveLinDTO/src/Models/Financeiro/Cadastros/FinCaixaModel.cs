/*
 * Holds one caixa record identified by empresa, revenda and caixa. Column attributes name the
 * database column for each property, and DataAnnotations rules apply whenever a validator runs
 * over the object. The nullable properties pass validation when null, because Range, StringLength
 * and RegularExpression all treat null as valid. SelRegistroFinCaixaComRevendas is a separate
 * search type built on BuscaSelRegistro.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Cadastros
{
    public class FinCaixaModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Código da Empresa deve estar entre 1 e 999999.")]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Código da Revenda deve estar entre 1 e 99.")]
        [Column("REVENDA")]
        public int revenda { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Código do Caixa deve estar entre 1 e 99.")]
        [Column("CAIXA")]
        public int caixa { get; set; }

        [Required]
        [StringLength(30, ErrorMessage = "Descrição do Caixa deve conter no máximo 30 caracteres.")]
        [Column("DES_CAIXA")]
        public string descricaoCaixa { get; set; }

        /// <summary>
        /// Null leaves this unset; when a value is given it must lie in 1..99, so 0 fails with the
        /// message shown.
        /// </summary>
        [Range(1, 99, ErrorMessage = "Código da Impressora deve estar entre 1 e 99.")]
        [Column("IMPRESSORA")]
        public int? impressora { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only "S" or "N" passes; "SN",
        /// "s" or "" are rejected.
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        [Column("OPERACIONAL")]
        public string operacional { get; set; }

        [Range(1, 99, ErrorMessage = "Código da Revenda Integração deve estar entre 1 e 99.")]
        [Column("REVENDA_INTEGRACAO")]
        public int? revendaIntegracao { get; set; }

        [StringLength(15, ErrorMessage = "Conta Integração deve conter no máximo 15 caracteres.")]
        [Column("CONTA_INTEGRACAO")]
        public string contaIntegracao { get; set; }

        [StringLength(200, ErrorMessage = "Pasta deve conter no máximo 200 caracteres.")]
        [Column("PASTA_ARQ_CRIPTOGRF_ECF")]
        public string pastaArqCriptogrfECF { get; set; }

        [Range(1, 9999999999, ErrorMessage = "Código do Questionário deve estar entre 1 e 9999999999.")]
        [Column("QUESTIONARIO")]
        public int? questionario { get; set; }

        /// <summary>
        /// Nullable char flags: null passes, and a given char is validated as its one-letter string
        /// against [SN], so 'S' passes and 'x' fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        [Column("ACEITA_SALDONEG")]
        public char? aceitaSaldoNeg { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        [Column("CAIXA_INATIVO")]
        public char? caixaInativo { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        [Column("USAR_CTRL_EXPEDICAO_FCX")]
        public char? usarControleExpedicaoFCX { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        [Column("MOSTRA_DADOS_TRANS_FCX")]
        public char? mostrarDadosTransFCX { get; set; }

        [Column("DISPOSITIVO")]
        public int? dispositivo { get; set; }
    }

    /// <summary>
    /// Adds the empresa, a revenda selection held as one string, and a MultiplaEscolha flag to the
    /// BuscaSelRegistro fields.
    /// </summary>
    public class SelRegistroFinCaixaComRevendas : Utils.CNPComponentes.BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public string Revendas { get; set; }
        public bool MultiplaEscolha { get; set; }

    }
}
