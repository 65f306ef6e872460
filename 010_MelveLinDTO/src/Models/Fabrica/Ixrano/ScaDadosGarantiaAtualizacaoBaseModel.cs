/*
 * Holds the key of a warranty update record. It is a long held to 0 through 9999999999, that is,
 * ten digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaAtualizacaoBaseModel
    {
        /// <summary>
        /// Required never fails on a non-nullable long, because an unset value is 0. Range is what
        /// actually enforces the limits.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_GARANTIA_ATUALIZA")]
        public long IdGarantiaAtualiza { get; set; }

        public ScaDadosGarantiaAtualizacaoBaseModel() { }
    }
}
