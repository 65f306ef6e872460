/*
 * Validated input for starting a service entry on a work order. It carries an optional scheduling
 * date, the required entry number and quantity, and the service's type, model, labour, engineering
 * and addition codes with a short description.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoOsIniciaCdt
    {
        public DateTime? DtaAgendamento { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        [MaxLength(6)]
        public string TipoServico { get; set; }

        [Required]
        public double Quantidade { get; set; }

        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [MaxLength(15)]
        public string MaodeObra { get; set; }

        [MaxLength(3)]
        public string DetalhamentoEngenharia { get; set; }

        [MaxLength(8)]
        public string AdicionalServico { get; set; }

        [MaxLength(35)]
        public string DesResumida { get; set; }

    }
}
