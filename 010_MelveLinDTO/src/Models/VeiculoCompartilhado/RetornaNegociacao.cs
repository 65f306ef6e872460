/*
 * Negotiation figures: date, instalment factor, financed amount, instalment count and value. Every
 * member is nullable and Required, so null fails validation while 0 passes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaNegociacao
    {
        [Required]
        public DateTime? DtaNegociacao { get; set; }
        [Required]
        public double? FatorParcela { get; set; }
        [Required]
        public decimal? ValorFinanciado { get; set; }
        [Required]
        public int? QtdParcelas { get; set; }
        /// <summary>
        /// ValorParcelas is a double while ValorFinanciado is a decimal, so combining them needs a
        /// cast.
        /// </summary>
        [Required]
        public double? ValorParcelas { get; set; }
    }
}
