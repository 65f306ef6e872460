/*
 * Typed configuration of a scheduled lifecycle job, read by AgendamentoOfiCicloVidaModel: required
 * Empresa, Revenda and Usuario, plus optional Filtros, which may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloVidaFiltroAgendamentoModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }

        public ProcessamentoCicloVidaModel Filtros { get; set; }
    }
}
