/*
 * Extends DefinicaoDeMetasBaseModel with a required seller, processing date and user.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class RequestGestaoAVistaVendedores : DefinicaoDeMetasBaseModel
    {
        [Required]
        public int Vendedor { get; set; }

        [Required]
        public DateTime DataProcessamento { get; set; }

        [Required]
        public int Usuario { get; set; }
    }
}
