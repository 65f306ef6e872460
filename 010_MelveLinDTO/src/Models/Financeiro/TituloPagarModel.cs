/*
 * Validation model for a title record: DataAnnotations rules cover the keys, the duplicate code
 * and the charge type. Optional links (Caixa, Banco, Transacao, Grupo, Origem, Localizacao) and
 * most amounts are nullable fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using MelveLin.DTO.Requests.Financeiro;

namespace MelveLin.DTO.Models.Financeiro
{
    public class TituloPagarModel
    {
        [Required]
        [Range(1, int.MaxValue)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        public int Revenda { get; set; }

        /// <summary>
        /// Titulo is a long here with Range(1, long.MaxValue), where TituloReceberModel keeps it as
        /// an int.
        /// </summary>
        [Required]
        [Range(1, long.MaxValue)]
        public long Titulo { get; set; }

        [MaxLength(2, ErrorMessage = "Tamanho permitido da descrição é de no máximo 2 caracteres.")]
        [Required]
        public string Duplicata { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        public int Cliente { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value and MaxLength(1) allows one
        /// character, so exactly one of C, S, D, J, K, P or V passes; null or empty passes the
        /// pattern and is left to Required.
        /// </summary>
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

        /// <summary>
        /// Required never fails on a non-nullable int, so with no Range check a 0 passes; the same
        /// holds for ValorTitulo as a double.
        /// </summary>
        [Required]
        public int Usuario { get; set; }

        public int? Localizacao { get; set; }

        public DateTime DataEmissao { get; set; }

        public DateTime DataVencimento { get; set; }

        public DateTime? DataContabil { get; set; }

        [Required]
        public string Historico { get; set; }

        [Required]
        public double ValorTitulo { get; set; }

        public double? TaxaCobranca { get; set; }

        public double? ValorISSRetido { get; set; }

        public string PlanoProposta { get; set; }      

        public string NossoNumero { get; set; }

        public double? ValorParcela { get; set; }

        public double? ValorMulta { get; set; }
        
        public double? ValorDesconto { get; set; }
    }
}
