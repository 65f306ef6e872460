/*
 * Defines a commercialization type record and three lookup pairs of a code and a description. The
 * lookup codes correspond to the record's indice, condPagtoValVei and politicaComercializacao
 * members, and the first two use the same bounds. Property names here start in lower case, unlike
 * the other models.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Bounds are checked only when a value is present: the nullable ints skip Range when null, and
    /// the optional strings skip MaxLength and RegularExpression when null. empresa must be 1 to
    /// 999999, so 0 fails here even though other models accept it. tipoDiasVencimento accepts only
    /// C, U or P as the whole value. tipoIndice is a char?, and RegularExpressionAttribute checks
    /// its string form, so 'E' or 'V' pass and 'X' fails. tipoComercializacao allows at most one
    /// character, and [Required] rejects it when empty.
    /// </summary>
    public class VeiTipoComercializacaoModel
    {
        /// <summary>
        /// EMPRESA
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        [Range(1, 999999, ErrorMessage = "Valores permitidos é de 1 a 999999.")]
        public int empresa { get; set; }

        /// <summary>
        /// TIPO_COMERCIALIZACAO
        /// </summary>
        [Required]
        [Column("TIPO_COMERCIALIZACAO")]
        [MaxLength(1, ErrorMessage = "Apenas um caractere é permitido.")]
        public string tipoComercializacao { get; set; }

        /// <summary>
        /// DES_COMERCIALIZACAO
        /// </summary>
        [Required]
        [Column("DES_COMERCIALIZACAO")]
        [MaxLength(40, ErrorMessage = "Máximo de 40 caracteres permitidos.")]
        public string desComercializacao { get; set; }

        /// <summary>
        /// DIAS_VENCIMENTO_VEICULO
        /// </summary>
        [Column("DIAS_VENCIMENTO_VEICULO")]
        [Range(0, 99, ErrorMessage = "Valores permitidos são de 0 a 99.")]
        public int? diasVencimentoVeiculo { get; set; }

        /// <summary>
        /// TIPO_DIAS_VENCIMENTO
        /// </summary>
        [Column("TIPO_DIAS_VENCIMENTO")]
        [MaxLength(1)]
        [RegularExpression("[CUP]", ErrorMessage = "Caracteres permitidos são: C, U ou P.")]
        public string tipoDiasVencimento { get; set; }

        /// <summary>
        /// CODIGO_FABRICA
        /// </summary>
        [Column("CODIGO_FABRICA")]
        [MaxLength(3, ErrorMessage = "Máximo de 3 caracteres são permitidos.")]
        public string codigoFabrica { get; set; }

        /// <summary>
        /// POLITICA_COMERCIALIZACAO
        /// </summary>
        [Column("POLITICA_COMERCIALIZACAO")]
        [Range(0, 99, ErrorMessage = "Valores permitidos são de 0 a 99.")]
        public int? politicaComercializacao { get; set; }

        /// <summary>
        /// DIAS_CARENCIA
        /// </summary>
        [Column("DIAS_CARENCIA")]
        [Range(0, 999, ErrorMessage = "Valores permitidos são de 0 a 99.")]
        public int? diasCarencia { get; set; }

        /// <summary>
        /// INDICE
        /// </summary>
        [Column("INDICE")]
        [Range(0, 99, ErrorMessage = "Valores permitidos são de 0 a 99.")]
        public int? indice { get; set; }

        /// <summary>
        /// TIPO_INDICE
        /// </summary>
        [Column("TIPO_INDICE")]
        [RegularExpression("[EV]", ErrorMessage = "Apenas os caracteres E ou V são permitidos.")]
        public char? tipoIndice { get; set; }

        /// <summary>
        /// COND_PAGTO_VAL_VEI
        /// </summary>
        [Column("COND_PAGTO_VAL_VEI")]
        [Range(0, 999, ErrorMessage = "Apenas valores de 0 a 999 são permitidos.")]
        public int? condPagtoValVei { get; set; }

        /// <summary>
        /// DIAS_COND_PAGTO_VAL_VEI
        /// </summary>
        [Column("DIAS_COND_PAGTO_VAL_VEI")]
        [Range(0, 999, ErrorMessage = "Apenas valores de 0 a 999 são permitidos.")]
        public int? diasCondPagtoValVei { get; set; }

        /// <summary>
        /// ORIGEM
        /// </summary>
        [Column("ORIGEM")]
        [MaxLength(200)]
        public string origem { get; set; }
    }

    /// <summary>
    /// Lookup pair for indice. Its 0 to 99 Range matches the one on
    /// VeiTipoComercializacaoModel.indice, so any code valid here fits that member.
    /// </summary>
    public class Indice
    {
        /// <summary>
        /// INDICE
        /// </summary>
        [Range(0, 99, ErrorMessage = "Valores permitidos são de 0 a 99.")]
        public int? indice { get; set; }

        /// <summary>
        /// DES_INDICE
        /// </summary>
        [MaxLength(40, ErrorMessage = "Tamanho máximo de Descrição é de 40 caracteres.")]
        public string desIndice { get; set; }
    }

    /// <summary>
    /// Lookup pair for condPagtoValVei, with the same 0 to 999 bound as the member of that name in
    /// VeiTipoComercializacaoModel.
    /// </summary>
    public class CondicaoPagamentoValorVeiculo
    {
        /// <summary>
        /// COND_PAGTO_VAL_VEI
        /// </summary>
        [Range(0, 999, ErrorMessage = "Apenas valores de 0 a 999 são permitidos.")]
        public int? condPagtoValVei { get; set; }

        /// <summary>
        /// DES_CONDICAO
        /// </summary>
        [MaxLength(40, ErrorMessage = "Tamanho máximo de Descrição é de 40 caracteres.")]
        public string desCondicao { get; set; }
    }

    /// <summary>
    /// Has no validation. Its code is a plain int, while politicaComercializacao in
    /// VeiTipoComercializacaoModel is an int? limited to 0 to 99, so assigning from here needs no
    /// cast but is not range-checked by this class.
    /// </summary>
    public class PoliticaComercializacao
    {
        public int politicaComercializacao { get; set; }
        public string desPoliticaComercializacao { get; set; }
    }
}
