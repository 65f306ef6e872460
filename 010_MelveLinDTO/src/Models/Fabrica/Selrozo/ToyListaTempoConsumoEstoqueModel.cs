/*
 * Groups three shapes for a stock consumption-time report under one outer class. The first is
 * per-item stock input: projected stock, first entry date, replacement price and ABC and XYZ
 * classes. The second is report rows with item counts and values per class, and the third is the
 * report result with its period, totals, total stock days and file.
 */
using System;

#region ToyListaTempoConsumoEstoqueModel
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyListaTempoConsumoEstoqueModel
    {
        public class ToyLisTemConEstoque
        {
            public int itemEstoque { get; set; }
            public double estProjetado { get; set; }
            public DateTime dtaPrimEntrada { get; set; }
            public double precoReposicao { get; set; }
            public String classAbc { get; set; }
            public String classXyz { get; set; }
        }

        public class ToyLisTemConEstRel
        {
            public String classeEspecial { get; set; }//CLASSE ESPECIAL
            public String classeSubClasse { get; set; }//CLASSIFICAÇÃO ABC E XYZ
            public int qtdItensEstoque { get; set; }//QTD. DE ITENS EM ESTOQUE
            public int qtdItensVendidos { get; set; }//QTD. DE ITENS VENDIDOS
            public double valorItensEstoque { get; set; }//VALOR TOTAL DOS ITENS EM ESTOQUE
            public double valorItensVendidos { get; set; }//VALOR TOTAL DOS ITENS VENDIDOS

            /// <summary>
            /// Positional constructor whose arguments map in order to classeEspecial,
            /// classeSubClasse, qtdItensEstoque, qtdItensVendidos, valorItensEstoque and
            /// valorItensVendidos. Swapping the two ints or the two doubles still compiles.
            /// </summary>
            public ToyLisTemConEstRel(String ce, String cep, int qie, int qiv, double vie, double viv)
            {
                this.classeEspecial = ce;
                this.classeSubClasse = cep;
                this.qtdItensEstoque = qie;
                this.qtdItensVendidos = qiv;
                this.valorItensEstoque = vie;
                this.valorItensVendidos = viv;
            }

            /// <summary>
            /// Without this constructor the class would have only the six-argument one, so new
            /// ToyLisTemConEstRel() and any code that needs a parameterless constructor would fail.
            /// </summary>
            public ToyLisTemConEstRel()
            { }
        }

        public class ToyRelatorioTempoConsumoEstoqueResult 
        {
            public DateTime DataInicio { get; set; }
            public DateTime DataFim { get; set; }
            public int QtdeItemsEstPedPendentes { get; set; }
            public int QtdeItemsVendidoDisp { get; set; }
            public double VlrTotItemsEstPedPendentes { get; set; }
            public double VlrTotItemsVendidoDisp { get; set; }
            public double TotalDiasEstoquePecas { get; set; }
            public string NomeArquivo { get; set; }
            public object? Arquivo { get; set; }
        }
    }
}
#endregion
