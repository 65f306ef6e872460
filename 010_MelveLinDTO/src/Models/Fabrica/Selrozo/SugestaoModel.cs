/*
 * Data shapes for sugestao records and for their screens and reports. ToySugestaoModel holds the
 * header, ToySugestaoDetalhes adds display names, and further subclasses attach item lists or
 * report data. Screen input arrives as ToySugestaoParametrosTela, and ToySugestaoParametros is
 * built from it plus a PeriodoSemanas value. The other classes carry per-item stock and pending
 * figures, supplier choices, and report rows and summary, with validation declared only through
 * DataAnnotations attributes.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Oficina;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Header of one sugestao. The three [Key] properties together identify a record, so the same
    /// sugestao number can repeat under another empresa or revenda.
    /// </summary>
    public class ToySugestaoModel
    {
        [Key]
        public int empresa { get; set; }

        [Key]
        public int revenda { get; set; }

        [Key]
        public int sugestao { get; set; }

        [Required]
        public int fornecedor { get; set; }

        [Required]
        public int usuario { get; set; }

        [Required]
        public DateTime dataSugestao { get; set; }

        /// <summary>
        /// All three attributes must pass. The length rule allows exactly one character and the
        /// regex must match the whole value, so "G" passes, "X" fails the regex and "GI" fails the
        /// length. [Required] rejects null or empty, which the other two accept.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        [RegularExpression("[GIPC]", ErrorMessage = "G -> Gerada  I -> Impressa  P -> Projetada  C -> Cancelada")]
        public string status { get; set; }

        /// <summary>
        /// Optional and at most 7 characters; the empty string is allowed because the minimum is 0.
        /// </summary>
        [StringLength(7, MinimumLength = 0)]
        public string? pedido { get; set; }

        public ToySugestaoModel()
        { }

        /// <summary>
        /// Copies each base field one by one. Passing a derived instance such as
        /// ToySugestaoDetalhes yields a plain header and drops the added names and lists.
        /// </summary>
        public ToySugestaoModel(ToySugestaoModel toySugestao)
        {
            this.empresa = toySugestao.empresa;
            this.revenda = toySugestao.revenda;
            this.sugestao = toySugestao.sugestao;
            this.fornecedor = toySugestao.fornecedor;
            this.usuario = toySugestao.usuario;
            this.dataSugestao = toySugestao.dataSugestao;
            this.status = toySugestao.status;
            this.pedido = toySugestao.pedido;
        }
    }

    public class ToySugestaoDetalhes : ToySugestaoModel
    {
        public string nomeFornecedor { get; set; }

        public string cgcFornecedor { get; set; }

        public string nomeUsuario { get; set; }
    }

    /// <summary>
    /// ToySugestaoItens and ToySugestaoRelatorio differ only in the element type of itensSugestao.
    /// </summary>
    public class ToySugestaoItens : ToySugestaoDetalhes
    {
        public List<ToyItemSugestaoDetalhes> itensSugestao { get; set; }
    }

    public class ToySugestaoRelatorio : ToySugestaoDetalhes
    { 
        public List<ToyItemSugestaoRelatorio> itensSugestao { get; set; }
    }

    /// <summary>
    /// Header paired with its items, where each item is wrapped with a list of OfiPecaPendenteModel
    /// entries.
    /// </summary>
    public class ToySugestao
    {
        public ToySugestaoModel sugestao { get; set; }
        public List<ToyItemSugestaoPecaPendete> itens { get; set; }
    }

    public class ToyItemSugestaoPecaPendete
    {
        public ToyItemSugestaoModel itemSugestao { get; set; }
        /// <summary>
        /// Set separately from the list below; nothing here keeps it equal to
        /// ofiPecaPendente.Count.
        /// </summary>
        public int totalPecPendente { get; set; }
        public List<OfiPecaPendenteModel> ofiPecaPendente { get; set; }

    }

    /// <summary>
    /// Screen input. fornecedoresSelecionados is one string rather than a list and has no
    /// [Required], so it may arrive null or empty.
    /// </summary>
    public class ToySugestaoParametrosTela
    {
        /// <summary>
        /// [Required] on a non-nullable int cannot fail because the property always holds a value;
        /// an omitted field binds as 0 and passes.
        /// </summary>
        [Required]
        public int empresa { get; set; }

        [Required]
        public int revenda { get; set; }

        public string fornecedoresSelecionados { get; set; }

        [Required]
        public int fornecedorSugestao { get; set; }

        [Required]
        public int usuario { get; set; }
    }

    /// <summary>
    /// Example body that Swashbuckle.AspNetCore.Filters shows in the Swagger documentation for
    /// ToySugestaoParametrosTela; its values do not act as request defaults.
    /// </summary>
    public class ToySugestaoParametrosTelaExample : IExamplesProvider<ToySugestaoParametrosTela>
    {
        public ToySugestaoParametrosTela GetExamples()
        {
            return new ToySugestaoParametrosTela
            {
                empresa = 1,
                revenda = 1,
                fornecedoresSelecionados = "",
                fornecedorSugestao = 1,
                usuario = 0,
            };
        }
    }

    public class ToySugestaoParametrosPadrao
    {
        [Required]
        public int empresa { get; set; }

        [Required]
        public int revenda { get; set; }
    }

    /// <summary>
    /// Built from the screen input and a PeriodoSemanas value. empresa and revenda are not copied
    /// because this type has no fields for them.
    /// </summary>
    public class ToySugestaoParametros
    {
        [Required]
        public string fornecedoresSelecionados { get; set; }

        public int fornecedorSugestao { get; set; }

        [Required]
        public int usuario { get; set; }

        [Required]
        public PeriodoSemanas periodoSemanas { get; set; }

        public ToySugestaoParametros(ToySugestaoParametrosTela parametrosTela, PeriodoSemanas periodoSemanas)
        {
            // A null fornecedoresSelecionados is copied as is and would fail this class's
            // [Required] check if the object is validated.
            fornecedoresSelecionados = parametrosTela.fornecedoresSelecionados;
            usuario = parametrosTela.usuario;
            fornecedorSugestao = parametrosTela.fornecedorSugestao;
            this.periodoSemanas = periodoSemanas;
        }
    }

    /// <summary>
    /// Per-item stock figures: packaging, units and conversion factor, purchase lot, available and
    /// pending quantities, replacement price, and pending quantities split into VOR, URG, ESP and
    /// BAL.
    /// </summary>
    public class ToySugestaoProdutos
    {
        public int itemEstoque { get; set; }
        public double embalagem { get; set; }
        public string unidade { get; set; }
        public string unidadeConversao { get; set; }
        public int loteCompra { get; set; }
        public string itemDeFabrica { get; set; }
        public double fatorConversao { get; set; }
        public double disponivel { get; set; }
        public double pendente { get; set; }
        public double precoReposicao { get; set; }
        public double pendenteVOR { get; set; }
        public double pendenteURG { get; set; }
        public double pendenteESP { get; set; }
        public double pendenteBAL { get; set; }
    }
    public class ToySugestaoProdutoRelacoes
    {
        public int itemEstoque { get; set; }
        public double disponivel { get; set; }
        public double pendente { get; set; }
        public double pendenteVOR { get; set; }
        public double pendenteURG { get; set; }
        public double pendenteESP { get; set; }
        public double pendenteBAL { get; set; }
    }
    public class ToyFornecedoresSugestao
    {
        public string fornecedorNome { get; set; }
        public string fornecedorCGC { get; set; }
        public int fornecedorCodigo { get; set; }
        public string selecionado { get; set; }

        public ToyFornecedoresSugestao() { }
        public ToyFornecedoresSugestao(ToyFornecedoresSugestao toyFornecedoresSugestao)
        {
            this.fornecedorNome = toyFornecedoresSugestao.fornecedorNome;
            this.fornecedorCGC = toyFornecedoresSugestao.fornecedorCGC;
            this.fornecedorCodigo = toyFornecedoresSugestao.fornecedorCodigo;
            this.selecionado = toyFornecedoresSugestao.selecionado;
        }
    }


    /// <summary>
    /// Full report payload, made of a header carrying razaoSocial, item rows and a two-part
    /// summary.
    /// </summary>
    public class ToySugestaoRelatoriosModel
    {
        public ToySugestaoRelatorios sugestao { get; set; }
        public List<ToySugestaoRelatoriosItens> itensSugestao { get; set; }
        public ToySugestaoRelatoriosResumo resumo { get; set; }
    }

    public class ToySugestaoRelatorios : ToySugestaoDetalhes
    {
        public string razaoSocial { get; set; }
    }

    public class ToySugestaoRelatoriosItens
    {
        public int itemEstoque { get; set; }
        public string desItemEstoque { get; set; }
        public string grupoDesconto { get; set; }
        public double qtdEmbalagem { get; set; }
        public ToySugestaoRelatoriosDemanda[] demandas { get; set; }
        public double mediaMensal { get; set; }
        public double indice { get; set; }
        public double estoqueIdeal { get; set; }
        public double quantidadePendenteBO { get; set; }
        public ToySugestaoRelatoriosDemanda VendaMes { get; set; }
        /// <summary>
        /// Not nullable, so an item with no entry date holds DateTime.MinValue unless the producer
        /// sets another value.
        /// </summary>
        public DateTime dtaUltEntrada { get; set; }
        public string classeSubClasse { get; set; }
        public string classeEspecial { get; set; }
        public double quantidadeDisponivel { get; set; }
        public double quantidadePendente { get; set; }
        public double quantidadePendenteVOR { get; set; }
        public double quantidadePendenteURG { get; set; }
        public double quantidadePendenteESP { get; set; }
        public double quantidadePendenteBAL { get; set; }
        public double quantidade { get; set; }
        public double precoUnitario { get; set; }
        public double valorTotal { get; set; }
        public int popularidadePerdida { get; set; }
        /// <summary>
        /// Nullable, so a missing grupo, and likewise categoria, stays null rather than becoming 0.
        /// </summary>
        public int? grupo { get; set; }
        public double quantidadeSugerida { get; set; }
        public string itemEstoquePub { get; set; }
        public int loteCompra { get; set; }
        public string codigoInvertido { get; set; }
        public int? categoria { get; set; }
    }

    public class ToySugestaoRelatoriosResumo
    {
        public ToySugestaoRelatoriosResumoColunas pendentes { get; set; }
        public ToySugestaoRelatoriosResumoColunas estoque { get; set; }
    }

}
