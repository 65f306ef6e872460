/*
 * Carries the header data for one management-sheet report: the workshop, the service-type markers,
 * the order number, the entry and exit dates, the vehicle, the mechanic, and the cause with its
 * corrective action.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class DadosFichaGerenciamentoRelatorioFichaGerenciamentoRENNOTIAModel
    {
        public string NomeFantasia { get; set; }
        public string TipoAtendimentoVeiculo { get; set; }
        public string TipoAtendimentoAgregado { get; set; }
        public string TipoAtendimentoPeca { get; set; }
        public string TipoAtendimentoFrotista { get; set; }
        public string TipoAtendimentoFornecedor { get; set; }
        /// <summary>
        /// NroOs and Km are ints, so an unset value shows as 0 rather than blank. The dates are
        /// strings and must be formatted before they are assigned.
        /// </summary>
        public int NroOs { get; set; }
        public string DataEntrada { get; set; }
        public string DataSaida { get; set; }
        public string Modelo { get; set; }
        public string Chassi { get; set; }
        public int Km { get; set; }
        public string NomeMecanico { get; set; }
        public string AssinaturaMecanico { get; set; }

        public string AmpliacaoServicoSim { get; set; }
        public string AmpliacaoServicoNao { get; set; }

        public string Causa { get; set; }
        public string MedidaCorretiva { get; set; }

    }
}
