/*
 * Query filter with a required Cnpj and a DtaIni–DtaFim range; nullable dates let [Required]
 * reject an omitted date, while Itens stays optional.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Parcerias
{
    public class ParametrosAtriaModel
    {
        [Required]
        public string Cnpj { get; set; }
        [Required]
        public DateTime? DtaIni { get; set; }
        [Required]
        public DateTime? DtaFim { get; set; }
        public List<string> Itens { get; set; }
    }
}
