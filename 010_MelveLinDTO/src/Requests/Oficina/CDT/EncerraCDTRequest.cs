/*
 * Carries DataFimCDT for the CDT entry keyed by Empresa, Revenda, Mecanico, NroOs and
 * NroLancamento, along with UsuarioLogado and DataProcessamento. Required cannot reject an omitted
 * int or DateTime, which binds as 0 or DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class EncerraCDTRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int UsuarioLogado { get; set; }

        [Required]
        public int Mecanico { get; set; }

        [Required]
        public DateTime DataProcessamento { get; set; }

        [Required]
        public int NroOs { get; set; }

        [Required]
        public int NroLancamento { get; set; }

        [Required]
        public DateTime DataFimCDT { get; set; }
    }
}
