/*
 * Overview row for one seller. It compares goal, realized and projection for sales and
 * profitability, and goal and realized for ticket and contacts. The goals are nullable and start
 * as null, while the realized values are non-null decimals.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class VisaoGeralModel
    {
        public int Vendedor { get; set; }
        public string Nome { get; set; }

        /// <summary>
        /// VendaObjetivo is a double? while VendaRealizado is a decimal, so comparing the two needs
        /// a conversion.
        /// </summary>
        public double? VendaObjetivo { get; set; } = default;

        public decimal VendaRealizado { get; set; }

        public decimal VendaProjecao { get; set; }

        public decimal? RentabilidadeObjetivo { get; set; } = default;

        public decimal RentabilidadeRealizado { get; set; }

        public decimal RentabilidadeProjecao { get; set; }

        public double? TicketMedioObjetivo { get; set; } = default;

        public decimal TicketMedioRealizado { get; set; }

        public int? ContatosObjetivo { get; set; } = default;

        public decimal ContatosRealizados { get; set; }
    }
}
