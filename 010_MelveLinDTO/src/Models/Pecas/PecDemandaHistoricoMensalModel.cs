/*
 * Holds one month's total demand for a Revenda, with the month given both as MesAno and as
 * separate Ano and Mes.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecDemandaHistoricoMensalModel
    {
        public int Revenda { get; set; }
        public string MesAno { get; set; }
        public int DemandaTotal { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
    }
}
