/*
 * Seven columns with DataAnnotations limits. Required can only reject Nome, which fails when null,
 * empty or whitespace, because the other required members are ints whose Range bounds do the
 * actual checking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoPlanilhaOsModel
    {
        #region [Colunas]
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [MaxLength(6)]
        public string TipoServico { get; set; }

        [MaxLength(80)]
        public string DesTipoServico { get; set; }

        /// <summary>
        /// DtaEmissao is nullable, so a missing date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DtaEmissao { get; set; }

        /// <summary>
        /// A Nome longer than 70 characters fails MaxLength even when Required passes.
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        #endregion
    }
}
