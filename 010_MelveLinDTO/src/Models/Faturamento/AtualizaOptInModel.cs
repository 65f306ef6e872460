/*
 * Request body that sets a client's opt-in flag, identified by the client code.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class AtualizaOptInModel
    {
        /// <summary>
        /// Accepts at most eight digits, and zero passes.
        /// </summary>
        [Range(0, 99999999)]
        [Required]
        public int CodigoCliente { get; set; }
        [Required]
        public bool OptIn { get; set; }
    }
}
