/*
 * Header row of an order with its detail rows in Detalhes; Required cannot fail on the value types
 * NroOs and DtaEmissao, so Range is the only real check on NroOs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaOSParadasModel
    {
        [MaxLength(7)]
        public string Placa { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [Required]
        [MaxLength(70)]
        public string Cliente { get; set; }

        [Required]
        public DateTime DtaEmissao { get; set; }
        public List<ConsultaOSParadasDetalhadaModel> Detalhes { get; set; }
    }
}
