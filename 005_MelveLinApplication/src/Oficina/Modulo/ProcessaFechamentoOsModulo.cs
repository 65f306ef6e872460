/*
 * Closes one service type of a workshop service order inside a database transaction.
 * ProcessaFechamentoOS stores the request and either joins the caller's transaction or opens its
 * own. It then loads parameters and runs a chain of checks that throw on failure. It totals the
 * order items and taxes into instance fields, and then calls a sequence of recording steps, the
 * first of which is GravaFormaPagamento, which reads those fields. Request, Parametros,
 * DbTransaction and the totals are per-call instance state shared by every step, so they must be
 * set in the order ProcessaFechamentoOS follows, and one instance should run only one close at a
 * time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.DTO.Interfaces;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Faturamento.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Services;
using MelveLin.Application.Oficina.Services;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Pecas.Compartilhado.Modulos;
using System.Diagnostics;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        #region [ Propriedades ]

        /// <summary>
        /// Collaborating modules are built once in the constructor; the ones constructed with
        /// DbContext receive the same context as this instance.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly OfiIndustrializacaoModulo ofiIndustrializacaoModulo;
        private readonly OfiIndRefModulo ofiIndRefModulo;

        private readonly AtendimentoBalcaoModulo atendimentoBalcao;

        private readonly FatFrenteCaixaModulo fatFrenteCaixaModulo;

        private readonly UsuariosModulo usuariosModulo;
        private readonly FuncoesGeraisOficinaModulo funcoesGeraisOficina;
        private readonly OfiServicoOSModulo ofiServicoOSModulo;
        private readonly OfiMecanicoModulo ofiMecanicoModulo;
        private readonly OfiParametroModulo ofiParametroModulo;

        private readonly ConfiguraRomaneioModulo configuraRomaneioModulo;
        private readonly GerAprovacaoModulo gerAprovacaoModulo;
        private readonly OfiCdtModulo ofiCdtModulo;
        private readonly PecKitModulo pecKitModulo;
        private readonly InformacoesAdicionaisModulo informacoesAdicionais;

        private readonly BeltaroPromoMotorModulo beltaroPromoMotorModulo;
        private readonly OfiAtendimentoModulo atendimentoOficina;
        private readonly OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo;

        private readonly FechamentoOSService fechamentoOSService;

        /// <summary>
        /// Transaction used by every step of a close: either opened in ProcessaFechamentoOS or
        /// supplied by the caller, and committed or rolled back here only when it was opened here.
        /// </summary>
        private DbTransaction DbTransaction { get; set; }
        /// <summary>
        /// Request of the close in progress; the shortcut properties below read through it, so it
        /// has to be assigned before any of them is touched.
        /// </summary>
        private ProcessaFechamentoOsRequest Request;
        /// <summary>
        /// Read by TransacaoNF, PvConsumidorFinalOSG and ClienteEmissaoNFAnterior, so it must be
        /// loaded before those are read or they throw NullReferenceException.
        /// </summary>
        private FechaOsParametrosModel Parametros { get; set; }

        private int Empresa { get { return Request.Empresa; } }
        private int Revenda { get { return Request.Revenda; } }
        private int NroOs { get { return Request.NroOs; } }
        private long Contato { get { return Request.Contato; } }
        private char TipoServicoOs { get { return Request.TipoServicoOs; } }
        /// <summary>
        /// These four client shortcuts use .Value and throw InvalidOperationException when the
        /// request field is null; ClienteEmissaoNFAnterior instead falls back to 0.
        /// </summary>
        private int ClienteNf { get { return Request.ClienteNf.Value; } }
        private int ClienteFaturamento { get { return Request.ClienteFaturamento.Value; } }
        private int ClienteNfSer { get { return Request.ClienteNfSer.Value; } }
        private int ClienteFaturamentoServ { get { return Request.ClienteFaturamentoServico.Value; } }
        /// <summary>
        /// Walks Parametros.Impostos.FatTipoTransacao without null checks, so every link must be
        /// present.
        /// </summary>
        private string TransacaoNF { get { return Parametros.Impostos.FatTipoTransacao.TipoTransacao; } }
        private int Usuario { get { return Request.Usuario; } }

        public decimal TotServicos { get; set; }
        public decimal TotPecas { get; set; }
        public decimal? TotBrutoServicos { get; set; }
        public decimal? TotBrutoPecas { get; set; }

        public decimal TotGeral { get; set; }
        public char? ImprimeServicoNF { get; set; }
        private bool ImprimeNFSeparada { get; set; }
        public bool ImprimeNFSeparadaGar { get; set; }
        public char? TipoIndustrializacao { get; set; }

        public decimal? BasePCCCSLL { get; set; }
        public decimal? ValPISST { get; set; }
        public decimal? ValCOFINSST { get; set; }
        public decimal? ValCSLL { get; set; }
        public decimal? ValICMSComoDesconto { get; set; }

        public decimal TotIcmsComoDesconto { get; set; }
        public decimal TotBaseInssRetido { get; set; }
        public decimal TotInssRetido { get; set; }
        public double? PctISSQNFM { get; set; }
        public int? CEPLocalServicoFM { get; set; }
        public double? PctBaseINSSFM { get; set; }
        public decimal? BaseINSSFM { get; set; }
        public int? CodigoPagtoIRReinf { get; set; }
        public int? CodigoPagtoPCCReinf { get; set; }
        public bool ImprimeNFSeparadaRev { get; set; }
        public List<int> ContatosOSSelec { get; set; }
        public DateTime? DataNotaGarantiaDL { get; set; }
        public long? NotaGarantiaDL { get; set; }
        public DateTime? DataRecGarantia { get; set; }
        public bool DescontoIncondicional { get; set; }
        public long? NotaRecGarantia { get; set; }
        public char? CondicaoPagDiferente { get; set; }
        public char? CalcularICMSSTBruto { get; set; }
        public char? ICMSDESONERADODESCONTADONOTA { get { return Request.DescontarValorICMSDesoneradoNota; } }
        public char? Seguradora { get; set; }
        public decimal TotPctPcc { get; set; }
        public decimal TotPccPecas { get; set; }
        public decimal TotPccServicos { get; set; }
        public decimal TotPCCCSLL { get; set; }
        public decimal TotPCCPisCofinsST { get; set; }

        public decimal TotIssRetido { get; set; }

        public decimal TotBaseIssRetido { get; set; }

        public decimal BasePccPisCofinsSt { get; set; }
        public decimal BasePccPisCofinsStTg { get; set; }

        public decimal PvTotICMSRetido { get; set; }
        public decimal PvTotBaseICMSRetido { get; set; }
        public decimal PvBaseFCPST { get; set; }
        public decimal PvVlrFCPST { get; set; }
        public decimal PvFCPST { get; set; }

        public decimal PvTotICMSRetidoNaoSoma { get; set; }

        private char? PvConsumidorFinal;
        /// <summary>
        /// Null-conditional access yields null when the order record is absent, instead of
        /// throwing.
        /// </summary>
        private char? PvConsumidorFinalOSG { get { return Parametros.OrdemServico?.ConsumidorFinal; } }
        private string PvUFCliente;
        private int PvIndicadorPresenca;

        /// <summary>
        /// With no attendance record, the request's NF client is used, and 0 when that is null too;
        /// otherwise the attendance's ClienteEmissaoNf wins even if the request has a client.
        /// </summary>
        public int ClienteEmissaoNFAnterior
        {
            get
            {
                if (Parametros.Atendimento == null)
                {
                    return Request.ClienteNf.GetValueOrDefault(0);
                }
                return Parametros.Atendimento.ClienteEmissaoNf;
            }
        }

        private bool PossuiServicoInterno;
        private List<FechaOsPecasOsModel> PecasOs { get; set; }
        private List<FechaOsServicosOsModel> ServicosOs { get; set; }

        private decimal PerDescontoMo { get; set; }
        private decimal ValDescontoMo { get; set; }
        private decimal PerDescontoPeca { get; set; }
        private decimal ValDescontoPeca { get; set; }
        private decimal PvTotalIR { get; set; }
        private decimal PvValICMSComoDesconto { get; set; }
        /// <summary>
        /// True only for 'S'; null or any other character gives false, while
        /// ICMSDESONERADODESCONTADONOTA exposes the raw character.
        /// </summary>
        private bool DescontarValorICMSDesoneradoNota { get { return Request.DescontarValorICMSDesoneradoNota == 'S'; } }

        #region Beltaro Promo Motor

        private decimal PerDescontoMoBeltaroPromo { get; set; }
        private decimal PerDescontoMoTotal { get; set; }
        private decimal ValDescontoMoBeltaroPromo { get; set; }

        private decimal PerDescontoPecaBeltaroPromo { get; set; }
        private decimal PerDescontoPecaTotal { get; set; }
        private decimal ValDescontoPecaBeltaroPromo { get; set; }
        #endregion

        /// <summary>
        /// For maintenance-contract requests (ScaContratoManutencao 'S'), the request number is
        /// appended: type 'G' with NroSolicitacao 12 gives "G12"; a null flag counts as 'N' and
        /// yields just "G".
        /// </summary>
        private string TipoServicoOsString
        {
            get
            {
                if (Request.ScaContratoManutencao.GetValueOrDefault('N') == 'S')
                {
                    return $"{Request.TipoServicoOs}{Request.NroSolicitacao}";
                }

                return Request.TipoServicoOs.ToString();
            }
        }

        private decimal PvTot_Aux_Servicos { get; set; }
        private decimal PvTot_Aux_Pecas { get; set; }
        private decimal TotPecasPN { get; set; }
        private decimal TotPecasST { get; set; }

        private decimal ValRetencaoPisCofinsPecas { get; set; }

        #endregion [ Propriedades ]

        #region [ Construtores ]

        /// <summary>
        /// Passes a null context to the other constructor, which hands it to the base class.
        /// </summary>
        public ProcessaFechamentoOsModulo() : this(null) { }

        /// <summary>
        /// DbContext is read after the base constructor has run, so the modules created with it get
        /// the context the base class exposes.
        /// </summary>
        public ProcessaFechamentoOsModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            ofiIndustrializacaoModulo = new OfiIndustrializacaoModulo(DbContext);
            ofiIndRefModulo = new OfiIndRefModulo(DbContext);
            fatFrenteCaixaModulo = new FatFrenteCaixaModulo(DbContext);
            atendimentoBalcao = new AtendimentoBalcaoModulo();
            funcoesGerais = new FuncoesGerais();
            usuariosModulo = new UsuariosModulo();
            funcoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);  
            ofiMecanicoModulo = new OfiMecanicoModulo();
            ofiParametroModulo = new OfiParametroModulo();
            gerAprovacaoModulo = new GerAprovacaoModulo(DbContext);
            configuraRomaneioModulo = new ConfiguraRomaneioModulo(DbContext);
            ofiCdtModulo = new OfiCdtModulo(DbContext);
            pecKitModulo = new PecKitModulo(DbContext);
            informacoesAdicionais = new InformacoesAdicionaisModulo();
            beltaroPromoMotorModulo = new BeltaroPromoMotorModulo(DbContext);
            atendimentoOficina = new OfiAtendimentoModulo(DbContext);
            ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            fechamentoOSService = new FechamentoOSService(DbContext);
        }

        #endregion [ Construtores ]

        #region [ Encerra Ordem de Servico ]

        /// <summary>
        /// O.S.: 1.622.224/CG.ANALÍTICO/CHAMADO: 47491 – Tratamento de valores do fechamento da O.S.
        /// <para> Label e descrição do campo também retirados para evitar dúvidas do usuário. Adicionar mais uma, quantidade de serviços</para>
        /// <para>DESC INTEGRITY ORACLE -> PRC_UPDATE_OS_FECHA_PGTO</para>
        /// </summary>
        /// <param name="Request"></param>
        /// <param name="Transaction"></param>
        public void ProcessaFechamentoOS(ProcessaFechamentoOsRequest Request, bool encerramentoAutoshop, DbTransaction Transaction = null)
        {
            // Assigned first because the Empresa, Revenda, NroOs and client shortcuts all read
            // this field.
            this.Request = Request;
            bool isTransactionLocal = false;

            // A null transaction means this call owns the unit of work; the isTransactionLocal
            // flag later decides whether commit and rollback happen here or are left to the
            // caller.
            if (Transaction == null)
            {
                DbTransaction = DbContext.BeginTrasaction();
                isTransactionLocal = true;
            }
            else
            {
                DbTransaction = Transaction;
            }

            try
            {
                // Runs before any check because the validations below dereference Parametros.
                ObterParametros(false);

                // An open CDT entry aborts with HTTP status 412 (PreconditionFailed); that is not
                // 500, so the catch rethrows it unchanged.
                if (ofiCdtModulo.TemCDTAberto(Request.Empresa, Request.Revenda, Request.NroOs, DbTransaction))
                {
                    throw new BeltaroException("Não foi possível encerrar a OS. Existem serviços pendentes de apontamento no CDT", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
                }

                ValidaPecaPendenteAprovacao();

                // An already-sent service type is reported before the cashier check; a missing
                // revenue user record and a user without a cashier give the same error 2066.
                if (EnviadaFrenteCaixa())
                {
                    throw new BeltaroParametrosRequestInvalidos("Tipo de serviço já enviado para o frente de caixa");
                }
                else if (Parametros.UsuarioRevenda == null || !Parametros.UsuarioRevenda.Caixa.HasValue)
                {
                    throw new BeltaroParametrosRequestInvalidos("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].");
                }

                ofiOrdemServicoModulo.FaltaNotaDevolucaoPecas(Empresa, Revenda, Contato, TipoServicoOsString, DbTransaction);
                ofiOrdemServicoModulo.TemServicoSemDescricao(Empresa, Revenda, NroOs, DbTransaction);

                funcoesGeraisOficina.ReprocessaTipoServico(Empresa, Revenda, NroOs, DbTransaction);

                PvUFCliente = Parametros.Cliente.Uf;

                VerificaDadosAdicionais();
                VerificaObservacaoAdicional();
                ValidarDepartamentoCentroCusto();

                // Items are fetched once and reused for the permission check, zero-value check,
                // totals, quantity check and the packing-list decision below.
                List<FechaOsItensOsModel> itensOSLotes = ObterItensOs(false, 0);

                // Any service item ('S') requires the user to hold permission for function 474;
                // orders with only parts skip this check.
                if ((itensOSLotes.Where(x => x.Tipo == 'S').ToList().Select(x => x).Count() > 0) && !funcoesGerais.PermissaoFuncao(Request.Usuario, 474))
                {
                    throw new BeltaroParametrosRequestInvalidos(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 474));
                }

                //Dispara exception caso encontre um item da OS com valor zero, somente quando o parâmetro está ativo.
                bool existeItemZerado = itensOSLotes.Where(x => x.ValTotal <= 0).ToList().Select(x => x).Count() > 0;
                // ValTotal <= 0 counts as zeroed, so a negative item total also blocks when the
                // parameter is 'S'.
                if (Parametros.Oficina.BloquearOsZerada == 'S' && existeItemZerado)
                {
                    throw new BeltaroParametrosRequestInvalidos("Existem peças ou serviços com valor total zerado. Não será possível processar o encerramento da O.S devido a marcação do parâmetro [Bloquear encerramento da O.S quando a mesma possuir o total de peças/serviços com valor zerado] em Oficina - Parâmetros - Módulo, aba [O.S], subaba [Bloqueios], subaba [Bloqueios 2].");
                }

                // Type 'F' uses the franchise value alone; type 'I' sums only part items with no
                // franchise deduction; any other type sums all items minus both franchises, e.g.
                // parts 300 + services 200 − (50 + 20) = 430.
                if (TipoServicoOs == 'F')
                {
                    TotGeral = Parametros.OrdemServico.ValFranquia;
                }
                else
                {
                    TotGeral = TipoServicoOs == 'I' ? itensOSLotes.Where(x => x.Tipo == 'P').Sum(x => x.ValTotal) : itensOSLotes.Select(x => x).Sum(x => x.ValTotal) - (Parametros.OrdemServico.ValFranquiaPecas + Parametros.OrdemServico.ValFranquiaServicos);
                }

                // Gross totals take every item of each kind regardless of service type;
                // GravaFormaPagamento later deducts franchises and retentions from them.
                TotBrutoPecas = itensOSLotes.Where(x => x.Tipo == 'P').Sum(x => x.ValTotal);
                TotBrutoServicos = itensOSLotes.Where(x => x.Tipo == 'S').Sum(x => x.ValTotal);

                //Faz o calculo dos impostos, caso o cliente seja diferente e calcula caso seja maior que zero
                MelveLin.DTO.Results.Oficina.OrdemServico.DadosImpostosFechamentoOSResult impostos = CalculaImpostosFechamentoOs();
                // Adds IPI, retained ICMS and FCP-ST and subtracts PCC, retained ISS, retained
                // INSS and IR Reinf, rounding the net to 2 places: 430 + (10 + 5 + 1 − 4 − 3 − 2 −
                // 1) = 436.
                TotGeral += ((impostos.ValIpi + impostos.ValIcmsRetido + impostos.ValFcpSt) - impostos.ValPcc - impostos.ValIssRetido - impostos.ValInssRetido - impostos.ValIrReinf).Arredonda(2);

                ValidaMotivoICMSDesonerado();

                // Checked after taxes, so retentions larger than the items make the total
                // negative; exactly zero still passes.
                if (TotGeral < 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Total da O.S. negativo. Não é possível enviar para o frente de caixa.");
                }

                //Request 00000000000001652498 - BugTracker 201612047 - Está sendo feito para o caso de alguém devolver o item de uma OS e tentar enviar para o frente de caixa
                if (itensOSLotes.Where(x => x.Qtde <= 0).ToList().Select(x => x).Count() > 0)
                {
                    // Any item with quantity zero or less aborts, even if every value check above
                    // passed.
                    throw new BeltaroParametrosRequestInvalidos("A O.S. possui itens devolvidos com valor diferente ou seção diferente da requisição. Verifique itens marcados.");
                }

                // When the revenue parameter is 'S', the billing and NF clients for parts and for
                // services are each validated; the NF client is checked only when it differs from
                // the billing client, to avoid validating the same code twice.
                if (Parametros.Revenda.BloqClienteOutros == 'S')
                {
                    //Valida Cliente Faturamento mesmo que está no ProcessaFechamentoOs
                    ObrigaClienteOutros(ClienteFaturamento);
                    if (ClienteFaturamento != ClienteNf)
                    {
                        ObrigaClienteOutros(ClienteNf);
                    }
                    ObrigaClienteOutros(ClienteFaturamentoServ);
                    if (ClienteFaturamentoServ != ClienteNfSer)
                    {
                        ObrigaClienteOutros(ClienteNfSer);
                    }
                }

                VerificaCFOPeNCMItens();
                VerificaCFOPServicos();
                // From here the sequence mixes checks and recording steps; a throw from any of
                // them reaches the catch, which undoes work only when the transaction is local.
                EncerraServicos();
                ValidaBeltaroPromo();
                VerificaQuantEstoqueZero();
                VerificaQuantTransfSimplificada();
                VerificaPagamentoOs();

                // The packing-list check runs only when at least one part item ('P') exists.
                if (itensOSLotes.Where(x => x.Tipo == 'P').Count() > 0)
                {
                    VerificaRomaneioPecas();
                }

                VerificaFranquia();
                // Must follow the total and tax calculation because the payment model is built
                // from TotGeral, the gross totals and the impostos result.
                GravaFormaPagamento(impostos);
                EnviaParaFrenteCaixa();
                AtualizaSituacaoTipoServicoNaOS();
                // Mechanic recording on services happens only for autoshop closes.
                if (encerramentoAutoshop)
                {
                    GravaMecanicoServicos();
                }
                AtualizaStatusBeltaroPromo();

                // With a caller-supplied transaction nothing is committed here; the caller
                // decides.
                if (isTransactionLocal)
                {
                    DbContext.CommitTransaction(DbTransaction);
                }
            }
            catch (Exception ex)
            {
                // A caller-owned transaction is left open for the caller to roll back.
                if (isTransactionLocal)
                {
                    DbContext.RollbackTransaction(DbTransaction);
                }

                //Caso o Status Code seja 500 devemos lancar uma BeltaroException e melhorar o texto
                if (ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex).StatusCode == 500)
                {
                    // Errors mapped to status 500 are wrapped with a generic close-failure
                    // message, keeping the original as inner exception; other statuses are
                    // rethrown with throw, which preserves their stack trace.
                    throw new BeltaroException(ex, "Erro ao fazer fechamento da O.S.", ex.Message, new StackTrace(true));
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Net services = gross services − (service franchise + TotPccServicos + retained ISS +
        /// TotInssRetido), e.g. 200 − (20 + 4 + 3 + 2) = 171; net parts subtracts part franchise,
        /// TotPccPecas, PvTotalIR, PvValICMSComoDesconto and ValRetencaoPisCofinsPecas from gross
        /// parts.
        /// </summary>
        private void GravaFormaPagamento(MelveLin.DTO.Results.Oficina.OrdemServico.DadosImpostosFechamentoOSResult impostos) {
            // PossuiServicoInterno is passed by ref, so this call can change the field.
            FechaOsOrdemProducaoModel dadosOrdemProducao = ObterDadosOrdemProducao(Empresa, Revenda, NroOs, TipoServicoOs, ref PossuiServicoInterno);
            // A non-positive default industrialization condition is sent as null,
            // CondicaoPagDiferente defaults to 'N', and TipoIndustrializacao is cast from char to
            // its character code ('R' becomes 82); the recap, reimbursement and replacement fields
            // are fixed to null or zero here.
            var gravaFormaPagto = new GravaFormaPagtoModel()
            {
                ValorTotal = TotGeral,
                ValorServicos = TotBrutoServicos.GetValueOrDefault() - (Parametros.OrdemServico.ValFranquiaServicos + TotPccServicos + impostos.ValIssRetido + TotInssRetido),
                ValorPecas = TotBrutoPecas.GetValueOrDefault() - (Parametros.OrdemServico.ValFranquiaPecas + TotPccPecas + PvTotalIR + PvValICMSComoDesconto + ValRetencaoPisCofinsPecas),
                ValIssRetido = impostos.ValIssRetido,
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Parametros = Parametros.Oficina,
                ParametrosRevenda = Parametros.Revenda,
                NroOs = NroOs,
                PvNroOS = NroOs.ToString(),
                ImprimeNFSeparada = ImprimeNFSeparada,
                CondicaopagDiferente = CondicaoPagDiferente.GetValueOrDefault('N'),
                PbEncerrarOSPorSolicitacao = false,
                PbGarantiaRenault = false,
                PbListSolicitacoesFechamento = null,
                PbTipoServicoOSNroSol = null,
                PvCondicaoPadraoInd = dadosOrdemProducao.CondicaoPadraoInd <= 0 ? default(int?) : dadosOrdemProducao.CondicaoPadraoInd,
                PvCondicaoPgtoPecasRecapagem = default(int?),
                PvCondicaoPgtoServicosRecapagem = default(int?),
                PvFCPST = PvFCPST,
                PvImprimeServicoNF = ImprimeServicoNF,
                PvTipoIndustrializacao = (int?)TipoIndustrializacao,
                PvTotICMSRetido = impostos.ValIcmsRetido,
                PvValReembolsoPN = 0,
                PvValReembolsoST = 0,
                PvValReposicaoPN = 0,
                PvValReposicaoST = 0,
                TipoServicoOS = TipoServicoOs.ToString(),
                TotPecasPn = TotPecasPN,
                TotPecasSt = TotPecasST
            };
            // Persists with the same transaction, so a later failure in ProcessaFechamentoOS rolls
            // this write back when the transaction is local.
            fechamentoOSService.GravaFormaPagto(gravaFormaPagto, DbTransaction);
        }

        #endregion [ Encerra Ordem de Servico ]

        #region [ Validações ]

        /// <summary>
        /// Request: BugTracker 20171326
        /// <para>Valida se o item tota em estoque ao fechar a OS. Caso não tenha, disparar exeção informando o item que não tem em estoque.</para>
        /// <para>DESC INTEGRITY ORACLE -> PRC_VALIDA_QUAN_ESTOQUE_ZERO</para>
        /// </summary>
        private void VerificaQuantEstoqueZero()
        {
            // Filters by company, revenue and contact, not by order number; any returned
            // requested-part row blocks the close.
            if (ofiPecaSolicitadaModulo.ObterListaPecaSolicitado(new OfiPecaSolicitadaBaseModel() {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato
            }, DbTransaction).Count > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço possui itens com alocação pendente (sem estoque quando incluídos).");
            }
        }

        /// <summary>
        /// DESC INTEGRITY ORACLE -> PRC_VALIDA_QUAN_TRANSF_SIMPLIF
        /// </summary>
        private void VerificaQuantTransfSimplificada()
        {
            // Same filter as the stock check but on the transfer list; a single pending transfer
            // row blocks the close.
            if (ofiPecaSolicitadaModulo.ObterListaPecaSolicitadoTransferencia(new OfiPecaSolicitadaBaseModel() {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato
            }, DbTransaction).Count > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Ordem de Serviço possui itens com transferência pendente.");
            }
        }
        #endregion
    }
}
