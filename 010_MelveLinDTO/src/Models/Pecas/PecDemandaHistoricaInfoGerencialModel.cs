/*
 * Extends the monthly demand-history record with a single DemandaTotal value.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecDemandaHistoricaInfoGerencialModel : PecDemandaHistoricaModel
    {
        public int DemandaTotal { get; set; }
    }
}
