/*
 * Groups ten GestaoIndicadorVendedorVepModel indicators, a daily one and a monthly one for each of
 * sales, contacts, profit, profitability and ticket. Each indicator carries its own goal, realized
 * value and derived percentages, so consumers read them independently.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class GestaoAVistaVendedorVepModel
    {
        public GestaoIndicadorVendedorVepModel VendasDiaria { get; set; }
        public GestaoIndicadorVendedorVepModel VendasMensal { get; set; }
        public GestaoIndicadorVendedorVepModel ContatosDiario { get; set; }
        public GestaoIndicadorVendedorVepModel ContatosMensal { get; set; }
        public GestaoIndicadorVendedorVepModel LucroDiario { get; set; }
        public GestaoIndicadorVendedorVepModel LucroMensal { get; set; }
        public GestaoIndicadorVendedorVepModel RentabilidadeDiaria { get; set; }
        public GestaoIndicadorVendedorVepModel RentabilidadeMensal { get; set; }
        public GestaoIndicadorVendedorVepModel TicketDiario { get; set; }
        public GestaoIndicadorVendedorVepModel TicketMensal { get; set; }
    }
}
