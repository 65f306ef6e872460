/*
 * Opens and configures a service order. It builds a set of helper modules that all share one
 * database context, and answers the screen-initialization request with a model of boolean flags.
 * The flags come from the dealer record, the factory parameters, the user's permissions, a
 * product-release check and workshop parameters. The constructor must run before any other member,
 * because it creates every helper the methods rely on. Each flag is computed on its own, so
 * changing one rule does not affect the others.
 */
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Valvivia.Modulo;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.Zentemex.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Mobile.Modulo;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        /// <summary>
        /// Helper modules are created in the constructor chain and stay for the lifetime of this
        /// instance.
        /// </summary>
        private OfiAtendimentoModulo ofiAtendimentoModulo { get; set; }
        private FuncoesGerais funcoesGerais { get; set; }
        private FuncoesGeraisOficinaModulo funcoesGeraisOficina { get; set; }
        private FatClienteModulo moduloFatCliente { get; set; }
        private OfiMecanicoModulo moduloMecanico { get; set; }
        private OfiParametroModulo moduloOfiParametro { get; set; }
        private OfiPecaSolicitadaModulo moduloOfiPecaSolicitada { get; set; }
        private OfiFichaSeguimentoModulo moduloOfiFichaSeguimento { get; set; }
        private OfiProgramacaoOficinaModulo moduloOfiProgramacaoOficina { get; set; }
        private OfiSolicitacaoModulo moduloOfiSolicitacao { get; set; }
        private OfiServicoSolicitadoModulo moduloOfiServicoSolicitado { get; set; }
        private MovimentaItemModulo moduloMovimentaItem { get; set; }
        private OfiServicoOSModulo ofiServicoOSModulo { get; set; }
        private OfiOrdemServicoModulo ofiOrdemServicoModulo { get; set; }
        private CacContatoModulo cacContatoModulo { get; set; }
        private CacParametroModulo cacParametroModulo { get; set; }
        private MobCheckinModulo mobCheckinModulo { get; set; }
        private GerEmpresaModulo gerEmpresaModulo { get; set; }
        private GerRevendaModulo gerRevendaModulo { get; set; }
        private MobileAssinaturaOrdemServicoModulo mobileAssinaturaOrdemServicoModulo { get; set; }
        private OfiOrcamentoModulo ofiOrcamentoModulo { get; set; }
        private SelPecaPaiSelectionModulo selPecaPaiSelectionModulo { get; set; }
        private BeltaroPromoMotorModulo beltaroPromoMotor { get; set; }
        private OfiSolicitacaoModulo ofiSolicitacaoModulo { get; set; }
        private OfiAtendimentoObsModulo ofiAtendimentoObsModulo { get; set; }


        /// <summary>
        /// These mutable fields hold per-instance state for the partial class. Separate calls on
        /// the same instance share these values.
        /// </summary>
        private Int32 Situacao;
        private decimal QtdAlocada;
        public Boolean DigitaDesLivre;
        public Boolean AtendimentoRapido;
        private Double ValorStaticoVeiculo;
        private Boolean AguardandoAprovacao;
        private int PrimeiroDigitoOS;
        private Boolean PrimeiraOs;
        private Boolean GravaContinuacao;
        private readonly String ObservacaoPendente;
        private readonly String FonteFornecedora;
        private readonly Boolean usaIntegracaoSAP;
        private int NroOS;
        /// <summary>
        /// Starts as "N" until some code sets it otherwise.
        /// </summary>
        public string GeraNFVeiculoOS = "N";
        private string TipoRevisaoServico = "";


        /// <summary>
        /// The dbContext is handed to the base class first. The base class exposes it as DbContext,
        /// which every helper below receives.
        /// </summary>
        public AberturaOSModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            // Inicializa runs before the three modules below are created. Those three modules are
            // therefore still null while Inicializa executes.
            Inicializa(dbContext);

            ofiOrcamentoModulo = new OfiOrcamentoModulo(DbContext);

            beltaroPromoMotor = new BeltaroPromoMotorModulo(DbContext);

            selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(
                (IBeltaroPromoMotorModulo)beltaroPromoMotor,
                (IBeltaroPromoMotorAlteraOpcaoModulo)new BeltaroPromoMotorAlteraOpcaoModulo(DbContext),
                DbContext
            );
        }

        /// <summary>
        /// This reads the DbContext property rather than the dbContext parameter. The helpers
        /// therefore get the context the base constructor stored.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            // This is the only helper built without the shared context.
            ofiAtendimentoModulo = new OfiAtendimentoModulo();
            funcoesGerais = new FuncoesGerais(DbContext);
            moduloMecanico = new OfiMecanicoModulo(DbContext);
            moduloOfiParametro = new OfiParametroModulo(DbContext);
            funcoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);
            moduloOfiFichaSeguimento = new OfiFichaSeguimentoModulo(DbContext);
            moduloOfiSolicitacao = new OfiSolicitacaoModulo(DbContext);
            moduloMovimentaItem = new MovimentaItemModulo(DbContext);
            moduloOfiPecaSolicitada = new OfiPecaSolicitadaModulo(DbContext);
            moduloOfiServicoSolicitado = new OfiServicoSolicitadoModulo(DbContext);
            moduloOfiProgramacaoOficina = new OfiProgramacaoOficinaModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            cacParametroModulo = new CacParametroModulo(DbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            cacContatoModulo = new CacContatoModulo(DbContext);
            mobCheckinModulo = new MobCheckinModulo(DbContext);
            gerEmpresaModulo = new GerEmpresaModulo(DbContext);
            gerRevendaModulo = new GerRevendaModulo(DbContext);
            mobileAssinaturaOrdemServicoModulo = new MobileAssinaturaOrdemServicoModulo(DbContext);
            moduloFatCliente = new FatClienteModulo(DbContext);
            this.ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            ofiAtendimentoObsModulo = new OfiAtendimentoObsModulo(DbContext);
        }

        /// <summary>
        /// The revenda record is dereferenced without a null check, so a missing empresa/revenda
        /// pair throws before any flag is built. The factory parameters may be null.
        /// </summary>
        public InicializaTelaAberturaOsModel InicializaTela(int empresa, int revenda, int usuario)
        {
            var gerRevenda = gerRevendaModulo.ObterGerRevenda(empresa, revenda);
            var parametrosFabrica = new RenParametroModulo().ObterRenParametro(empresa,revenda);

            return new InicializaTelaAberturaOsModel()
            {
                MotivoRetrabalho = new HonParametroModulo().UtilizaMyLorneren(empresa, revenda) || CNPMarcas.VerificaMarca(gerRevenda.Marca, "RENNOTIA"),
                Kmhr = CNPMarcas.VerificaMarca(gerRevenda.Marca, "RENNOTIA") && (gerRevenda.TipoMarca == 'C'),
                Renault = CNPMarcas.VerificaMarca(gerRevenda.Marca, "RENA"),
                NroVirada = funcoesGerais.PermissaoFuncao(usuario, (int)PermissoesEnum.CONTROLE_QUILOMETRAGEM_BOTAO_NROVIRADA),
                Lorneren = CNPMarcas.VerificaMarca(gerRevenda.Marca, "HOND"),
                AbaOficinaTecnica = gerRevenda.RevendaMontadora.GetValueOrDefault() == 'S',
                AbaVw = CNPMarcas.VerificaMarca(gerRevenda.Marca, "VW") && gerRevenda.TipoMarca == 'A' || CNPMarcas.VerificaMarca(gerRevenda.Marca, "VALVIVIA"),
                CertificacaoVw = CNPMarcas.VerificaMarca(gerRevenda.Marca, "VW"),
                TipoMarcaQt = gerRevenda.TipoMarca == 'Q' || gerRevenda.TipoMarca == 'T',
                IncluirExcluir = funcoesGerais.PermissaoFuncao(usuario, (int)PermissoesEnum.GESTAO_OFICINA_ABERTURA_OS),
                Cmm = ChaveMelveLinModulo.ProdutoLiberado(empresa, "CMM", false),
                Icm = CNPMarcas.VerificaMarca(gerRevenda.Marca, "RENA") && parametrosFabrica != null && parametrosFabrica.UtilizaConsultaIcm == 'S',
                AbaLanreria = new LanreriaParametroModulo().ValidaUtilizaIntegracaoCrm(empresa, revenda) && (CNPMarcas.VerificaMarca(gerRevenda.Marca, "RALRETOR") || CNPMarcas.VerificaMarca(gerRevenda.Marca, "CHRY") || CNPMarcas.VerificaMarca(gerRevenda.Marca, "VW") || CNPMarcas.VerificaMarca(gerRevenda.Marca, "JEEP")),
                Expresso = CNPMarcas.VerificaMarca(gerRevenda.Marca, "JEEP") || CNPMarcas.VerificaMarca(gerRevenda.Marca, "CHRY"),
                DepartamnetoOutraRevenda = funcoesGerais.PermissaoFuncao(usuario, (int)PermissoesEnum.GESTAO_OFICINA_ABERTURA_OS_ABRIR_OS_DOS_ITENS_DE_OUTRAS_REVENDAS),
                PropostaFil = moduloOfiParametro.ObterParametroOficina(empresa, revenda, "ATEND_AUTOMATICO") == "S" && CNPMarcas.VerificaMarca(gerRevenda.Marca, "TOYO"),
                VeiculoDrabetix = CNPMarcas.VerificaMarca(gerRevenda.Marca, "NISS") && new NisParametroModulo().UtilizaDrabetixDi(empresa, revenda),
                RecallDrabetix = CNPMarcas.VerificaMarca(gerRevenda.Marca, "NISS"),
                Scania = CNPMarcas.VerificaMarca(gerRevenda.Marca, "SCA")
            };
        }
    }
}
