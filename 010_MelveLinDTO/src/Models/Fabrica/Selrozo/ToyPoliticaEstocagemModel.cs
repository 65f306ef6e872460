/*
 * Shapes a stocking-policy report. The base class is one report line for a stock item with its
 * class, special classes, balance and note. A derived type with no extra members is what seven
 * lists group by category. Nested types carry the screen parameters, selectable families with a
 * copy constructor, default parameters of empresa and revenda, and narrower item shapes. Those
 * shapes cover individual report sections and the stock available per special class.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyPoliticaEstocagemModel
    {

        public int itemRelatorio { get; set; }

        public int itemEstoque { get; set; }

        public string itemEstoquePub { get; set; }

        public string descProdut { get; set; }

        public string classeSubClasse { get; set; }

        public string classeEspecial { get; set; }

        public string classeEspecialPrioritaria { get; set; }

        public double saldo { get; set; }

        public string obs { get; set; }

        /// <summary>
        /// Adds nothing to the base class; the category lists in ToyPoliticaEstocagemItens use it
        /// as their element type.
        /// </summary>
        public class ToyPoliticaEstocagem : ToyPoliticaEstocagemModel
        {
        }


        /// <summary>
        /// None of the seven lists is initialized, so each stays null until assigned, and a reader
        /// must check before iterating.
        /// </summary>
        public class ToyPoliticaEstocagemItens
        {
            public List<ToyPoliticaEstocagem> pecasGiro { get; set; }

            public List<ToyPoliticaEstocagem> revisao { get; set; }

            public List<ToyPoliticaEstocagem> pecasCampanha { get; set; }

            public List<ToyPoliticaEstocagem> pequenosReparos { get; set; }

            public List<ToyPoliticaEstocagem> sccManual { get; set; }

            public List<ToyPoliticaEstocagem> pecasNovas { get; set; }

            public List<ToyPoliticaEstocagem> descontinuados { get; set; }
        }

        public class ToyPolEstParTela
        {

            [Required]
            public int empresa { get; set; }

            [Required]
            public int revenda { get; set; }

            /// <summary>
            /// Not marked [Required], unlike most fields here, so unset it is 0. familias, also
            /// unmarked, is null when unset.
            /// </summary>
            public int ano { get; set; }

            [Required]
            public string opcao { get; set; }

            /// <summary>
            /// [Required] on the int fields can't fail, since an int always has a value. The string
            /// fields are the ones it can reject when null or empty.
            /// </summary>
            [Required]
            public int revisao { get; set; }

            public string familias { get; set; }

            [Required]
            public string tipoRelatorio { get; set; }

            [Required]
            public string geraItemRelatorio6 { get; set; }
        }

        public class ToyPolEstParTelaFamilia
        {

            public int familia { get; set; }

            public string descFamilia { get; set; }

            public string selecionada { get; set; }

            public ToyPolEstParTelaFamilia()
            {
            }

            /// <summary>
            /// Copies the three properties, which are an int and strings only, so the copy is
            /// independent. A null argument throws NullReferenceException.
            /// </summary>
            public ToyPolEstParTelaFamilia(ToyPolEstParTelaFamilia toyPolEstParTelaFamilia)
            {

                this.familia = toyPolEstParTelaFamilia.familia;
                this.descFamilia = toyPolEstParTelaFamilia.descFamilia;
                this.selecionada = toyPolEstParTelaFamilia.selecionada;
            }
        }

        public class ToyPolEstParametrosPadrao
        {
            [Required]
            public int empresa { get; set; }

            [Required]
            public int revenda { get; set; }
        }

        /// <summary>
        /// This report item shape carries frequency, lost frequency, special classes and
        /// availability. The types numbered 2 and 4 keep fewer of these columns.
        /// </summary>
        public class ToyPolEstItemRelatorio1
        {
            public int itemEstoque { get; set; }

            public string itemEstoquePub { get; set; }

            public string descProdut { get; set; }

            public int frequencia { get; set; }

            public int frequenciaPerdida { get; set; }

            public string classeEspecial { get; set; }

            public string classeEspecialPrioritaria { get; set; }

            public double disponivel { get; set; }
        }

        public class ToyPolEstItemRelatorio2
        {
            public int itemEstoque { get; set; }

            public string itemEstoquePub { get; set; }

            public string descProdut { get; set; }
        }

        public class ToyPolEstItemRelatorio4
        {
            public int itemEstoque { get; set; }

            public string itemEstoquePub { get; set; }

            public string descProdut { get; set; }

            public string classeEspecial { get; set; }

            public string classeEspecialPrioritaria { get; set; }

            public double disponivel { get; set; }
        }

        /// <summary>
        /// Gives availability per special-class pair, without item identifiers.
        /// </summary>
        public class ToyPolEstItemRelatorioEstoque
        {
            public string classeEspecial { get; set; }

            public string classeEspecialPrioritaria { get; set; }

            public double disponivel { get; set; }
        }
    }    
}
