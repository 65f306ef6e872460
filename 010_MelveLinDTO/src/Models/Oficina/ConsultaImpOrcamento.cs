/*
 * Defines property-only classes that carry quote, print-option and pending-item data between
 * layers. Several carry DataAnnotations attributes (Required, Range, MaxLength), which only take
 * effect when a validator or model binding checks the object; the rest have no validation at all.
 * Some classes nest others. ImprimeOrcamentoModel holds an ObjetosTelaModel of print flags, and
 * CarregaImpOrcamentoModel holds a list of ConsultaImpOrcamentoModel. DevolverItensRequest and
 * PecaPendenteNovaObservacaoRequest pair a ProcurarPecasPendentesOrcamentoRequest search with
 * PecasPendentesOrcamentoRetornoModel rows. No class has methods or shared state, so nothing
 * depends on call order.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Each row pairs a quote number with its date, a one-digit status and a one-character flag;
    /// the attributes are checked only when the object is validated, not when a property is
    /// assigned.
    /// </summary>
    public class RetornaOrcamentosExistentes
    {

        /// <summary>
        /// Range uses its double overload here because 9999999999 does not fit in int, so the long
        /// is compared as a double: 9999999999 passes, 10000000000 fails with the message, and any
        /// negative number fails because the lower bound is 0.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long NroOrcamento { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public System.DateTime DataOrcamento { get; set; }
        /// <summary>
        /// Accepts 0 through 9, so 10 fails with the one-digit message; being an int, larger values
        /// can still be assigned and are only rejected at validation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int Situacao { get; set; }
        /// <summary>
        /// Being a char, an unset value is '\0' rather than null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public char Franquia { get; set; }
    }

    /// <summary>
    /// Has no validation attributes. Its nullable numerics let a row leave money, tax and quantity
    /// values unset, which differs from 0 in arithmetic: with lifted operators, ValorIPI +
    /// ValorICMS is null if either one is null, e.g. null + 5m gives null.
    /// </summary>
    public class ItensOrcamentoOrganizado
    {
        public bool Aprovado { get; set; }
        public string TipoItem { get; set; }
        public int Solicitacao { get; set; }
        public int? Nro { get; set; }
        public int? Kit { get; set; }
        public string Modelo { get; set; }
        public decimal? Tempo { get; set; }
        public string CodigoItem { get; set; }
        public string DescricaoItem { get; set; }
        public decimal? ValorUnitario { get; set; }
        public decimal? Quantidade { get; set; }
        public string GrupoDesconto { get; set; }
        public decimal? PercentualDesconto { get; set; }
        public decimal? ValorDesconto { get; set; }
        public decimal? AliquotaIPI { get; set; }
        public decimal? ValorIPI { get; set; }
        public decimal? ValorICMSDesconto { get; set; }
        public decimal? ValorICMSRetido { get; set; }
        public decimal? ValorICMS { get; set; }
        public decimal? ValorTotal { get; set; }
        /// <summary>
        /// These two flags are non-nullable chars, unlike the nullable numerics above, so an unset
        /// row reports '\0' for them.
        /// </summary>
        public char PermiteNegociar { get; set; }
        public char PermiteDesconto { get; set; }
        public string Situacao { get; set; }
    }

    /// <summary>
    /// UtilizaCq is char?, so a missing parameter stays null instead of '\0'.
    /// </summary>
    public class RetornaDadosOfiParametroCQModel
    {
        public char? UtilizaCq { get; set; }
        public string UsuAlertaCqResponsavel { get; set; }
    }

    /// <summary>
    /// Holds one bool per print option plus an ordering choice and free text. Every bool defaults
    /// to false, so a caller that sends no flags gets all options off.
    /// </summary>
    public class ObjetosTelaModel
    {
        public bool CbxImprimeCodPeca { get; set; }
        public bool CbxImprimeCodMO { get; set; }
        public bool CbxImprimeServRevisao { get; set; }
        public bool CbxImprimeVlrUnit { get; set; }
        public bool CbxImprimeSubstSeparada { get; set; }
        public bool CkbImpItensRejeitados { get; set; }
        public bool CkbImpDataInicioTermino { get; set; }
        public bool ChkImpServPeca { get; set; }
        public bool ChkImpDescrServ { get; set; }
        public bool ChkImpDescrPec { get; set; }
        public bool ChkImprimeNCM { get; set; }
        public bool CkbImprimePromocao { get; set; }
        public bool Chkcusto { get; set; }
        public bool ChkImprimirDesconto { get; set; }
        public bool Chkfranquia { get; set; }
        public bool ChkImprimeConsultorTecnico { get; set; }
        public bool ChkSituacao { get; set; }
        public bool ChkSolicitacoesSemItens { get; set; }
        public bool ChkUsuarioGerouOrc { get; set; }
        public bool ChkOcultarValorDesconto { get; set; }
        public bool ChkOcultarValorImposto { get; set; }
        public bool ChkImpCodTrib { get; set; }
        public bool CbxImprimeICMS { get; set; }
        public bool ChkViaCliente { get; set; }
        public bool ChkImpTPR { get; set; }
        public bool CkbImprimirPecasServicosSeparados { get; set; }
        /// <summary>
        /// An int order selector with no range limit here; it defaults to 0 when not sent.
        /// </summary>
        public int RadOrdemImpressaoPecas { get; set; }
        /// <summary>
        /// Has no MaxLength, unlike Observacao in ConsultaImpOrcamentoModel, which is capped at 400
        /// characters.
        /// </summary>
        public string MemObservacao { get; set; }
    }

    /// <summary>
    /// Extends the report request type from the Geral namespace with the identifiers of the quote
    /// to print and the ObjetosTela flags. ObjetosTela starts null unless the caller sets it.
    /// </summary>
    public class ImprimeOrcamentoModel : MelveLin.DTO.Models.Geral.RelatorioBeltaroAutoIntegradorRequestModel
    {
        public int NroContato { get; set; }
        public int NroCliente { get; set; }
        /// <summary>
        /// Declared as int, whereas ConsultaImpOrcamentoModel.NroOrcamento is a long validated up
        /// to 9999999999. Copying between them needs an explicit cast, and numbers above 2147483647
        /// do not fit here.
        /// </summary>
        public int NroOrcamento { get; set; }
        public int NroClienteFat { get; set; }
        public ObjetosTelaModel ObjetosTela { get; set; }
    }

    /// <summary>
    /// Mirrors one quote record: the key fields carry Required and Range, while optional columns
    /// are Nullable so an absent value stays null rather than 0 or '\0'.
    /// </summary>
    public class ConsultaImpOrcamentoModel
    {
        /// <summary>
        /// Range(0, 999999) matches six digits: 999999 passes, while 1000000 fails with the
        /// six-digit message.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Accepts 0 through 99; 100 fails with the two-digit message.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long NroOrcamento { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public System.DateTime DtaOrcamento { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public System.DateTime DtaValidade { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int Situacao { get; set; }
        public Nullable<System.DateTime> DtaInicioServico { get; set; }
        public Nullable<System.DateTime> DtaFinalServico { get; set; }
        /// <summary>
        /// MaxLength counts characters and lets null through, so an omitted observation is valid
        /// but a 401-character one is not.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(400)]
        public string Observacao { get; set; }
        /// <summary>
        /// Percent discounts are double while value discounts are decimal, so combining them, e.g.
        /// ValDescontoPeca * (decimal)PerDescontoPeca, needs an explicit conversion.
        /// </summary>
        public Nullable<double> PerDescontoPeca { get; set; }
        public Nullable<System.DateTime> DtaInicio { get; set; }
        public Nullable<System.DateTime> DtaFinal { get; set; }
        public Nullable<decimal> ValDescontoPeca { get; set; }
        public Nullable<decimal> ValDescontoMo { get; set; }
        public Nullable<double> PerDescontoMo { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public char Franquia { get; set; }
        public Nullable<double> ValFranquia { get; set; }
        public Nullable<char> FormaPagamento { get; set; }
        public Nullable<char> Aprovado { get; set; }
        public Nullable<int> ContadorCupomFiscal { get; set; }
        public Nullable<int> NumeroCoo { get; set; }
        public Nullable<char> GerouOrcamento { get; set; }
        public Nullable<long> Aprovacao { get; set; }
        public Nullable<int> MotivoVendaPerdida { get; set; }
        public Nullable<char> OrcamentoAberturaOs { get; set; }
        public Nullable<int> MotivoNaoAprovacao { get; set; }
        public Nullable<char> SituacaoXentry { get; set; }
        public Nullable<int> Usuario { get; set; }
        public Nullable<int> UsuarioCancelou { get; set; }
        public Nullable<char> OrcamentoEnviadoFord { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(10)]
        public string VersaoOrcamentoFord { get; set; }
        public Nullable<int> NroOsOrigem { get; set; }
        /// <summary>
        /// The string caps below work the same way: an 8-character Placa or a 13-character
        /// DesSituacao fails validation, while null passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(7)]
        public string Placa { get; set; }
        public Nullable<System.DateTime> DtaRecuperacao { get; set; }
        public Nullable<int> ScaOrigemRec { get; set; }
        public Nullable<char> AprovadoCliente { get; set; }
        public Nullable<System.DateTime> DtaAprovacao { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(12)]
        public string DesSituacao { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(40)]
        public string NmUsuCriou { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(40)]
        public string NmCancelou { get; set; }
    }

    /// <summary>
    /// The nullable flags let a response say true, false or not stated. ConsultaImpOrcamento starts
    /// null, so readers must handle a missing list as well as an empty one.
    /// </summary>
    public class CarregaImpOrcamentoModel
    {
        public Nullable<bool> CkbImprimePromocaoVisivel { get; set; }
        public Nullable<bool> ChkImprimeConsultorTecnicoVisivel { get; set; }
        public Nullable<bool> ChkSituacaoVisivel { get; set; }
        public Nullable<bool> ChkViaClienteVisivel { get; set; }
        public Nullable<bool> ChkImpCodTribVisivel { get; set; }
        public Nullable<bool> ChkImpTPRVisivel { get; set; }
        public Nullable<bool> CbxImprimeCodPecaIniciaMarcado { get; set; }
        public Nullable<bool> CbxImprimeCodMoIniciaMarcado { get; set; }
        public System.Collections.Generic.List<ConsultaImpOrcamentoModel> ConsultaImpOrcamento { get; set; }
    }

    /// <summary>
    /// NroOrcamento is optional here while the other keys are plain ints, and NroContato is an int
    /// although Contato is a long in the other models.
    /// </summary>
    public class ParametrosImpOrcamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroContato { get; set; }
        public Nullable<int> NroOrcamento { get; set; }
    }

    public class ConsultaOrcamentoSolicitacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long NroOrcamento { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
    }

    /// <summary>
    /// Quantities are decimal here but double in the request and row models below, so moving values
    /// between them needs a conversion.
    /// </summary>
    public class MovimentaItemComprometido
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public bool ComprometeItem { get; set; }
        public decimal QtdComprometida { get; set; }
        public decimal Quantidade { get; set; }
        public int ItemEstoque { get; set; }
    }


    /// <summary>
    /// Quantidade is a double, and Cancelar is a plain bool that defaults to false when not set.
    /// </summary>
    public class PedidoPartnetRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int ItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public bool Cancelar { get; set; }
    }

    /// <summary>
    /// The counts are int? except QtdTotal, a non-nullable double defaulting to 0. Pedido has no
    /// length limit here, while PecasPendentesOrcamentoRetornoModel.Pedido is capped at 7
    /// characters.
    /// </summary>
    public class AtualizaPartnet
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Nullable<int> QuantidadeBo { get; set; }
        public Nullable<int> Quantidade { get; set; }
        public Nullable<int> QtdSelecao { get; set; }
        public Nullable<int> QtdAtendida { get; set; }
        public double QtdTotal { get; set; }
        public Nullable<long> Romaneio { get; set; }
        public string Pedido { get; set; }
        public int ItemEstoque { get; set; }
    }

    /// <summary>
    /// Every filter except Empresa and Revenda is nullable or a string, so a search can leave any
    /// of them unset. ItemEstoque is a string here although it is an int in the row model.
    /// </summary>
    public class ProcurarPecasPendentesOrcamentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Nullable<int> NroOs { get; set; }
        public Nullable<long> Contato { get; set; }
        public Nullable<int> Cliente { get; set; }
        public string ItemEstoque { get; set; }
        public Nullable<System.DateTime> PeriodoInicial { get; set; }
        public Nullable<System.DateTime> PeriodoFinal { get; set; }
        public Nullable<int> StatusPeca { get; set; }
    }

    public class RetornaTipoPedidoRenaultEstoqueModel
    {
        public Nullable<int> TipoPedidoRenault { get; set; }
        public Nullable<char> SemEstoque { get; set; }
    }

    /// <summary>
    /// Carries the search that produced the rows together with a list of rows and a single row.
    /// Each stays null unless set, so a consumer must check which ones were sent.
    /// </summary>
    public class DevolverItensRequest
    {
        public ProcurarPecasPendentesOrcamentoRequest DadosPesquisa { get; set; }
        public System.Collections.Generic.List<PecasPendentesOrcamentoRetornoModel> ListaDadosPrincipais { get; set; }
        public PecasPendentesOrcamentoRetornoModel DadosItemUnico { get; set; }
    }

    /// <summary>
    /// One pending-item row with full validation. The Range bounds again match the digit counts in
    /// the messages, e.g. Usuario accepts 0 through 99999, so 100000 fails.
    /// </summary>
    public class PecasPendentesOrcamentoRetornoModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        /// <summary>
        /// Range(0, 9999999) fits in int, so the int overload applies: 9999999 passes and 10000000
        /// fails.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Contador { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public double Quantidade { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public char Providencia { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public char TipoProvidencia { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public System.DateTime DtaInclusao { get; set; }
        public Nullable<System.DateTime> DtaUltAlt { get; set; }
        public Nullable<System.DateTime> DtaConclusao { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public char StatusProvidencia { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(7)]
        public string Pedido { get; set; }
        public Nullable<int> NroSolicitacao { get; set; }
        public Nullable<int> NroLancamento { get; set; }
        public Nullable<int> NroOs { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(40)]
        public string Observacao { get; set; }
        public Nullable<int> Fonte { get; set; }
        /// <summary>
        /// By default Required rejects null, empty and whitespace-only strings, and MaxLength then
        /// caps the length at 20 characters; both must pass.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.MaxLength(90)]
        public string DesItemEstoque { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public double QtdComprometida { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(40)]
        public string Nome { get; set; }
        /// <summary>
        /// QtdRecebida is decimal? while Quantidade and QtdComprometida are double, so comparing
        /// received against requested needs a conversion.
        /// </summary>
        public Nullable<decimal> QtdRecebida { get; set; }
    }

    /// <summary>
    /// Bundles the row, the search and the new text. NovaObservacao has no MaxLength, whereas
    /// Observacao on the row allows 40 characters, so longer text copied onto the row would fail
    /// when the row is validated.
    /// </summary>
    public class PecaPendenteNovaObservacaoRequest
    {
        public PecasPendentesOrcamentoRetornoModel DadosPrincipais { get; set; }
        public ProcurarPecasPendentesOrcamentoRequest DadosPesquisa { get; set; }
        public string NovaObservacao { get; set; }
    }

    /// <summary>
    /// Identifies one row by Empresa, Revenda, Contato, ItemEstoque and Contador, the same keys the
    /// row model validates, and carries the new text in Descricao.
    /// </summary>
    public class AlterarObservacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int ItemEstoque { get; set; }
        public int Contador { get; set; }
        public string Descricao { get; set; }
    }

    /// <summary>
    /// MensagemErro and GravouRegistro default to null and false, so a result that is never filled
    /// in reads as not saved with no message.
    /// </summary>
    public class RetornoAtualizaItemOficinaAuxBase
    {
        public string MensagemErro { get; set; }
        public bool GravouRegistro { get; set; }
    }

    /// <summary>
    /// Adds EstoqueCerto to the base result; anything typed as the base class can also hold this
    /// subclass.
    /// </summary>
    public class RetornoAtualizaItemOficinaAux : RetornoAtualizaItemOficinaAuxBase
    {
        public bool EstoqueCerto { get; set; }
    }
}
