/*
 * Base record for a vehicle proposal whose payment is still pending. It holds the identifying
 * keys, the vehicle, client and department, the dates, and the amounts to pay, paid and their
 * difference. Range and length attributes bound each field for validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class VeiPropostaPagPendenteModel
    {
        /// <summary>
        /// Ranges are inclusive and start at 0, so negatives fail; Empresa 999999 passes and
        /// 1000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }

        [MaxLength(20)]
        public string Veiculo { get; set; }

        /// <summary>
        /// Nullable, so a proposal without a final negotiation leaves it null.
        /// </summary>
        public int? NegociacaoFinal { get; set; }

        [Required]
        public char Situacao { get; set; }

        [Required]
        public DateTime DtaEmissao { get; set; }

        public DateTime? DtaVencimento { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Departamento { get; set; }
        
        [Required]
        [MaxLength(70)]
        public string NomeCliente { get; set; }

        [MaxLength(100)]
        public string DesModelo { get; set; }

        [Required]
        public decimal ValPagar { get; set; }

        public decimal ValPago { get; set; }

        public decimal ValDif { get; set; }
    }
}
