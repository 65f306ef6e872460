/*
 * Describes a financeira as a record coded by CLIENTE. FatFinanceiraModel binds each of its
 * properties to an upper-case column. FatFinanceiraClienteModel adds a code and name to the
 * BuscaSelRegistro search request, and two lighter shapes serve description and combo listing. The
 * TAC, plus, insurance and other charges each come as a char rule paired with a decimal value, and
 * some also have a char return flag.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatFinanceiraClienteModel : BuscaSelRegistro
    {
        /// <summary>
        /// The CLIENTE column lands in a property named CodigoFinanceira, so here the column name
        /// and the C# name differ.
        /// </summary>
        [Column("CLIENTE")]
        public int CodigoFinanceira { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }
    }
    public class FatFinanceiraModel
    {
        /// <summary>
        /// Cliente is a non-nullable int, so it always has a value. [Required] therefore does not
        /// reject a missing code, which arrives as 0. ComboFatFinanceiraModel carries the same code
        /// as a string instead.
        /// </summary>
        [Required]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Column("JURO_AA")]
        public decimal? JuroAa { get; set; }

        [Column("JURO_AM")]
        public decimal? JuroAm { get; set; }

        [Column("TAC")]
        public decimal? Tac { get; set; }

        /// <summary>
        /// Validation fails for a table code longer than six characters; null passes.
        /// </summary>
        [MaxLength(6)]
        [Column("TABELA_PADRAO")]
        public string TabelaPadrao { get; set; }

        [Column("COD_FORDFACIL")]
        public int? CodFordfacil { get; set; }

        /// <summary>
        /// This rule and value, like the Plus, Seguro and Outros pairs below, are non-nullable. An
        /// omitted rule becomes '\0' and an omitted value becomes 0, rather than failing
        /// [Required].
        /// </summary>
        [Required]
        [Column("REGRA_RETORNO_TAC")]
        public char RegraRetornoTac { get; set; }

        [Required]
        [Column("VAL_RET_TAC")]
        public decimal ValRetTac { get; set; }

        [Required]
        [Column("REGRA_PLUS")]
        public char RegraPlus { get; set; }

        [Required]
        [Column("VAL_PLUS")]
        public decimal ValPlus { get; set; }

        [Required]
        [Column("REGRA_SEGURO")]
        public char RegraSeguro { get; set; }

        [Required]
        [Column("VAL_SEGURO")]
        public decimal ValSeguro { get; set; }

        [Required]
        [Column("RETORNO_SEGURO")]
        public char RetornoSeguro { get; set; }

        [Required]
        [Column("REGRA_OUTROS")]
        public char RegraOutros { get; set; }

        [Required]
        [Column("VAL_OUTROS")]
        public decimal ValOutros { get; set; }

        [Required]
        [Column("RETORNO_OUTROS")]
        public char RetornoOutros { get; set; }

        /// <summary>
        /// InativoConsultas, BancoExterno and UsuarioOperador are nullable and have no attribute
        /// other than their column mapping.
        /// </summary>
        [Column("INATIVO_CONSULTAS")]
        public char? InativoConsultas { get; set; }

        [Column("BANCO_EXTERNO")]
        public char? BancoExterno { get; set; }

        [Column("USUARIO_OPERADOR")]
        public int? UsuarioOperador { get; set; }
    }

    /// <summary>
    /// Uma classe que trata a descrição da financeira
    /// </summary>
    public class FinanceiraAuxDescricao : FatFinanceiraModel
    {
        /// <summary>Descrição</summary>
        /// <example></example>
        public string Descricao { get; set; }
    }

    /// <summary>
    /// Uma classe de model para auxiliar no combobox de listar financeiras
    /// </summary>
    public class ComboFatFinanceiraModel
    {
        /// <summary>Nome da Financeira</summary>
        /// <example>ABC Financeira</example>
        public string Nome { get; set; }

        /// <summary>Codigo da Financeira</summary>
        /// <example>39</example>
        public string Cliente { get; set; }
    }
}
