/*
 * Data shapes for the parts price-maintenance flow. A filter request selects stock items and a
 * response row reports each item's current prices. An update request extends the filter with the
 * adjustment options, the flat or banded adjustment values and the target price table.
 * PecItemEstoqueAtualizaRequest and PecItemEstoqueAtualizaModel carry the per-item prices after an
 * adjustment, and the model adds the price date. The remaining types hold permission flags,
 * pending item entries, tax rates and a validated item lookup, none of which has behavior; the
 * DefaultValue and DataAnnotations attributes only describe defaults and limits to the serializers
 * and validators that read them.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel;

namespace MelveLin.DTO.Models.Pecas
{
    ///<summary>
    /// Class ConsultaPecItemEstoquePreAtualizaResquest.
    /// </summary>
    public class ConsultaPecItemEstoquePreAtualizaResquest
    {
        /// <summary>
        /// Both keys are nullable, so an omitted Empresa or Revenda arrives as null rather than 0,
        /// and the consumer decides what a missing filter means.
        /// </summary>
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public string FiltroGrupos { get; set; }
        public string FiltroCategoria { get; set; }
        public string FiltroGrupoDesconto { get; set; }
        /// <summary>
        /// The filter strings have no length or format attributes, so any text, including null or
        /// empty, reaches the consumer unchanged.
        /// </summary>
        public string CodigoFabricante { get; set; }
    }

    /// <summary>
    /// Inherits every filter field from the query request, so one payload both selects the items
    /// and describes how to reprice them.
    /// </summary>
    public class AtualizaPrecoPecItemEstoqueRequest : ConsultaPecItemEstoquePreAtualizaResquest
    {
        /// <summary>
        /// DefaultValue is metadata only and does not assign the property. A new instance still
        /// holds null here until a caller, or a serializer that honors the attribute, sets it, so
        /// null and false stay distinguishable to the consumer.
        /// </summary>
        [DefaultValue(false)]
        public bool? ReajustePorFaixaValores { get; set; }
        [DefaultValue(false)]
        public bool? ReajustePorValor { get; set; }
        [DefaultValue(false)]
        public bool? AtualizarPrecoBeltaroComerce { get; set; }
        /// <summary>
        /// The coefficient is a double while the adjustment values are decimal, so any arithmetic
        /// combining them needs an explicit conversion.
        /// </summary>
        public double? CoeficienteBeltaroCommerce { get; set; }
        [DefaultValue(false)]
        public bool? ReajusteSobreCustoReposicao { get; set; }
        [DefaultValue(false)]
        public bool? ReajusteSobreCustoCustoMedio { get; set; }
        public int? Usuario { get; set; }
        /// <summary>
        /// Neither nested adjustment object is initialized here, so either may be null when it is
        /// left out of the payload.
        /// </summary>
        public ReajustePrecosRequest ReajustePrecos { get; set; }
        public ReajustePrecosPorFaixaRequest ReajustePrecosPorFaixa { get; set; }
        public int? TabelaPreco { get; set; }
        public int? CopiarTabelaDe { get; set; }
        /// <summary>
        /// Kept as decimal, so a percentage such as 2.5 keeps its exact decimal digits when
        /// combined with the decimal price fields.
        /// </summary>
        public decimal? ReajustePercentual { get; set; }
        /// <summary>
        /// On a non-nullable bool the attribute still does not initialize anything; a new instance
        /// starts at false, which matches the declared default.
        /// </summary>
        [DefaultValue(false)]
        public bool UtilizarIndexacaoPorUf { get; set; }
        public decimal? CoeficienteICMS { get; set; }
        /// <summary>
        /// Despite DefaultValue(true), an instance built with new starts at false, and an omitted
        /// field reads true only under a serializer configured to populate defaults.
        /// </summary>
        [DefaultValue(true)]
        public bool EhAgendamento { get; set; }
        /// <summary>
        /// PerguntaAutorizacaoExcluir's DefaultValue("") likewise does not assign, so the answer
        /// string is null until something sets it.
        /// </summary>
        public PerguntasParaExcluir Perguntas { get; set; }
    }
    /// <summary>
    /// One adjustment value per price kind, and the property names allow either an amount or a
    /// percentage; nothing in the type records which of the two is meant.
    /// </summary>
    public class ReajustePrecosRequest
    {
        public decimal ValorOuPercentPrecoPublicoAtual { get; set; }
        public decimal ValorOuPercentPrecoAVista { get; set; }
        public decimal ValorOuPercentPrecoGarantia { get; set; }
        public decimal ValorOuPercentPrecoAlternativo { get; set; }
    }
    /// <summary>
    /// Three bands, F1 to F3, for each of four price kinds and for the price table, each band
    /// pairing an adjustment value with a band limit. All are non-nullable decimals, so an unused
    /// band reads 0 rather than null.
    /// </summary>
    public class ReajustePrecosPorFaixaRequest
    {
        // Preco Público
        public decimal ValorOuPercentPrecoPublicoF1 { get; set; }
        public decimal FaixaValorPrecoPublicoF1 { get; set; }
        public decimal ValorOuPercentPrecoPublicoF2 { get; set; }
        public decimal FaixaValorPrecoPublicoF2 { get; set; }
        public decimal ValorOuPercentPrecoPublicoF3 { get; set; }
        public decimal FaixaValorPrecoPublicoF3 { get; set; }

        // Preço a Vista
        public decimal ValorOuPercentPrecoAVistaF1 { get; set; }
        public decimal FaixaValorPrecoAVistaF1 { get; set; }
        public decimal ValorOuPercentPrecoAVistaF2 { get; set; }
        public decimal FaixaValorPrecoAVistaF2 { get; set; }
        public decimal ValorOuPercentPrecoAVistaF3 { get; set; }
        public decimal FaixaValorPrecoAVistaF3 { get; set; }

        // Preço Garantia
        public decimal ValorOuPercentPrecoGarantiaF1 { get; set; }
        public decimal FaixaValorPrecoGarantiaF1 { get; set; }
        public decimal ValorOuPercentPrecoGarantiaF2 { get; set; }
        public decimal FaixaValorPrecoGarantiaF2 { get; set; }
        public decimal ValorOuPercentPrecoGarantiaF3 { get; set; }
        public decimal FaixaValorPrecoGarantiaF3 { get; set; }

        // Preço Alternativo
        public decimal ValorOuPercentPrecoAlternativoF1 { get; set; }
        public decimal FaixaValorPrecoAlternativoF1 { get; set; }
        public decimal ValorOuPercentPrecoAlternativoF2 { get; set; }
        public decimal FaixaValorPrecoAlternativoF2 { get; set; }
        public decimal ValorOuPercentPrecoAlternativoF3 { get; set; }
        public decimal FaixaValorPrecoAlternativoF3 { get; set; }

        // Tabela de Preços
        public decimal ValorOuPercentTabelaPrecosF1 { get; set; }
        public decimal FaixaValorTabelaPrecosF1 { get; set; }
        public decimal ValorOuPercentTabelaPrecosF2 { get; set; }
        public decimal FaixaValorTabelaPrecosF2 { get; set; }
        public decimal ValorOuPercentTabelaPrecosF3 { get; set; }
        public decimal FaixaValorTabelaPrecosF3 { get; set; }
    }

    /// <summary>
    /// One row per matched stock item before repricing. Grupo is a plain int while Categoria is
    /// nullable, so an item without a category reports null but a missing group reports 0.
    /// </summary>
    public class ConsultaPecItemEstoquePreAtualizaResponse
    {
        public int? Empresa { get; set; }
        public int? ItemEstoque { get; set; }
        public string Marca { get; set; }
        public int Grupo { get; set; }
        public int? Categoria { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal PrecoAlternativo { get; set; }
        public string GrupoDesconto { get; set; }
        public double? IndiceLinxcommerce { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so a row with no price date reads DateTime.MinValue.
        /// </summary>
        public DateTime DtaPrecoAtual { get; set; }
        public decimal PrecoPublicoAnterior { get; set; }
        public decimal Preco { get; set; }
        public decimal IndiceDePreco { get; set; }

    }

    /// <summary>
    /// Same price fields as PecItemEstoqueAtualizaRequest plus DtaPrecoAtual, so copying request
    /// values into this model needs the date supplied separately.
    /// </summary>
    public class PecItemEstoqueAtualizaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public double? CoeficienteBeltaroCommerce { get; set; }
        public decimal PrecoPublicoAnter { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoAlternativo { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal Preco { get; set; }
        public DateTime DtaPrecoAtual { get; set; }
    }

    public class PecItemEstoqueAtualizaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public double? CoeficienteBeltaroCommerce { get; set; }
        public decimal PrecoPublicoAnter { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoAlternativo { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal Preco { get; set; }
    }

    /// <summary>
    /// The flags are single chars; an unset char is '\0', so a comparison against a specific letter
    /// fails for a missing value. InformaBeltaroECommerce is a string instead.
    /// </summary>
    public class InicializaManutPrecosModel
    {
        public char ReajustePrecos { get; set; }
        public char EhUsuarioAdm { get; set; }
        public string InformaBeltaroECommerce { get; set; }
        public char TemPermissao326 { get; set; }
    }

    public class BuscaUsuarioModel
    {
        public char Status { get; set; }
        public char Ativo { get; set; }
    }

    public class PerguntasParaExcluir
    {
        [DefaultValue("")]
        public string PerguntaAutorizacaoExcluir { get; set; }
    }

    public class LancamentoItemPendenteModel
    {
        public int Contato { get; set; }
        public int? NroOS { get; set; }
        public int Contador { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public string StatusProvidencia { get; set; }
        public int Quantidade { get; set; }
    }

    /// <summary>
    /// Quantidade is decimal here but int on LancamentoItemPendenteModel, so copying between the
    /// two needs a conversion that can drop a fractional part.
    /// </summary>
    public class LancamentoItemPendenteModelAuxModel
    {
        public bool SemEstoque { get; set; }
        public double ValDesconto { get; set; }
        public double PerDesconto { get; set; }
        public double ValUnitario { get; set; }
        public string TipoDesconto { get; set; }
        /// <summary>
        /// IndTot starts at 1 on construction, while every other numeric field here starts at 0.
        /// </summary>
        public int IndTot { get; set; } = 1;
        public string TipoServico { get; set; }
        public int Vendedor { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QtdAlocada { get; set; }
        
        
    }
    public class LancamentoItemPendenteServicosInfo
    {
        public string TipoServicoOs { get; set; }
        public int ServicoExterno { get; set; }
        public string ServicoInterno { get; set; }
        public string ServicoRevisao { get; set; }
        public string ServicoGarantia { get; set; }
        public string ServicoPmsScania { get; set; }
    }

    /// <summary>
    /// ImpostoImportacao can be null, but AliquotaIpi cannot, so a missing IPI rate reads 0.
    /// </summary>
    public class RetornaImpostoModel
    {
        public double? ImpostoImportacao { get; set; }
        public double AliquotaIpi { get; set; }
    }

    /// <summary>
    /// Checked by DataAnnotations validation: Required on the string rejects null and empty text,
    /// and MaxLength(20) caps its length.
    /// </summary>
    public class ConsultaItemRIModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable int because it cannot be null. Range(0, 9999999)
        /// is what rejects negatives and anything over seven digits, for example 10000000.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemPublico { get; set; }
        
        /// <summary>
        /// Range(0, 99999) bounds the code to five digits, and 0 passes both checks.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoE { get; set; }
        /// <summary>
        /// ItemDeFabrica and PosicaoFiscal have no validation attributes and are both nullable, so
        /// either may be left out.
        /// </summary>
        public char? ItemDeFabrica { get; set; }
        public System.Nullable<long> PosicaoFiscal { get; set; }
    }
}
