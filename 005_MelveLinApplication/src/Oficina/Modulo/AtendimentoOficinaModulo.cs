/*
 * Builds a workshop-attendance service that holds one instance of each helper module it uses and
 * opens attendances through them. Inicializa creates every helper once; most receive the inherited
 * DbContext, so their reads and writes share this object's context and any transaction the caller
 * opened with it. A few helpers get no context or a null one and work on their own connection. The
 * constructor calls Inicializa right after the base constructor, so the fields are ready before
 * any public method runs. AbrirAtendimento turns a short request into a complete one with fixed
 * defaults and hands it to the overload that takes the complete request.
 */
using MelveLin.Application.Televendas.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.DTO.Responses.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo.SelKit;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.CicloVida;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Ecommerce;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.DRARORO.Modulos;
using MelveLin.DTO.Requests;







namespace MelveLin.Application.Oficina.Modulo {
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo {

        #region Propriedades



        /// <summary>
        /// Every helper field is private and set only in Inicializa, so each one points to the same
        /// instance for the whole life of this object. Several types appear twice under different
        /// field names, one built with the shared context and one without, or both with it. Callers
        /// must pick the field whose context matches the work they need.
        /// </summary>
        private CacContatoModulo cacContatoModulo { get; set; }
        private FatClienteModulo fatClienteModulo { get; set; }
        /// <summary>
        /// Created with DbContext in Inicializa, so attendance records read or written through it
        /// take part in the same context as this class.
        /// </summary>
        private OfiAtendimentoModulo ofiAtendimentoModulo { get; set; }
        private CacParametroModulo cacParametroModulo { get; set; }
        private OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo { get; set; }
        private OfiServicoOrcamentoModulo ofiServicoOrcamentoModulo { get; set; }
        private OfiServicoOSModulo ofiServicoOSModulo { get; set; }
        private OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo { get; set; }
        private OfiRateioServicoMecanicoModulo ofiRateioServicoMecanicoModulo { get; set; }
        private OfiPecaOrcamentoModulo ofiPecaOrcamentoModulo { get; set; }
        private OfiPecaOSModulo ofiPecaOSModulo { get; set; }
        private OfiSolicitacaoModulo ofiSolicitacaoModulo { get; set; }
        private FatVendedorModulo fatVendedorModulo { get; set; }
        private OfiTipoServicoModulo ofiTipoServicoModulo { get; set; }
        private OrdemServicoModulo ordemServicoModulo { get; set; }
        private SelPecaPaiSelectionModulo selPecaPaiSelectionModulo { get; set; }
        private OfiOrdemServicoModulo ofiOrdemServicoModulo { get; set; }
        private SelKitPecaModulo selKitPecaModulo { get; set; }
        private SelKitServicoModulo selKitServicoModulo { get; set; }
        private OfiParametroModulo ofiParametroModulo { get; set; }
        private FuncoesGerais funcoesGerais { get; set; }
        private MovimentaItemModulo movimentaItemModulo { get; set; }
        private FormasPagamentoModulo formasPagamentoModulo { get; set; }
        private GerRevendaModulo gerRevendaModulo { get; set; }
        /// <summary>
        /// A second GerRevendaModulo, built with DbContext, while gerRevendaModulo is built with no
        /// arguments. Use this field when a dealership lookup must see data that is still inside
        /// the caller's transaction.
        /// </summary>
        private GerRevendaModulo gerRevendaModuloDbContext { get; set; }
        private OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo { get; set; }
        private OfiPoliticaPrecoModulo ofiPoliticaPrecoModulo { get; set; }
        private MelveLin.Veiculo.Modulo.VeiModeloModulo veiModeloModulo { get; set; }
        private OfiMecanicoModulo ofiMecanicoModulo { get; set; }
        private GerDepartamentoModulo gerDepartamentoModulo { get; set; }
        private NorvinoPromoPecaModulo norvinoPromoPecaModulo { get; set; }
        private NorvinoPromoServicoModulo norvinoPromoServicoModulo { get; set; }
        private BeltaroPromoMotorModulo beltaroPromoMotorModulo { get; set; }
        private PecKitModulo pecKitModulo { get; set; }
        private OfiServicoModulo ofiServicoModulo { get; set; }
        private OfiOrcamentoModulo ofiOrcamentoModulo { get; set; }
        /// <summary>
        /// Same type as ofiParametroModulo, and both are built with DbContext, so the two fields
        /// are separate instances over one context. A change to state held inside one instance is
        /// not seen by the other.
        /// </summary>
        private OfiParametroModulo moduloOfiParametro { get; set; }
        private RenParametroModulo renParametroModulo { get; set; }
        private AberturaOSModulo aberturaOSModulo { get; set; }
        private VwbParametroModulo vwbParametroModulo { get; set; }
        private FuncoesGeraisOficinaModulo moduloFuncoesGeraisOficina { get; set; }
        private OfiPecaPendenteModulo ofiPecaPendenteModulo { get; set; }
        private OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo { get; set; }
        private OfiCicloVidaContatoModulo ofiCicloVidaContatoModulo { get; set; }
        private TelParametroModulo telParametroModulo { get; set; }
        private CompartilhadoPecasCRMModulo compartilhadoPecasCRMModulo { get; set; }
        private GerAprovacaoModulo gerAprovacaoModulo { get; set; }
        private OfiContratoRevisaoPecaModulo ofiContratoRevisaoPecaModulo { get; set; }
        private OfiContratoRevisaoServicoModulo ofiContratoRevisaoServicoModulo { get; set; }
        private OfiCategoriaServicoModulo ofiCategoriaServicoModulo { get; set; }
        private OfiServicoSolicitadoExclModulo ofiServicoSolicitadoExclModulo { get; set; }
        /// <summary>
        /// Holds a second OfiContratoRevisaoServicoModulo next to ofiContratoRevisaoServicoModulo.
        /// Both are built with DbContext, so they are separate objects over the same context.
        /// </summary>
        private OfiContratoRevisaoServicoModulo ofiContratoRevisaoServico { get; set; }
        private OfiPecaSolicitadaExclModulo ofiPecaSolicitadaExclModulo { get; set; }
        private OfiFichaPeriodicosModulo ofiFichaPeriodicosModulo { get; set; }
        private FatTipoTransacaoModulo fatTipoTransacaoModulo { get; set; }
        private OfiFormaPagamentoOsModulo ofiFormaPagamentoOsModulo { get; set; }
        private OfiFormaPagamentoModulo ofiFormaPagamentoModulo { get; set; }
        /// <summary>
        /// Unlike its neighbours, this property has the same name as its type, OfiCdtModulo. It is
        /// set in Inicializa like the other fields.
        /// </summary>
        private OfiCdtModulo OfiCdtModulo { get; set; }
        private OfiSecaoModulo ofiSecaoModulo { get; set; }
        private FuncoesGeraisOficinaApplicationModulo funcoesGeraisOficinaApplicationModulo { get; set; }
        private FatDadoAdicionalModulo fatDadoAdicionalModulo { get; set; }
        private PecParametroModulo pecParametroModulo { get; set; }
        private RENNOTIAParametroModulo rennotiaParametroModulo { get; set; }
        private GerParametroPPSModulo gerParametroPPSModulo { get; set; }
        private HonParametroModulo honParametroModulo { get; set; }
        private DRARORORecallRealizadoModulo draroroRecallRealizadoModulo { get; set; }
        private ScaOsEnviarService scaOsEnviarService { get; set; }
        private BeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo { get; set; }
        private AgendaEntregaVeiculosModulo agendaEntregaVeiculosModulo { get; set; }
        private GravaContatoPosVenda gravaContatoPosVenda { get; set; }
        /// <summary>
        /// Twin of ofiProgramacaoOficinaModulo. This one is built with DbContext, while the other
        /// is built without arguments, so only this one sees the caller's open transaction.
        /// </summary>
        private OfiProgramacaoOficinaModulo moduloOfiProgramacaoOficina { get; set; }
        private CacProvidenciaModulo cacProvidenciaModulo { get; set; }
        private EstoqueEcommerceModulo estoqueEcommerceModulo { get; set; }
        private GerDBVersaoModulo gerDBVersaoModulo { get; set; }
        private PecPedidoTransfSimplificadaModulo pecPedidoTransfSimplificadaModulo { get; set; }
        private PecItemEstoqueModulo pecItemEstoqueModulo { get; set; }
        private ScaTipoServicoDescontoServService scaTipoServicoDescontoServService { get; set; }




        #endregion


        #region Construtores

        /// <summary>
        /// Cria a instância da classe propriedade acessadas a partir das classes herdadas
        /// </summary>
        /// <param name="dbContext">Instância do contexto, para usar uma transação passar o dbContext</param>
        protected override void Inicializa(IMelveLinDbContext dbContext = null) {

            // Every helper here is built from the inherited DbContext property, not from the
            // dbContext parameter, which this body never reads. Because the constructor passes
            // dbContext ?? DbContext, the parameter and the property describe the same context
            // whenever one was supplied.
            cacContatoModulo = new CacContatoModulo(DbContext);
            // Built without a context, so client lookups through this helper run apart from the
            // shared DbContext and its transaction.
            fatClienteModulo = new FatClienteModulo();
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            cacParametroModulo = new CacParametroModulo(DbContext);
            cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);
            ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
            ofiServicoOrcamentoModulo = new OfiServicoOrcamentoModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            ofiRateioServicoMecanicoModulo = new OfiRateioServicoMecanicoModulo(DbContext);
            ofiPecaOrcamentoModulo = new OfiPecaOrcamentoModulo(DbContext);
            ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            fatVendedorModulo = new FatVendedorModulo(DbContext);
            // ordemServicoModulo and ofiOrdemServicoModulo (next lines) are distinct helper types,
            // and both get the shared context.
            ordemServicoModulo = new OrdemServicoModulo(DbContext);
            ofiTipoServicoModulo = new OfiTipoServicoModulo();
            // The selection helper receives its own new promo-engine instances, not the
            // beltaroPromoMotorModulo and beltaroPromoMotorAlteraOpcaoModulo fields. All of them
            // share DbContext, but any state held in those objects is not shared with the fields.
            selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(new BeltaroPromoMotorModulo(DbContext), new BeltaroPromoMotorAlteraOpcaoModulo(DbContext), DbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            selKitPecaModulo = new SelKitPecaModulo(DbContext);
            selKitServicoModulo = new SelKitServicoModulo(DbContext);
            agendaEntregaVeiculosModulo = new AgendaEntregaVeiculosModulo(DbContext);
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
            movimentaItemModulo = new MovimentaItemModulo(DbContext);
            formasPagamentoModulo = new FormasPagamentoModulo(DbContext);
            // Both dealership helpers are created one after the other: the first without a
            // context, the second with DbContext. The two are kept in separate fields so that each
            // call can choose whether to join the caller's transaction.
            gerRevendaModulo = new GerRevendaModulo();
            gerRevendaModuloDbContext = new GerRevendaModulo(DbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            ofiPoliticaPrecoModulo = new OfiPoliticaPrecoModulo(DbContext);
            // The fully qualified name fixes the type to the MelveLin.Veiculo.Modulo namespace,
            // whatever the other imported namespaces hold. The helper is built without a context.
            veiModeloModulo = new MelveLin.Veiculo.Modulo.VeiModeloModulo();
            ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            gravaContatoPosVenda = new GravaContatoPosVenda(DbContext);
            // Department lookups go through a context-free instance, so they do not see
            // uncommitted changes made through DbContext.
            gerDepartamentoModulo = new GerDepartamentoModulo();
            norvinoPromoPecaModulo = new NorvinoPromoPecaModulo(DbContext);
            beltaroPromoMotorAlteraOpcaoModulo = new BeltaroPromoMotorAlteraOpcaoModulo(DbContext);
            norvinoPromoServicoModulo = new NorvinoPromoServicoModulo(DbContext);
            beltaroPromoMotorModulo = new BeltaroPromoMotorModulo(DbContext);
            pecKitModulo = new PecKitModulo(DbContext);
            // Built without a context, unlike most of the other attendance and order helpers.
            // Budget operations through this field therefore run outside the shared DbContext.
            ofiOrcamentoModulo = new OfiOrcamentoModulo();
            moduloOfiParametro = new OfiParametroModulo(DbContext);
            // Factory parameter helpers for Renault, VW, parts, RENNOTIA, PPS and Lorneren are created
            // without a context here and below, so they read outside any open transaction.
            renParametroModulo = new RenParametroModulo();

            // A literal null is passed instead of DbContext, so service-order opening through this
            // helper does not join the caller's transaction.
            aberturaOSModulo = new AberturaOSModulo(null);

            vwbParametroModulo = new VwbParametroModulo();

            moduloFuncoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);

            ofiPecaPendenteModulo = new OfiPecaPendenteModulo(DbContext);

            // Built without a context. moduloOfiProgramacaoOficina, built later with DbContext, is
            // the context-bound counterpart.
            ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            ofiServicoModulo = new OfiServicoModulo(DbContext);
            // Contact life-cycle records go through the shared context, so they commit or roll
            // back together with the attendance changes.
            ofiCicloVidaContatoModulo = new OfiCicloVidaContatoModulo(DbContext);

            telParametroModulo = new TelParametroModulo();

            // The cast on null selects the constructor overload that takes IMelveLinDbContext.
            // Without it, a bare null could match more than one constructor. This helper also runs
            // without the shared context.
            compartilhadoPecasCRMModulo = new CompartilhadoPecasCRMModulo((IMelveLinDbContext)null);

            gerAprovacaoModulo = new GerAprovacaoModulo(); //Não tem DbContext

            // The two revision-contract helpers here and below share DbContext. A third instance,
            // ofiContratoRevisaoServico, is created a few lines later.
            ofiContratoRevisaoPecaModulo = new OfiContratoRevisaoPecaModulo(DbContext);

            ofiContratoRevisaoServicoModulo = new OfiContratoRevisaoServicoModulo(DbContext);

            ofiCategoriaServicoModulo = new OfiCategoriaServicoModulo(); //Não tem DbContext

            ofiServicoSolicitadoExclModulo = new OfiServicoSolicitadoExclModulo(DbContext);

            ofiContratoRevisaoServico = new OfiContratoRevisaoServicoModulo(DbContext);

            ofiPecaSolicitadaExclModulo = new OfiPecaSolicitadaExclModulo(DbContext);

            ofiFichaPeriodicosModulo = new OfiFichaPeriodicosModulo(DbContext);

            fatTipoTransacaoModulo = new FatTipoTransacaoModulo(); //Não tem DbContext

            ofiFormaPagamentoOsModulo = new OfiFormaPagamentoOsModulo(DbContext);

            ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo(DbContext);

            // The assignment targets the property OfiCdtModulo; the right-hand side names the type
            // of the same name.
            OfiCdtModulo = new OfiCdtModulo(DbContext);

            ofiSecaoModulo = new OfiSecaoModulo(); // Sem DbContext

            funcoesGeraisOficinaApplicationModulo = new FuncoesGeraisOficinaApplicationModulo(DbContext);

            fatDadoAdicionalModulo = new FatDadoAdicionalModulo(DbContext);

            pecParametroModulo = new PecParametroModulo();

            rennotiaParametroModulo = new RENNOTIAParametroModulo();

            gerParametroPPSModulo = new GerParametroPPSModulo();

            // Like the factory parameter helpers listed above, this one is created without a
            // context.
            honParametroModulo = new HonParametroModulo();

            // Counterpart to ofiProgramacaoOficinaModulo, but bound to DbContext so that its reads
            // see the current transaction.
            moduloOfiProgramacaoOficina = new OfiProgramacaoOficinaModulo(DbContext);

            draroroRecallRealizadoModulo = new DRARORORecallRealizadoModulo(DbContext);

            // Both the factory service-order sender and the recall helper before it share
            // DbContext, so their database work is tied to the caller's transaction.
            scaOsEnviarService = new ScaOsEnviarService(DbContext);

            estoqueEcommerceModulo = new EstoqueEcommerceModulo(DbContext);

            gerDBVersaoModulo = new GerDBVersaoModulo(DbContext);

            // Parts-transfer and stock-item helpers take the shared context, so stock changes made
            // through them roll back with the rest when the caller's transaction fails.
            pecPedidoTransfSimplificadaModulo = new PecPedidoTransfSimplificadaModulo(DbContext);

            pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);

            // The only service in this list built with no arguments at the end of Inicializa. It
            // does not take part in the shared context.
            scaTipoServicoDescontoServService = new ScaTipoServicoDescontoServService();
        }



        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="dbContext">Instância do contexto, para usar uma transação passar o dbContext</param>
        public AtendimentoOficinaModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext) {
            //Inicializa as propriedades da classe
            Inicializa(dbContext ?? DbContext);
        }

        /// <summary>
        /// Método usado nas APIS para verificar se um get é readonly ou não baseado em ser feito usando um commit ou não
        /// </summary>
        /// <returns></returns>
        public IMelveLinDbContext GetDbContext() {
            // Returns the same context object that every DbContext-built helper received in
            // Inicializa. A caller can compare it with its own context, or reuse it, to keep more
            // work in the same unit.
            return DbContext;
        }

        #endregion

        #region Abertura de atendimento

        /// <summary>
        /// The cliente value is copied into four fields: ClienteEmissaoNf, ClienteFaturamento,
        /// ClienteEmissaoNfS and ClienteFaturamentoS. When it is null, all four stay null.
        /// incluirServicoDefault and ValidarParamAutoshop pass through unchanged, with defaults 'S'
        /// and true.
        /// </summary>
        public OfiAtendimento AbrirAtendimento(AbrirAtendimentoRequest request, int? cliente = null, char incluirServicoDefault = 'S', bool ValidarParamAutoshop = true) {
            // Only identification, vehicle, scheduling, opt-in and televendas fields are copied
            // from request. Everything else is fixed: Origem 'O', Situacao Aberto, numeric fields
            // 0, yes/no flags 'N' (MaquinaParada as the string "N") and the rest null.
            // DadosContato is always a new object. If request.DadosContato is null, the
            // null-conditional reads leave FormaContato, TipoContato, SubTipoContato and
            // OrigemTrafego null instead of throwing.
            var requestCompleto = new AbrirAtendimentoCompletoRequest {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                VendedorAgendado = request.VendedorAgendado,
                DescSolicitacao = request.DescSolicitacao,
                IdAgendamentoSB = request.IdAgendamentoSB,
                Modelo = request.Modelo,
                Placa = request.Placa,
                Chassi = request.Chassi,
                AnoFabricacao = request.AnoFabricacao,
                Kilometragem = request.Kilometragem,
                DtaAgendamento = request.DtaAgendamento,
                Observacao = request.Observacao,
                OptInAdNewsSB = request.OptInAdNewsSB,
                OptInDisclamerAdNewsSB = request.OptInDisclamerAdNewsSB,
                OptInFinanceSB = request.OptInFinanceSB,
                OptInDisclamerFinanceSB = request.OptInDisclamerFinanceSB,
                TempoAtendimento = request.TempoAtendimento,
                TipoServicoSB = request.TipoServicoSB,
                Origem = 'O',
                Situacao = OfiAtendimentoSituacao.Aberto,
                Seguradora = null,
                ClienteEmissaoNf = cliente,
                ClienteFaturamento = cliente,
                AnoModelo = 0,
                CodFrota = null,
                Vendedor = 0,
                PoliticaPreco = null,
                Departamento = null,
                NroVirada = 0,
                DtaPrevista = null,
                Condutor = null,
                Destino = null,
                Procedencia = null,
                ValFranquia = 0,
                TipoAtendimento = null,
                Localizacao = null,
                Mecanico = null,
                NomeContato = null,
                Regiao = null,
                MaquinaParada = "N",
                LavarCarro = 'N',
                LevaPecasSubst = 'N',
                ClienteAguarda = 'N',
                SgPadrao = null,
                DepartamentoDebito = null,
                RevendaDebito = null,
                TipoTransacaoInt = null,
                TipoTransacaoExt = null,
                TipoTransacaoGar = null,
                ClienteCondutor = null,
                CodRelacProprietario = null,
                PrecisaTesteRodagem = 'N',
                ClienteEmissaoNfS = cliente,
                ClienteFaturamentoS = cliente,
                DepartamentoFranquiaPecas = null,
                DepartamentoFranquiaOficina = null,
                ColaboracaoVenda = 'N',
                OficDedicadaAtendCampo = 'N',
                DtaValidade = null,
                AgendamentoInspecao = 'N',
                VeiculoRebocado = 'N',
                MunServExt = null,
                TipoLogradouroLocalServico = null,
                LogradouroLocalServico = null,
                NroLocalServico = null,
                ComplementoLocalServico = null,
                BairroLocalServico = null,
                MunicipioLocalServico = null,
                UfLocalServico = null,
                CepLocalServico = null,
                TeleVendas = request.TeleVendas,
                DadosContato = new CacDadosContatoModel() {
                    FormaContato = request.DadosContato?.FormaContato,
                    TipoContato = request.DadosContato?.TipoContato,
                    SubTipoContato = request.DadosContato?.SubTipoContato,
                    OrigemTrafego = request.DadosContato?.OrigemTrafego
                }
            };

            // request.TipoAtendimento is passed as its own argument, not set on requestCompleto,
            // whose TipoAtendimento stays null. The final argument is always false on this path.
            // For example, cliente 10 gives 10 in all four client fields of the complete request.
            return AbrirAtendimento(requestCompleto, cliente, incluirServicoDefault, ValidarParamAutoshop, request.TipoAtendimento, false);
        }
        #endregion
    }
}
