/*
 * Defines request and response shapes keyed by Empresa, Revenda and NroOs. Three requests derive
 * from a base that supplies Empresa and Revenda and add NroOs plus further key fields. One request
 * instead restates all three keys with digit-count ranges. The two responses return the same
 * columns, for a single record or for list entries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Unlike the other key models in this namespace, these two fields carry no Range attribute, so
    /// any int passes validation here.
    /// </summary>
    public class GmcGwmSgSolicitacaoBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class ObterRegistroSgGwmRequestModel : GmcGwmSgSolicitacaoBaseModel
    {
        [Required]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// By default, Required on a string rejects null, empty and whitespace-only values, so
        /// Transacao must contain visible text.
        /// </summary>
        [Required]
        [Column("TRANSACAO")]
        public String Transacao { get; set; }

        [Required]
        [Column("CODIGO_BAC")]
        [MaxLength(11)]
        public string CodigoBac { get; set; }

        [Required]
        [Column("LANCAMENTO")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Lancamento { get; set; }
    }

    /// <summary>
    /// Every numeric field here is non-nullable, unlike the item responses, whose ItemEstoque and
    /// PrecoAVista are nullable.
    /// </summary>
    public class ObterRegistroSgGwmResponseModel
    {
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Column("CONJUNTO")]
        public Char Conjunto { get; set; }

        [Column("CODIGO_BAC")]
        public string CodigoBac { get; set; }

        [Column("QUANTIDADE_DEFEITUOSA")]
        public int QuantidadeDefeituosa { get; set; }

        [Column("LANCAMENTO")]
        public int Lancamento { get; set; }

        [Column("TRANSACAO")]
        public String Transacao { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

        [Column("PRECO_A_VISTA")]
        public decimal PrecoAVista { get; set; }

        [Column("CHASSI")]
        public string Chassi { get; set; }
    }

    public class ObterListaGwmSgSolicitacaoRequestModel : GmcGwmSgSolicitacaoBaseModel
    {
        [Required]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Required]
        [Column("TRANSACAO")]
        public String Transacao { get; set; }
    }

    /// <summary>
    /// Carries the same columns as the single-record response, but only here does CodigoBac also
    /// carry a MaxLength of 11.
    /// </summary>
    public class ObterListaGwmSgSolicitacaoResponseModel
    {
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Column("CONJUNTO")]
        public Char Conjunto { get; set; }

        [Column("QUANTIDADE_DEFEITUOSA")]
        public int QuantidadeDefeituosa { get; set; }

        [Column("LANCAMENTO")]
        public int Lancamento { get; set; }

        [Column("TRANSACAO")]
        public String Transacao { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

        [Column("PRECO_A_VISTA")]
        public decimal PrecoAVista { get; set; }

        [Column("CHASSI")]
        public string Chassi { get; set; }

        [MaxLength(11)]
        [Column("CODIGO_BAC")]
        public string CodigoBac { get; set; }
    }

    /// <summary>
    /// Does not derive from the base model; it restates Empresa and Revenda with ranges instead. A
    /// Revenda of 100 therefore fails here but passes on the derived requests.
    /// </summary>
    public class RetornaTransacaoGmcGwmSgSolicitacaoRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Column("NRO_OS")]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

    }

    public class SelRegistroRetornaTransacaoRequestModel : GmcGwmSgSolicitacaoBaseModel
    {
        [Required]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Optional and unvalidated: it has no Required or Column attribute, so null is a valid
        /// value.
        /// </summary>
        public String? Selecionados { get; set; }
    }
}
