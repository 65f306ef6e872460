/*
 * Holds the key of a warranty split record. It is a long held to 0 through 9999999999, that is,
 * ten digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaDesmembraBaseModel
    {       
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_GARANTIA_DESMEMBRA")]
        public long IdGarantiaDesmembra { get; set; }

        public ScaDadosGarantiaDesmembraBaseModel() { }
    }
}
