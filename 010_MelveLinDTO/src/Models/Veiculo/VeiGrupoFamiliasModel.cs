/*
 * Maps a family group row, keyed by Empresa and FamiliaGrupo, to upper-case columns, with its
 * description capped at 30 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiGrupoFamiliasModel
    {
        [Required]
        [Range(1, 999999)]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// FamiliaGrupo is limited to 1 to 999, so its default 0 fails validation.
        /// </summary>
        [Required]
        [Range(1, 999)]
        [Column("FAMILIA_GRUPO")]
        public int FamiliaGrupo { get; set; }

        [MaxLength(30, ErrorMessage = "Descrição da Familia Grupo tem que ser no máximo 30 caracteres")]
        [Column("DES_FAMILIA_GRUPO")]
        public string DesFamiliaGrupo { get; set; }
    }

   
}
