/*
 * One detail row held in ConsultaOSParadasModel.Detalhes; only NomeMecanico is Required, so null
 * or blank fails, and it holds at most 40 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaOSParadasDetalhadaModel
    {
        public int? NroOs { get; set; }

        [MaxLength(180)]
        public string DesMaodeobra { get; set; }
        public DateTime? DtaEncerramento { get; set; }

        [MaxLength(30)]
        public string DesMotivo { get; set; }

        [Required]
        [MaxLength(40)]
        public string NomeMecanico { get; set; }
    }
}
