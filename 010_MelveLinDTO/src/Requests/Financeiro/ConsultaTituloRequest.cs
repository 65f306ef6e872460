/*
 * Defines the filter for a title query. Only Empresa and Revenda must be positive; every other
 * field is an optional filter. Nullable members stay null when absent, and the Range and MaxLength
 * checks skip null values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class ConsultaTituloRequest
    {
        /// <summary>
        /// Required never fails on an int. The lower bound of 1 in Range is what rejects the
        /// default 0.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        public int Revenda { get; set; }

        public int? Banco { get; set; }
        
        public DateTime? DataInicioEmissao { get; set; }

        public DateTime? DataFimEmissao { get; set; }

        [Range(0, 99999999, ErrorMessage = "Identificador de cliente pode ter um máximo de 8 digitos")]
        public int? Cliente { get; set; }         

        /// <summary>
        /// The long literal selects the double overload of Range, so bounds are compared as
        /// doubles. For example, 1000000000000 fails.
        /// </summary>
        [Range(0, 999999999999, ErrorMessage = "Identificador de título pode ter um máximo de 12 digitos")]
        public long? Titulo { get; set; }       

        [MaxLength(2)]
        public string Duplicata { get; set; }        

        [MaxLength(2)]
        public string Status { get; set; }

        /// <summary>
        /// RegularExpression must match the whole string, so only "R" or "P" passes. "RP" fails,
        /// and null or empty skips the check.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression(@"[RP]", ErrorMessage = "Apenas os caracteres R, P são permitidos.")]
        public string PagarReceber { get; set; }
        
        public DateTime? DataInicioVencimento { get; set; }

        public DateTime? DataFimVencimento { get; set; }

        /// <summary>
        /// Takes the value "CR" when the caller omits Tipo.
        /// </summary>
        [MaxLength(2)]
        public string Tipo { get; set; } = "CR";
        
        public decimal? Valor { get; set; }
        
        public int? Operacao { get; set; }
        
        public string TipoRetorno { get; set; }
        
        public int? PropostaAd { get; set; }
    }
}
