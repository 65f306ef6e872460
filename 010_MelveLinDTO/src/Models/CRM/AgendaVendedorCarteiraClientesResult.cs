/*
 * Holds one seller's row in the portfolio result: company, branch and seller codes, a name, the
 * monthly target, counts for contacts, classified clients and each later stage, and percentage
 * fields.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class AgendaVendedorCarteiraClientesResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Vendedor { get; set; }
        public string Nome { get; set; }
        public long MetaMensal { get; set; }
        public int ContatosRealizados { get; set; }
        public int ClientesClassificados { get; set; }
        public int Gerado { get; set; }
        public int Entrevista { get; set; }
        public int TestDrive { get; set; }
        public int Negociacao { get; set; }
        public int Faturado { get; set; }
        /// <summary>
        /// PerPlanRea is a plain double that reads 0 when unset, while the percentages below are
        /// nullable and may be null.
        /// </summary>
        public double PerPlanRea { get; set; }
        public double? PerClassificado { get; set; }
        public double? PerGerado { get; set; }
        public double? PerEntrevista { get; set; }
        public double? PerTestDrive { get; set; }
        public double? PerFaturado { get; set; }
        public double? PerPerdido { get; set; }
        public double? PerFechamento { get; set; }

    }
}
