/*
 * Shapes for title searches: a calendar request bounded by two dates, and a base class holding a
 * title's key with Inserir, Editar and Excluir flags. There is also a search result row built on
 * that base, and a form request whose filters are mostly lists or nullable values. PermissaoTitulo
 * is also the base of ManterTitulo, so a field added there appears on both.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// Takes a single TituloTipo string and one company and reseller, unlike the list filters of
    /// the form request below.
    /// </summary>
    public class CalendarioPesquisaTituloDadosAdicionais
    {
        public int UsuarioLogado { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TituloTipo { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
    
    /// <summary>
    /// The three bools are false until set. OperacaoId is the only nullable part of the key.
    /// </summary>
    public class PermissaoTitulo
    {
        public long EmpresaId { get; set; }
        public long RevendaId { get; set; }
        public string TituloTipo { get; set; }
        public int TituloStatus { get; set; }
        public long? OperacaoId { get; set; }
        public bool Inserir { get; set; }
        public bool Editar { get; set; }
        public bool Excluir { get; set; }
    }

    /// <summary>
    /// Adds customer, value, dates and descriptive fields to the inherited key and flags.
    /// </summary>
    public class PesquisaTitulo : PermissaoTitulo
    {
        public long ClienteId { get; set; }
        public string ClienteNome { get; set; }
        public long TituloId { get; set; }
        public string Duplicata { get; set; }
        public decimal TituloValor { get; set; }
        public string TituloStatusDescricao { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataVencimento { get; set; }
        public string PlanoContrato { get; set; }
        public long? DepartamentoId { get; set; }
        public string DepartamentoDescricao { get; set; }
        public long? OrigemId { get; set; }
        public string OrigemDescricao { get; set; }
        public long? BancoId { get; set; }
        public string BancoDescricao { get; set; }
        public string RevendaDescricao { get; set; }
        public long? LocalizacaoId { get; set; }
        public string LocalizacaoDescricao { get; set; }
        public long? UsuarioId { get; set; }
        public string UsuarioDescricao { get; set; }
        public long? GrupoClienteId { get; set; }
        public string GrupoClienteDescricao { get; set; }
        public string Historico { get; set; }
    }

    /// <summary>
    /// Only the emission date bounds are non-nullable; the due date bounds, ids and value are
    /// nullable. Each List filter may be null or empty, and nothing here converts one case into the
    /// other.
    /// </summary>
    public class FormularioPesquisaTituloDadosAdicionais
    {
        public int UsuarioLogado { get; set; }
        public int Empresa { get; set; }
        public List<string> TituloTipo { get; set; }
        public DateTime DataEmissaoInicial { get; set; }
        public DateTime DataEmissaoFinal { get; set; }
        public DateTime? DataVencimentoInicial { get; set; }
        public DateTime? DataVencimentoFinal { get; set; }
        public long? ClienteId { get; set; }
        public long? TituloId { get; set; }
        public decimal? TituloValor { get; set; }
        public List<string> TituloStatus { get; set; }
        public string ClienteNome { get; set; }
        /// <summary>
        /// OrigemCliente is a plain int, so it always has a value, which is 0 when unset.
        /// </summary>
        public int OrigemCliente { get; set; }
        public long? OperacaoId { get; set; }
        public long? NotaFiscalVendaDireta { get; set; }
        public string Historico { get; set; }
        public string NumeroPAC { get; set; }
        public long? NossoNumero { get; set; }
        public List<long> RevendaId { get; set; }
        public List<long> LocalizacaoId { get; set; }
        public List<long> BancoId { get; set; }
        public List<long> GrupoClienteId { get; set; }
        public List<long> OrigemId { get; set; }
        public List<long> UsuarioId { get; set; }
        public string PlanoContrato { get; set; }
        /// <summary>
        /// Nullable, so this filter may be left unset as null.
        /// </summary>
        public FiltroTituloControleBancario? ControleBancario { get; set; }
        public List<char> EmailEnviado { get; set; }
        public List<char> SituacaoPagamento { get; set; }
    }
}
