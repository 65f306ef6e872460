/*
 * Filter for a call-log query: required Empresa, Revenda and Usuario codes, an optional Ramais
 * string, name and phone text, a date range, and Entrada and Saida flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorLigacoesDigitroModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        public string Ramais { get; set; }

        /// <summary>
        /// DataInicial and DataFinal are non-nullable and not Required, so an unset value arrives
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public string Nome { get; set; }

        public string Telefone { get; set; }

        public bool Entrada { get; set; }

        public bool Saida { get; set; }
    }
}
