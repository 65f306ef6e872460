/*
 * Holds the shared setup for a module built on BaseModulo. Each instance keeps one of each of many
 * billing, general-registry, vehicle-return and parameter helper modules, and a set of fixed
 * Portuguese messages that report a missing required value. The default constructor passes null as
 * the database context to the parameterized one, which hands it to BaseModulo. Every helper is
 * created once per instance and, being readonly, is never replaced afterwards.
 */
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Seguranca.Interfaces;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Financeiro.Modulo;

namespace MelveLin.Veiculo.Modulo.Transacoes.Saidas
{
    /// <summary>
    /// <seealso cref="MelveLin.Infra.Modulos.BaseModulo" />
    /// </summary>
    public partial class NotaComissaoFIModulo : BaseModulo
    {
        #region Construtores

        /// <summary>
        /// Construtor padrão do módulo de  NotaComissaoFIModulo
        /// </summary>
        public NotaComissaoFIModulo() : this(null) { }

        /// <summary>
        /// Like every helper field below, this one is built by its own parameterless constructor in
        /// a field initializer. C# runs field initializers before the base(dbContext) call, so the
        /// helpers already exist at that point. None of them receives the context passed to this
        /// class.
        /// </summary>
        private readonly FatViaTransporteModulo fatViaTransporteModulo = new FatViaTransporteModulo();

        private readonly FatModeloNfUsofiscalModulo fatModeloNfUsofiscalModulo = new FatModeloNfUsofiscalModulo();

        private readonly GerMotivoModulo gerMotivoModulo = new GerMotivoModulo();

        private readonly FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo();

        private readonly FatCodfiscalOperacaoModulo fatCodfiscalOperacaoModulo = new FatCodfiscalOperacaoModulo();

        private readonly FatCodigoPagtoReinfModulo fatCodigoPagtoReinfModulo = new FatCodigoPagtoReinfModulo();

        private readonly FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();

        private readonly FatTipoTransacao fatTipoTransacao = new FatTipoTransacao();

        private readonly VeiRetornoModulo veiRetornoModulo = new VeiRetornoModulo();

        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

        private readonly GerDepartamento gerDepartamento = new GerDepartamento();

        private readonly FatClienteModulo fatClienteModulo = new FatClienteModulo();

        private readonly GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo();

        private readonly FatMovimentoCapaModulo fatMovimentoCapaModulo = new FatMovimentoCapaModulo();

        private readonly FatInutilizaNumerosNfeModulo fatInutilizaNumerosNfeModulo = new FatInutilizaNumerosNfeModulo();

        private readonly FatParametroModulo fatParametroModulo = new FatParametroModulo();

        /// <summary>
        /// Construtor parametrizado do módulo de NotaComissaoFIModulo
        /// </summary>
        public NotaComissaoFIModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #endregion construtores

        #region Constantes

        /// <summary>
        /// Each constant is a user-facing message for one required value that was not supplied:
        /// company, revenda, transaction type, invoice number, invoice series, counter, client or
        /// user. The wording is fixed at compile time.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strRevenda = "Nenhuma revenda informada!";
        private const string strTipoTransacao = "Nenhum tipo de transação informado!";
        private const string strNumeroNotaFiscal = "Nenhum número nota fiscal informado!";
        private const string strSerieNotaFiscal = "Nenhuma série nota fiscal informada!";
        private const string strContador = "Nenhum contador informado!";
        private const string strCliente = "Nenhum cliente informado!";
        private const string strUsuario = "Nenhum usuário informado!";
        /// <summary>
        /// These four messages cover the referenced invoice: its number, series, transaction and
        /// counter. They are separate from the messages above, which cover the invoice being
        /// issued.
        /// </summary>
        private const string strNfReferencialNota = "Nenhum número da nota fiscal referencial informada";
        private const string strNfReferencialSerie = "Nenhuma nota fiscal referencial serie informada!";
        private const string strNfReferencialTransacao = "Nenhuma nota fiscal referencial transação informada!";
        private const string strNfReferencialContador = "Nenhuma nota fiscal referencial contador informada!";

        #endregion Constantes
    }
}
