/*
 * Validated result row with an Os number limited to 0 through 9999999, an optional Produtivo of at
 * most 40 characters, and a required DesMotivo.
 */
using MelveLin.DTO.Models.Oficina.Gestao;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RetornaDuploClique
    {
        #region * Construtores *
        public RetornaDuploClique()
        {

        }
        #endregion

        #region * Propriedades *
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Os { get; set; }
        [MaxLength(40)]
        public string? Produtivo { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only text by default, and MaxLength stops at
        /// 30, so a 31-character value fails.
        /// </summary>
        [Required]
        [MaxLength(30)]
        public string DesMotivo { get; set; } 



        #endregion
    }
}
