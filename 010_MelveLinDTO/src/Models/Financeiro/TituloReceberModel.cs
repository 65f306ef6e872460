/*
 * Validation model for a title record with the same rules as TituloPagarModel, except that Titulo
 * is an int and more optional amounts are added (ValorSeguro through ValorTrfBancaria). Keys and
 * the charge type are checked by DataAnnotations, and links to Caixa, Banco and similar records
 * are nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using MelveLin.DTO.Requests.Financeiro;

namespace MelveLin.DTO.Models.Financeiro
{
    public class TituloReceberModel
    {
        [Required]
        [Range(1, int.MaxValue)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        public int Revenda { get; set; }

        /// <summary>
        /// Range(1, int.MaxValue) is what rejects 0 or negatives, since Required alone cannot fail
        /// on an int.
        /// </summary>
        [Required]
        [Range(1, int.MaxValue)]
        public int Titulo { get; set; }

        /// <summary>
        /// MaxLength(2) caps Duplicata at two characters, and Required rejects null, empty and
        /// whitespace-only strings.
        /// </summary>
        [MaxLength(2, ErrorMessage = "Tamanho permitido da descrição é de no máximo 2 caracteres.")]
        [Required]
        public string Duplicata { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        public int Cliente { get; set; }

        [MaxLength(1, ErrorMessage = "Tamanho permitido do Tipo Lancamento é de no máximo 1 caracter.")]
        [Required]
        [RegularExpression("[CSDJKPV]", ErrorMessage = "Apenas os caracteres C, S, D, J, K, P ou V são permitidos.")]
        public string TipoCobranca { get; set; }

        public int? Caixa { get; set; }

        public int? Banco { get; set; }

        public int? Transacao { get; set; }

        public int? Grupo { get; set; }

        public int? Origem { get; set; }

        public int Departamento { get; set; }

        [Required]
        public int Usuario { get; set; }

        public int? Localizacao { get; set; }

        /// <summary>
        /// Non-nullable dates with no validation: if omitted they bind to DateTime.MinValue, while
        /// DataContabil stays null.
        /// </summary>
        public DateTime DataEmissao { get; set; }

        public DateTime DataVencimento { get; set; }

        public DateTime? DataContabil { get; set; }

        [Required]
        public string Historico { get; set; }

        /// <summary>
        /// Required cannot fail on a double, so a zero or negative ValorTitulo passes validation.
        /// </summary>
        [Required]
        public double ValorTitulo { get; set; }

        public double? TaxaCobranca { get; set; }

        public double? ValorISSRetido { get; set; }

        public string PlanoProposta { get; set; }      

        public string NossoNumero { get; set; }

        public double? ValorParcela { get; set; }

        /// <summary>
        /// Each charge amount is a nullable double, so null means not supplied and stays distinct
        /// from an explicit 0.
        /// </summary>
        public double? ValorSeguro { get; set; }

        public double? ValorJuros { get; set; }

        public double? ValorMulta { get; set; }

        public double? ValorNotifJudicial { get; set; }

        public double? ValorTGI { get; set; }

        public double? ValorSPC { get; set; }

        public double? ValorSerasa { get; set; }

        public double? ValorGravame { get; set; }

        public double? ValorTrfBancaria { get; set; }

        public double? ValorDesconto { get; set; }
    }
}
