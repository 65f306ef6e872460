/*
 * Carries a required date and one boolean flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class GerLimpezaRegistrosModels
    {
        /// <summary>
        /// Required never fails on a non-nullable DateTime, because an unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        [Required]
        public DateTime data { get; set; }

        public bool limiteCredito { get; set; }
    }
}
