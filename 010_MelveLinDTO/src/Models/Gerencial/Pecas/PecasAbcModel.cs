/*
 * Defines the ABC parts query, made up of a filter of flags and choices, a wrapper that attaches
 * that filter to the shared saved-filter base, and two row shapes, one for the current period and
 * one for the month before. Both row shapes carry itemEstoquePub, ordemLinha and class_abc, so a
 * caller can use these fields to pair a current row with its earlier counterpart. None of the
 * types holds logic; they only store values and read them back.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    #region CONSULTA
    /// <summary>
    /// No constructor sets defaults here, so classificacao starts as null and ValorizadoPor as 0.
    /// The other filter classes set their strings to empty instead.
    /// </summary>
    public class FiltroPecasAbc
    {
        public bool ignorarItensComVendaContabilIgualAZero { get; set; }

        public bool utilizarMesmosItensNaCompararacaoMesAnterior { get; set; }

        public bool consultaAnalitica { get; set; }

        public bool IgnorarVendasInternas { get; set; }

        public int ValorizadoPor { get; set; }

        public string classificacao { get; set; }
    }

    #endregion

    /// <summary>
    /// The fields ending in MA or Ma sit beside their current-period counterparts, so one row can
    /// carry figures for both periods at once.
    /// </summary>
    public class PecasAbcAtualModel
    {
        public string ordemLinha {  get; set; }
        public string class_abc {  get; set; }
        public double totalEstoque { get; set; }
        public double totalContabil { get; set; }
        public double estoque { get; set; }
        public double quantidade { get; set; }
        public double giroEstoque { get; set; }
        public string itemEstoquePub { get; set; }
        public double quantidadeEntrada { get; set; }
        public double compras { get; set; }
        public double saidasTransf { get; set; }
        public double comprasTranf { get; set; }
        public double vendasMA { get; set; }
        public double saidasTransfMa { get; set; }
        public double comprasMa { get; set; }
        public double comprasTranfMa { get; set; }
        public double estoquePer { get; set; }
        public double vendasPer { get; set; }
        public double quantidadeSaida { get; set; }
        public double vendas { get; set; }
        public double comprasPer { get; set; }
        public double quantidadePer { get; set; }
        public double suprimento { get; set; }
    }

    public class PecasAbcAnteriorModel
    {
        public string itemEstoquePub { get; set; }
        public double quantidadePerMa { get; set; }
        public double estoquePerMa { get; set; }
        public double comprasMa { get; set; }
        public double comprasPerMa { get; set; }
        public double vendasMa { get; set; }
        public double vendasPerMa { get; set; }
        public double comprasTransfMa { get; set; }
        public double saidasTransfMa { get; set; }
        public string ordemLinha { get; set; }
        public string class_abc { get; set; }
        public double estoqueMA { get; set; }
        public double quantidadeMA { get; set; }
        public double giroEstoque { get; set; }
        public double totalGiro { get; set; }
        public double totalEstoque { get; set; }
        public double totalContabil { get; set; }
    }
    #region CONSULTA
    public class GravaFiltrosAbc : GerencialFiltroPadraoModel
    {
        /// <summary>
        /// Stays null until a caller assigns it, and it sits on top of whatever the base filter
        /// model already holds.
        /// </summary>
        public FiltroPecasAbc pecasAbc { get; set; }
    }

    #endregion   
}
