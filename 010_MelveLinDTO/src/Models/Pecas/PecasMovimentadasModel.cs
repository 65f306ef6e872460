/*
 * One moved part whose PIS and COFINS bases and import rates are all nullable Double. ItemEstoque
 * is Required with a range of 0 to 9999999, so an eight-digit item fails.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecasMovimentadasModel
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public Int32 ItemEstoque { get; set; }

        public Double? BasePis { get; set; }

        public Double? BaseCofins { get; set; }

        public Double? PctPisImporta { get; set; }

        public Double? PctCofinsImporta { get; set; }
    }
}
