using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Valida SG and OS
    /// </summary>
    public class ValidaSGAndOSResponseModel
    {
        /// <summary>
        /// Número da OS
        /// </summary>
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Número da SG
        /// </summary>
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string? NroSg { get; set; }

        /// <summary>
        /// Número da nota fiscal de lançamento
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }
    }
}
