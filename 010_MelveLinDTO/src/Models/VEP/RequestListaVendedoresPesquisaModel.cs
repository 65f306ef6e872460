/*
 * Mirrors RequestGestaoAVistaVendedores except that Vendedor is nullable, so a request need not
 * name a single seller. It also adds the MostrarSomenteAtivos flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class RequestListaVendedoresPesquisaModel : DefinicaoDeMetasBaseModel
    {
        public int? Vendedor { get; set; }

        [Required]
        public DateTime DataProcessamento { get; set; }

        [Required]
        public int Usuario { get; set; }

        [Required]
        public bool MostrarSomenteAtivos { get; set; }
    }
}
