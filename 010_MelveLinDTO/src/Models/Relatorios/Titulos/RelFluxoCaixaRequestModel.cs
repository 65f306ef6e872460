/*
 * Parameters of the cash flow report: the period, RegimeCaixa, company scope, supplier, department
 * and origin filters, and a set of display flags. Empresa and Revenda are single ints beside the
 * EmpresasRevendas string array.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class RelFluxoCaixaRequestModel
    {
        public DataPeriodoInicioFimModel DatasPeriodo { get; set; }
        public bool RegimeCaixa { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool MostrarReceberPorDepto { get; set; }
        /// <summary>
        /// Holds code-and-name pairs rather than bare supplier ids.
        /// </summary>
        public FinFluxoDeCaixaFornecedorModel[] Fornecedores { get; set; }
        public bool MostrarPagarPorDepto { get; set; }
        public string[] Departamento { get; set; }
        public string[] Origem { get; set; }
        public string[] EmpresasRevendas { get; set; }
        public bool ConsiderarPagosPorDataPosterior { get; set; }
        /// <summary>
        /// This is text rather than a number, so readers must parse it.
        /// </summary>
        public string DiasConsiderarDisponivel { get; set; }
        public string TextoLinhaAjuste { get; set; }
        public bool MostrarLinhaAjuste { get; set; }
        /// <summary>
        /// SomaSaldoCaixa and SomaSaldoBanco are independent flags, so either one can be set
        /// without the other.
        /// </summary>
        public bool SomaSaldoCaixa { get; set; }
        public bool SomaSaldoBanco { get; set; }
        public bool Arredondamento { get; set; }
        public bool VisualizatTotalMes { get; set; }
        public bool MostrarMesAtual { get; set; }
        public bool MostrarSaldoInicial { get; set; }
        public bool MostrarPagarOrigensDepto { get; set; }
        public bool MostrarReceberOrigensDepto { get; set; }
    }
}
