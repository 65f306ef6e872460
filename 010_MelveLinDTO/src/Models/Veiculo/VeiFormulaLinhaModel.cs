/*
 * Describes one line of a formula, keyed by Empresa, Formula and LinhaFormula, with no validation
 * attributes. Most flags are non-nullable chars, so an unset flag holds '\0'. Only
 * ConsiderarDeflacao, ValorFixo and Percentual are nullable and can be left null.
 */
using System.Data.SqlTypes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFormulaLinhaModel
    {
        public int Empresa { get; set; }
        public string Formula { get; set; }
        public int LinhaFormula { get; set; }
        public string Descricao { get; set; }
        public char CustoTotal { get; set; }
        public char LucroBruto { get; set; }
        public char MargemContribuicao { get; set; }
        public char PrecoVista { get; set; }
        public decimal? ValorFixo { get; set; }
        public char Referencia { get; set; }
        public char? ConsiderarDeflacao { get; set; }
        public string Incidencia { get; set; }
        public char CustoContabil { get; set; }
        public char BaseFinanceira { get; set; }
        public char Comissao { get; set; }
        public int Indice { get; set; }
        public char Status { get; set; }
        public char Tipo { get; set; }
        public int DiasAdicionaisVenda { get; set; }
        public decimal? Percentual { get; set; }
    }
}
