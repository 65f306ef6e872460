/*
 * Holds a full service order type record by adding validated columns to the inherited key.
 * Annotations enforce required fields and length limits, and each Column attribute names the
 * database column the property maps to.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadTipoOrdemServicoModel : ScaCadTipoOrdemServicoBaseModel
    {
        [Required(ErrorMessage = "O Código Tipo Ordem Serviço é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_TIPO_ORDEM_SERVICO")]
        public string CodTipoOrdemServico { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// RegularExpression must match the whole text of the char, so only uppercase 'A' or 'I'
        /// pass and 'a' fails.
        /// </summary>
        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// Has no validation, so null is accepted.
        /// </summary>
        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }
}
