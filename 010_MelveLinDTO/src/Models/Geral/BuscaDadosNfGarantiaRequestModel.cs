/*
 * Request input whose annotations bound Empresa to 0–999999 and Revenda to 0–99 and mark
 * TipoTransacaoNfDescLGar, NroOs and Contato as required. Column attributes map the first four
 * properties to database column names.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class BuscaDadosNfGarantiaRequestModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("TIPO_TRANSACAO_NFDESCLGAR")]
        public string TipoTransacaoNfDescLGar { get; set; }

        /// <summary>
        /// NroOs is int?, so Required does reject an absent value here, unlike the non-nullable
        /// ints above, which bind to 0 and pass.
        /// </summary>
        [Required]
        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        /// <summary>
        /// The upper bound does not fit in an int, so the double overload of RangeAttribute is
        /// chosen: 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
    }
}
