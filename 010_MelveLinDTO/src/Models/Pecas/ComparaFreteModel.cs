/*
 * One per-day row of freight, freight ICMS, inventory cost, freight expense and accounting cost.
 * DiferencaCusto is a stored amount that nothing here derives from the others.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class ComparaFreteModel
    {
        public Int32 Dia { get; set; }

        public Decimal FreteEnt { get; set; }

        public Decimal IcmsFrete { get; set; }

        public Decimal CustoInventario { get; set; }

        public Decimal FreteDespesa { get; set; }

        public Decimal CustoContabil { get; set; }

        public Decimal DiferencaCusto { get; set; }

    }
}
