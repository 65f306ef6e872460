/*
 * Identifies one NroOs by Empresa, Revenda and Contato with digit-count ranges, and a subclass
 * adds the AlocarChecklist S or N flag while inheriting every check.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaOrdemServicoDetalheIdRequest
    {
        /// <summary>
        /// Column maps Empresa, Contato and NroOs to database column names; Revenda has no Column
        /// attribute.
        /// </summary>
        [Required(ErrorMessage = "O Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo Empresa pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo Revenda pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "O Contato é obrigatório.")]
        [Range(0, 9999999999, ErrorMessage = "Campo Contato pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Required(ErrorMessage = "O NroOs é obrigatório.")]
        [Range(0, 9999999, ErrorMessage = "Campo NroOs pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
    }

    public class ScaOrdemServicoDetalheAlocarCheckListRequest : ScaOrdemServicoDetalheIdRequest
    {
        /// <summary>
        /// The whole value must match, so only S or N passes; an unset char fails because '\0' is
        /// neither.
        /// </summary>
        [Required(ErrorMessage = "O AlocarChecklist é obrigatório.")]
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char AlocarChecklist { get; set; }
    }
}
