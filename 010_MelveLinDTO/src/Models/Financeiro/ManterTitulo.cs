/*
 * Models for maintaining a single title. A search request holds the logged user and the title key.
 * A detailed title view inherits the key and the Inserir, Editar and Excluir flags from
 * PermissaoTitulo. A third class holds permission flags plus default company and reseller pairs
 * used for title validation. EmpresaRevenda comes from the Ecommerce models namespace.
 */
using MelveLin.DTO.Models.Ecommerce;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// Empresa and Revenda are long here but int in FinTituloModel. An int converts to long
    /// implicitly, but going from long to int needs an explicit cast.
    /// </summary>
    public class PesquisaManterTitulo
    {
        public int UsuarioLogado { get; set; }
        public long Empresa { get; set; }
        public long Revenda { get; set; }
        public long Cliente { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string TituloTipo { get; set; }
    }
    
    /// <summary>
    /// The inherited EmpresaId, RevendaId, TituloTipo, TituloStatus and OperacaoId complete the
    /// key. TituloStatus is an int, and TituloStatusDescricao is a separate string beside it.
    /// </summary>
    public class ManterTitulo : PermissaoTitulo
    {
        public string ClienteNome { get; set; }
        public long ClienteId { get; set; }
        public string RevendaDescricao { get; set; }
        public long TituloId { get; set; }
        public string Duplicata { get; set; }
        public string TituloStatusDescricao { get; set; }
        public long? DepartamentoId { get; set; }
        public string DepartamentoDescricao { get; set; }
        public long? BancoId { get; set; }
        public string BancoDescricao { get; set; }
        public long? UsuarioId { get; set; }
        public string UsuarioDescricao { get; set; }
        public long? OrigemId { get; set; }
        public string OrigemDescricao { get; set; }
        /// <summary>
        /// The three main dates are non-nullable, while DataCancelamento is DateTime?, so only the
        /// cancellation date can be absent.
        /// </summary>
        public DateTime DataContabil { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataVencimento { get; set; }
        public long? NossoNumero { get; set; }
        public string NossoNumeroDV { get; set; }
        public decimal TituloValor { get; set; }
        public string Historico { get; set; }
        public string TipoCobranca { get; set; }
        public long? ControleBancario { get; set; }
        public decimal? PccBaseImposto { get; set; }
        public string TituloAutorizado { get; set; }
        public string Previsao { get; set; }
        public decimal? TituloValorAtualizado { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public long? UsuarioCancelamentoId { get; set; }
        public string DDA { get; set; }
        public string TituloPagamentoAutorizado { get; set; }
        public decimal? TaxaCobrancaBancaria { get; set; }
        public long? RemessaSerasa { get; set; }
        public long? RemessaPefin { get; set; }
        public decimal? IssRetidoNotaFiscal { get; set; }
        public decimal? TituloOutrasDespesas { get; set; }
        public decimal? SaldoDevedor { get; set; }
        public string TituloAceite { get; set; }
        public string TituloProcesso { get; set; }
        public decimal? BasePisCofinsSt { get; set; }
        public decimal? ValorPisSt { get; set; }
        public decimal? ValorCofinsSt { get; set; }
        public decimal? ValorBaseCsll { get; set; }
        public decimal? ValorCsll { get; set; }
        public decimal? ValorPecasPcc { get; set; }
        public decimal? ValorServicosPcc { get; set; }
        public long? ContatoBasePcc { get; set; }
        public string NumeroPac { get; set; }
        public long? IndiceId { get; set; }
        public string IndiceTipo { get; set; }
        /// <summary>
        /// Each amount from ValorPrincipal to Desconto is a decimal? and may be null. Nothing here
        /// sums them into TituloValor or TituloValorAtualizado.
        /// </summary>
        public decimal? ValorPrincipal { get; set; }
        public decimal? Seguro { get; set; }
        public decimal? Juros { get; set; }
        public decimal? Multa { get; set; }
        public decimal? NotificacaoJudicial { get; set; }
        public decimal? TaxasCartorio { get; set; }
        public decimal? Spc { get; set; }
        public decimal? Serasa { get; set; }
        public decimal? Gravame { get; set; }
        public decimal? TaxasBanco { get; set; }
        public decimal? Desconto { get; set; }
    }

    /// <summary>
    /// Holds one bool per numbered permission, with the numbers kept as they appear in the property
    /// names. Each flag is false until set.
    /// </summary>
    public class RequisitosValidacaoTitulo
    {
        public bool Permissao116 { get; set; }
        public bool Permissao117 { get; set; }
        public bool Permissao138 { get; set; }
        public bool Permissao405 { get; set; }
        public bool Permissao406 { get; set; }
        public bool Permissao454 { get; set; }
        /// <summary>
        /// The list may be null when not filled. The property is spelled EmpresaRevandaPadrao and
        /// must be referenced that way.
        /// </summary>
        public List<EmpresaRevenda> EmpresaRevandaPadrao { get; set; }
    }
}
