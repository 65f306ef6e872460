/*
 * Describes one formula line, keyed by Empresa, Formula and LinhaFormula, with single-char flags
 * named after totals such as CustoTotal, LucroBruto and MargemContribuicao, and nullable settings
 * for percentage, fixed value, index and days.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FormulaLinhaCompartilhado
    {
        public  int Empresa { get; set; }
        public  string Formula { get; set; }
        public  char Status { get; set; }
        public  int LinhaFormula { get; set; }
        /// <summary>
        /// Percentual and ValorFixo are both nullable, so a line can carry either, both or neither.
        /// </summary>
        public  decimal? Percentual { get; set; }
        public  char Comissao { get; set; }
        public  char PrecoVista { get; set; }
        public  char CustoContabil { get; set; }
        public  char Tipo { get; set; }
        public  string Incidencia { get; set; }
        public  char? ConsiderarDeflacao { get; set; }
        public  char Referencia { get; set; }
        public  int? Indice { get; set; }
        public  int? DiasAdicionaisVenda { get; set; }
        public  char CustoTotal { get; set; }
        public  char LucroBruto { get; set; }
        public  char MargemContribuicao { get; set; }
        public  char? GerarTituloParaFi { get; set; }
        public  char BaseFinanceiro { get; set; }
        public  string GrupoBonus { get; set; }
        /// <summary>
        /// TipoRetorno is a nullable char here but a string in BaseCalculoRentabilidade.
        /// </summary>
        public  char? TipoRetorno { get; set; }
        public  string TransVendaInterna { get; set; }
        public  char? SomaIcmsPartilha { get; set; }
        public  int? Dia { get; set; }
        public  decimal? ValorFixo { get; set; }
        public  char? CalculaIssqn { get; set; }
        public  char? SomaServicosVendaInterna { get; set; }
        public  string CodBonus { get; set; }
    }
}
