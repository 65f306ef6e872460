/*
 * Holds the Empresa and PastaSelecao values, an optional PastaSelecaoPai, and a required DesPasta
 * of up to 30 characters.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    public class CacPastaSelecaoModel
    {
        /// <summary>
        /// Required never fails on a non-nullable int, so only Range constrains this value.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// With an int 0 and a long 9999999999, the Range(double, double) overload is chosen. The
        /// value 10000000000 fails, and so does any negative value.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long PastaSelecao { get; set; }

        public Int64? PastaSelecaoPai { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.MaxLength(30)]
        public string DesPasta { get; set; }
    }
}
