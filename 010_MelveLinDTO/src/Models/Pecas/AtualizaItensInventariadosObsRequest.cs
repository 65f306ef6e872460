/*
 * Request parameters for updating inventoried items: company, resale, user, department, entry and
 * exit transaction codes, contact classification and four boolean switches for ICMS and invoice
 * generation. Validation rests on data annotations, and Usuario and the flags carry none.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaItensInventariadosObsRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Range is inclusive, so Revenda accepts 0 through 99 and 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public int Usuario { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 dígitos")]
        public int Departamento { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and MaxLength(3) rejects four
        /// characters or more, so each transaction code has one to three characters.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TransaDeEntrada { get; set; }

        [Required]
        [MaxLength(3)]
        public string TransaDeSaida { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 dígitos")]
        public int TipoContato { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Fonte { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 dígitos")]
        public int SubTipoContato { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 dígitos")]
        public int FormaContato { get; set; }

        /// <summary>
        /// Each flag is false unless the caller sets it.
        /// </summary>
        public bool SomaICMSRetCustoMedio { get; set; }
        public bool CalcularICMSRecolher { get; set; }
        public bool SomaICMSRetaRecolCustoMedio { get; set; }
        public bool ContinuaGeracaoNF { get; set; }
    }
}
