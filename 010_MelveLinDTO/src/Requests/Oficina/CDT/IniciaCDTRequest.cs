/*
 * Same identifying fields as EncerraCDTRequest, but with DataInicioCDT in place of DataFimCDT and
 * an optional character flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class IniciaCDTRequest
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
        public DateTime DataInicioCDT { get; set; }

        /// <summary>
        /// A nullable char and the only optional field here; null means the caller sent no value.
        /// </summary>
        public char? ExibeServicosSemAgendamento { get; set; }
    }
}
