/*
 * Holds per-service rows of a work order. The base class keys a row by company, branch, order
 * number, mechanic, service and entry number. The derived model adds a date plus double-valued
 * Tpr, apportionment percentage and apportioned time.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
    public class RennotiaMultiplosServicosBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Mecanico { get; set; }
        public int Servico { get; set; }
        public int NroLancamento { get; set; }
    }

    public class RennotiaMultiplosServicosModel : RennotiaMultiplosServicosBaseModel
    {
        public double Tpr { get; set; }
        public double PercentualRateio { get; set; }
        public double TempoRateio { get; set; }
        public DateTime Data { get; set; }
    }
}
