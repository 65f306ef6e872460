/*
 * Carries monthly objective figures for one department, keyed by Empresa, Revenda, Departamento
 * and AnoMes, with Column attributes naming the table column each property maps to. Three derived
 * types add request data: a result month, an optional block describing where to copy the
 * objectives, and nothing else in common. Separate search and result shapes carry the same key,
 * but as strings and a nullable date instead of integers. Apart from the four key properties,
 * every figure is nullable, so an unset value stays null rather than becoming zero.
 */
namespace MelveLin.DTO.Models.Geral
{
    using MelveLin.Utils.CNPComponentes;

    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Every key property is a non-nullable int, and Required only rejects null, so Required cannot
    /// reject a missing key here; an omitted value arrives as 0.
    /// </summary>
    public class GerObjetivoDepartamentoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }

        /// <summary>
        /// Stored as one int in ANO_MES, unlike the DateTime and string month fields of the request
        /// and result types below.
        /// </summary>
        [Required]
        [Column("ANO_MES")]
        public int AnoMes { get; set; }

        /// <summary>
        /// Money and percentage figures use decimal, and counts use nullable int; none of them has
        /// a Range limit.
        /// </summary>
        [Column("VAL_OBJETIVO_PECAS")]
        public decimal? ValObjetivoPecas { get; set; }

        [Column("VAL_DESPESA_PECAS")]
        public decimal? ValDespesaPecas { get; set; }

        [Column("VAL_OBJETIVO_SERVICOS")]
        public decimal? ValObjetivoServicos { get; set; }

        [Column("VAL_DESPESA_SERVICOS")]
        public decimal? ValDespesaServicos { get; set; }

        [Column("VAL_MARGEM_PECAS")]
        public decimal? ValMargemPecas { get; set; }

        [Column("VAL_OBJETIVO_ESTOQUE")]
        public decimal? ValObjetivoEstoque { get; set; }

        [Column("VAL_OBJETIVO_COMPRA")]
        public decimal? ValObjetivoCompra { get; set; }

        [Column("QTD_VENDEDORES")]
        public int? QtdVendedores { get; set; }

        [Column("QTD_PRODUTIVOS")]
        public int? QtdProdutivos { get; set; }

        [Column("VAL_FOLHA_PAGAMENTO")]
        public decimal? ValFolhaPagamento { get; set; }

        [Column("VAL_BONUS_PECAS")]
        public decimal? ValBonusPecas { get; set; }

        [Column("VAL_OUTRAS_DESPESAS")]
        public decimal? ValOutrasDespesas { get; set; }

        [Column("VAL_OUTRAS_RECEITAS")]
        public decimal? ValOutrasReceitas { get; set; }

        [Column("VAL_DESPESAS_SEMI_FIXAS")]
        public decimal? ValDespesasSemiFixas { get; set; }

        [Column("VAL_RATEIO_ADMINISTRATIVO")]
        public decimal? ValRateioAdministrativo { get; set; }

        [Column("PRAZO_MEDIO_PAGAMENTO")]
        public int? PrazoMedioPagamento { get; set; }

        [Column("PRAZO_MEDIO_RECEBIMENTO")]
        public int? PrazoMedioRecebimento { get; set; }

        [Column("VAL_DESPESAS_ADM_CONCESSAO")]
        public decimal? ValDespesasAdmConcessao { get; set; }

        [Column("VAL_COBERTURA_FIXA")]
        public decimal? ValCoberturaFixa { get; set; }

        [Column("VAL_DWP")]
        public decimal? ValDwp { get; set; }

        [Column("VAL_ISC")]
        public decimal? ValIsc { get; set; }

        [Column("QTD_FUNCIONARIOS_ADM")]
        public int? QtdFuncionariosAdm { get; set; }

        [Column("VAL_DESPESAS_FIXAS")]
        public decimal? ValDespesasFixas { get; set; }

        [Column("VAL_DESPESA_VEICULOS")]
        public decimal? ValDespesaVeiculos { get; set; }

        [Column("QTD_VEICULOS_OBJETIVO")]
        public int? QtdVeiculosObjetivo { get; set; }

        [Column("QTD_VEICULOS_VENDIDOS")]
        public int? QtdVeiculosVendidos { get; set; }

        [Column("QTD_ESTIMATIVA_PASSAGENS")]
        public int? QtdEstimativaPassagens { get; set; }

        [Column("PERC_PRODUTIVIDADE")]
        public decimal? PercProdutividade { get; set; }

        [Column("PERC_EFICIENCIA")]
        public decimal? PercEficiencia { get; set; }

        [Column("PERC_RETORNO_SERVICO")]
        public decimal? PercRetornoServico { get; set; }

        [Column("QTD_VEI_ATEND")]
        public int? QtdVeiAtend { get; set; }

        [Column("TEMPO_MEDIO_ATEND")]
        public int? TempoMedioAtend { get; set; }

        [Column("VAL_VENDA_VEICULOS")]
        public decimal? ValVendaVeiculos { get; set; }

        [Column("VAL_VENDA_DIRETA")]
        public decimal? ValVendaDireta { get; set; }

        [Column("QTD_DIAS")]
        public int? QtdDias { get; set; }
    }

    /// <summary>
    /// Adds ResultadoMes as a non-nullable DateTime beside the inherited int AnoMes, so an omitted
    /// value becomes DateTime.MinValue.
    /// </summary>
    public class GerObjetivoDepartamentoModelRequest : GerObjetivoDepartamentoModel
    {
        public DateTime ResultadoMes { get; set; }
    }

    public class DuplicacaoObjetivoDepartamentoModel : GerObjetivoDepartamentoModel
    {
        /// <summary>
        /// A public nullable field rather than a property; it holds the copy target while the
        /// inherited properties hold the source figures.
        /// </summary>
        public DuplicarObjetivoDepartamentoModel? Duplicacao;
    }

    /// <summary>
    /// Here Empresa, Revenda and Departamento are strings, not the ints of the base model, so the
    /// two shapes must be converted when mapped onto each other.
    /// </summary>
    public class DuplicarObjetivoDepartamentoModel
    {
        public string Empresa { get; set; }
        public string Revenda { get; set; }
        public string Departamento { get; set; }
        public DateTime ResultadoMes { get; set; }
    }

    /// <summary>
    /// Every filter is nullable except ListarTodos, which is false when omitted.
    /// </summary>
    public class BuscaObjetivoMensalDepartamento
    {
        public string? EmpresaRevenda { get; set; }

        public string? Departamento { get; set; }

        public DateTime? AnoMes { get; set; }

        public bool ListarTodos { get; set; }
    }

    /// <summary>
    /// AnoMes is a string here, unlike the int in the stored model and the DateTime in the search
    /// filter.
    /// </summary>
    public class ResultadoObjetivoMensalDepartamento
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
        public string AnoMes { get; set; }
    }
}
