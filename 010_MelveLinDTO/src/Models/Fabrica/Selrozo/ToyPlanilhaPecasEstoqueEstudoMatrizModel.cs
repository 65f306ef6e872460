/*
 * Holds one row of a stock study matrix for a single stock item. A row carries the item's
 * identifiers and description, location, demand quantity, frequency and days without sale. It also
 * holds class and subclass with their combined text, the accumulated percentage and the special
 * class. The copy constructor clones a row property by property.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyPlanilhaPecasEstoqueEstudoMatrizModel
    {
        public int sequencia { get; set; }
        public double percentAE { get; set; }
        public int itemEstoque { get; set; }
        public string itemEstoquePub { get; set; }
        public string desItemEstoque { get; set; }
        public string locacao { get; set; }
        public double qtdeDemanda { get; set; }
        public double frequencia { get; set; }
        public int diasSemVenda { get; set; }
        public string classe { get; set; }
        public int subClasse { get; set; }
        public string classeSubClasse { get; set; }
        public double percentAcumulado { get; set; }
        public string classeEspecial { get; set; }

        public ToyPlanilhaPecasEstoqueEstudoMatrizModel()
        {
        }

        /// <summary>
        /// Copies all 14 properties, each a number or a string, so the new row shares no mutable
        /// state with the source. A property added to the class needs a line here, or copies will
        /// hold its default. A null argument throws NullReferenceException.
        /// </summary>
        public ToyPlanilhaPecasEstoqueEstudoMatrizModel(ToyPlanilhaPecasEstoqueEstudoMatrizModel toyPlanilhaPecasEstoqueEstudoMatriz)
        {
            this.sequencia = toyPlanilhaPecasEstoqueEstudoMatriz.sequencia;
            this.percentAE = toyPlanilhaPecasEstoqueEstudoMatriz.percentAE;
            this.itemEstoque = toyPlanilhaPecasEstoqueEstudoMatriz.itemEstoque;
            this.itemEstoquePub = toyPlanilhaPecasEstoqueEstudoMatriz.itemEstoquePub;
            this.desItemEstoque = toyPlanilhaPecasEstoqueEstudoMatriz.desItemEstoque;
            this.locacao = toyPlanilhaPecasEstoqueEstudoMatriz.locacao;
            this.qtdeDemanda = toyPlanilhaPecasEstoqueEstudoMatriz.qtdeDemanda;
            this.frequencia = toyPlanilhaPecasEstoqueEstudoMatriz.frequencia;
            this.diasSemVenda = toyPlanilhaPecasEstoqueEstudoMatriz.diasSemVenda;
            this.classe = toyPlanilhaPecasEstoqueEstudoMatriz.classe;
            this.subClasse = toyPlanilhaPecasEstoqueEstudoMatriz.subClasse;
            this.classeSubClasse = toyPlanilhaPecasEstoqueEstudoMatriz.classeSubClasse;
            this.percentAcumulado = toyPlanilhaPecasEstoqueEstudoMatriz.percentAcumulado;
            this.classeEspecial = toyPlanilhaPecasEstoqueEstudoMatriz.classeEspecial;
        }

    }
}
