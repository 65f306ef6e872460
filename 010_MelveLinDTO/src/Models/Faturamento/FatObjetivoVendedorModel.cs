/*
 * Carries one salesperson's targets for a period, keyed by Empresa, Revenda, Vendedor and AnoMes.
 * ValObjetivo is the only required amount. Every other target is nullable, and null means not
 * given.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatObjetivoVendedorModel
    {
        /// <summary>
        /// The four keys are non-nullable Int32. A value left out therefore binds as 0, and
        /// [Required] accepts it, so a missing key shows up as 0.
        /// </summary>
        [Required(ErrorMessage = "Favor informar a Empresa.")]
        public Int32 Empresa { get; set; }

        [Required(ErrorMessage = "Favor informar a Revenda.")]
        public Int32 Revenda { get; set; }

        [Required(ErrorMessage = "Favor informar o Vendedor.")]
        public Int32 Vendedor { get; set; }

        [Required(ErrorMessage = "Favor informar a Ano/Mês.")]
        public Int32 AnoMes { get; set; }

        [Required(ErrorMessage = "Favor informar o Valor da Venda.")]
        public Decimal ValObjetivo { get; set; }

        public Decimal? QtdObjetivo { get; set; }

        public Decimal? LucObjetivo { get; set; }

        public Decimal? ValObjetivoMo { get; set; }

        public Decimal? LucObjetivoValor { get; set; }

        public Decimal? NotaDesempenho { get; set; }

        public Int32? MetaMensalContatos { get; set; }

        public Int32? MetaVisitas { get; set; }

        public Decimal? ValTicketMedio { get; set; }
    }
}
