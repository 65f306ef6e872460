/*
 * Incoming inventory-report request: it extends RelatorioBeltaroAutoIntegradorRequestModel with a
 * user, a required DateTime processing date, and item and vehicle parameter objects.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.BeltaroAutoIntegrador
{
    public class RelInventarioItensModel : RelatorioBeltaroAutoIntegradorRequestModel
    {
        public int Usuario { get; set; }
        [Required]
        public DateTime DataProcessamento { get; set; }

        public ParametroRelatorioItens ParametroRelatorioItens { get; set; }
        public ParametroRelatorioVeiculo ParametroRelatorioVeiculo { get; set; }
    }
}
