/*
 * Defines two plain validated shapes for creating and updating a TipoGarantia record. Unlike the
 * neighbouring requests, neither class maps itself to a model, and the update class does not
 * inherit from the create class. The three shared fields and their rules are therefore declared
 * twice and must be kept in step by hand.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{

public class ScaCadTipoGarantiaCriaRegistroRequest
    {
        [Required(ErrorMessage = "O Código Tipo Garantia é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_TIPO_GARANTIA")]
        public string CodTipoGarantia { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }


    }

    public class ScaCadTipoGarantiaUpdateRegistroRequest
    {
         [Required(ErrorMessage = "O Código Tipo Garantia é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_TIPO_GARANTIA")]
        public string CodTipoGarantia { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// Only the update shape carries the id. It has no range limit, so any int passes
        /// validation.
        /// </summary>
        [Required]
        [Column("ID_TIPO_GARANTIA")]

        public int IdTipoGarantia { get; set; }

    }
}
