/*
 * Identifies the company and dealer whose defective parts are to be listed, with the number of
 * digits limited by Range.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;

namespace MelveLin.DTO.Models.Oficina
    {
    public class ObterListaOfiPecaDefeituosaRequestModel
        {
        /// <summary>
        /// Required cannot fail on a non-nullable int. Range carries the real check: 999999 passes
        /// and 1000000 fails with the six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        }
    }
