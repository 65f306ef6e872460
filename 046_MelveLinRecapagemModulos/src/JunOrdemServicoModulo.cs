/*
 * Handles service orders for tyre retreading through the workshop modules: it opens an order with
 * its contact, attendance and requests, adds service and part lines to it, finds an order already
 * open today, and cancels an order by undoing its lines. The constructor reads the company and
 * branch parameter record once into Parametros. That record supplies the default chassis, service
 * types, order category and default service that the methods rely on. Each public method takes an
 * optional DbTransaction and hands it on to the module and database calls, so a caller can run a
 * whole sequence in one transaction. The usual order is GravaOS, or RetornaOSAbertaDoDia to reuse
 * an order, then GravaServicoSolicitadoOS and GravaPecaSolicitadaOS with the numbers returned
 * through ref, and CancelaOS to undo an order.
 */
using MelveLin.Application.Oficina.Modulo;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using System.Data.Common;

using static MelveLin.Utils.CNPComponentes.CNPUtils;
using static MelveLin.Utils.CNPComponentes.DateTimeExtensions;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Coordinates many workshop, sales, CRM and stock modules for one company, branch and user,
    /// fixed at construction. Every module shares the same DbContext, so their reads and writes go
    /// through one context.
    /// </summary>
    public class JunOrdemServicoModulo : BaseModulo
    {
        // Dados básicos
        private readonly int Empresa;
        private readonly int Revenda;
        private readonly int Usuario;
        /// <summary>
        /// Taken from ConexaoDat when the instance is built, and used only to format the date
        /// bounds in RetornaOSAbertaDoDia.
        /// </summary>
        private readonly string BancoDados;

        /// <summary>
        /// Read once in the constructor and never refreshed, so changes to the parameters only take
        /// effect in a new instance. GravaServicoSolicitadoOS reads AbeOsServicoPadrao.Value, so
        /// that parameter must be filled before service lines are written.
        /// </summary>
        private readonly JunParametroModel Parametros;

        // Modulos
        private readonly JunParametroModulo JunParametroModulo;
        private readonly CacContatoModulo cacContatoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo;
        private readonly AberturaOSModulo aberturaOSModulo;
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;
        private readonly FatVendedorModulo fatVendedorModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo;
        private readonly OfiServicoOrcamentoModulo ofiServicoOrcamentoModulo;
        private readonly OfiServicoOSModulo ofiServicoOSModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly OfiMecanicoModulo ofiMecanicoModulo;
        private readonly OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo;
        private readonly OfiPecaOSModulo ofiPecaOSModulo;
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly OrdemServicoModulo ordemServicoModulo;
        private readonly AtendimentoOficinaModulo atendimentoOficinaModulo;
        private readonly MovimentaItemModulo movimentaItemModulo;

        /// <summary>
        /// Overload for callers without a context of their own; it forwards null as the context to
        /// the full constructor.
        /// </summary>
        public JunOrdemServicoModulo(int empresa, int revenda, int usuario) : this(empresa, revenda, usuario, null) { }
        /// <summary>
        /// The modules are built from the base class's DbContext after base(_dbContext) has run, so
        /// they all share it. The parameter lookup comes last because it needs JunParametroModulo.
        /// </summary>
        public JunOrdemServicoModulo(int empresa, int revenda, int usuario, IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            Usuario = usuario;
            BancoDados = ConexaoDat.BancoDados;

            JunParametroModulo = new JunParametroModulo(DbContext);
            cacContatoModulo = new CacContatoModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            aberturaOSModulo = new AberturaOSModulo(DbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            fatVendedorModulo = new FatVendedorModulo(DbContext);
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
            ofiServicoOrcamentoModulo = new OfiServicoOrcamentoModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
            ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            ordemServicoModulo = new OrdemServicoModulo(DbContext);
            atendimentoOficinaModulo = new AtendimentoOficinaModulo(DbContext);
            movimentaItemModulo = new MovimentaItemModulo(DbContext);

            // Looked up by Empresa and Revenda only, and outside any transaction, because none is
            // available at construction.
            Parametros = JunParametroModulo.ObterRegistroJunParametro(new JunParametroBaseModel
            {
                Empresa = Empresa,
                Revenda = Revenda
            });
        }

        /// <summary>
        /// Opens a new order. It creates a contact, then an attendance, then up to two requests,
        /// then the order itself, and returns the new numbers through the ref arguments.
        /// pecasServicos selects the requests: "S" creates services only, "P" parts only, "T" both,
        /// and any other value creates neither. A ref argument whose branch is not reached keeps
        /// the value the caller passed. It throws when the contact defaults are incomplete or when
        /// the order cannot be opened.
        /// </summary>
        public void GravaOS(int cliente, ref int contato, ref int nroOs, ref int nroSolicitacaoServico, ref int nroSolicitacaoPeca, string pecasServicos, string observacao, DbTransaction transaction = null)
        {
            AberturaOSResposta retorno = new AberturaOSResposta();

            // obtem o modelo da ficha de seguimento do chassi padrão
            string modelo = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest { Chassi = Parametros.AbeOsChassiPadrao }, transaction).Modelo;

            // departamento do vendedor
            var departamento = Parametros.AbeOsDepartamento ?? fatVendedorModulo.ObterDepartamento(Empresa, Revenda, Usuario, transaction);
        
            // Cria contato
            var padroesContato = ofiParametroModulo.ObterPadroesNovoContatoOficina(Empresa, Revenda, transaction);
            // All three contact defaults must be present. Otherwise nothing is written and the
            // else branch throws a parameter error.
            if (padroesContato.FormaContato is not null
                && padroesContato.TipoContato is not null
                && padroesContato.SubTipoContato is not null)
            {

                // The new contact number is written to the caller's ref contato. It becomes the
                // key shared by the attendance, the requests and the order created below.
                contato = cacContatoModulo.NovoContato(
                       Situacao: "A",
                       Des_Contato: "REFORMADORA DE PNEU",
                       Ativo_Passivo: "P",
                       Origem: "O",
                       Departamento: departamento,
                       Tipo: padroesContato.TipoContato.GetValueOrDefault(),
                       Sub_Tipo: padroesContato.SubTipoContato.GetValueOrDefault(),
                       Usuario: Usuario,
                       Encaminhado: Usuario,
                       Cliente: cliente,
                       Forma: padroesContato.FormaContato.GetValueOrDefault(),
                       Origem_Trafego: padroesContato.OrigemTrafego,
                       Empresa: Empresa,
                       Revenda: Revenda,
                       ContatoOrigem: 0,
                       pDataHoraContato: "0",
                       TipoAtendimento: "",
                       TipoTrafego: "",
                       Ano_Agenda: 0,
                       Mes_Agenda: 0,
                       bPbPrevenda: false,
                       bOrigemIntegracao: false,
                       tipoTransacao: null,
                       idLeadRennotia: null,
                       transaction: transaction);

                // The default price policy is read straight from OFI_PARAMETRO with bound
                // parameters and stored on the attendance.
                var politicaPadrao = DbContext.ObterScalar<int>("select POLITICA_PADRAO from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa, Revenda }, transaction);
                // Cria Atendimento
                OfiAtendimento ofiAtendimento = new()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = contato,
                    Origem = 'O',
                    Situacao = 0,
                    Usuario = Usuario,
                    BrirazoSolicitacao = 1,
                    Chassi = Parametros.AbeOsChassiPadrao,
                    Modelo = modelo,
                    Kilometragem = 1,
                    PoliticaPreco = politicaPadrao,
                    Departamento = departamento,
                    ClienteEmissaoNf = cliente,
                    ClienteEmissaoNfS = cliente,
                    ClienteFaturamento = cliente,
                    ClienteFaturamentoS = cliente,
                    Vendedor = fatVendedorModulo.ObterVendedor(Empresa, Revenda, Usuario, transaction)
                };
                // The attendance is inserted first because the requests and the order below are
                // keyed by its Contato.
                ofiAtendimentoModulo.InserirOfiAtendimento(ofiAtendimento, transaction);

                // Request numbers within the contact start at 1 and go up per request created.
                // With "T", services get 1 and parts get 2. With "P" alone, parts get 1.
                int associaSolicitacao = 1;
                if (pecasServicos == "S" || pecasServicos == "T")
                {
                    // Cria solicitação de serviço
                    ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(new OfiSolicitacaoModel
                    {
                        Empresa = ofiAtendimento.Empresa,
                        Revenda = ofiAtendimento.Revenda,
                        Contato = ofiAtendimento.Contato,
                        NroSolicitacao = associaSolicitacao,
                        DesSolicitacao = "Serviços da reforma",
                        Situacao = 0,
                        BrirazoPeca = 1,
                        ProximoServico = 1,
                        TipoServicoOs = 'E',
                        TipoServico = Parametros.AbeOsTipoServicoServicos
                    }, transaction);

                    // Reports the service request number to the caller, then moves the counter on
                    // so a parts request in the same call gets the next number.
                    nroSolicitacaoServico = associaSolicitacao;
                    associaSolicitacao++;
                }

                // With "T" this runs after the service block, so associaSolicitacao is already 2
                // here.
                if (pecasServicos == "P" || pecasServicos == "T")
                {
                    // Cria solicitação de peça
                    ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(new OfiSolicitacaoModel
                    {
                        Empresa = ofiAtendimento.Empresa,
                        Revenda = ofiAtendimento.Revenda,
                        Contato = ofiAtendimento.Contato,
                        NroSolicitacao = associaSolicitacao,
                        DesSolicitacao = "Itens consumidos na reforma",
                        Situacao = 0,
                        BrirazoPeca = 1,
                        ProximoServico = 1,
                        TipoServicoOs = 'I',
                        TipoServico = Parametros.AbeOsTipoServicoPecas
                    }, transaction);

                    // The counter is not increased again because no further request is created in
                    // this call.
                    nroSolicitacaoPeca = associaSolicitacao;
                }

                // Kilometragem is sent as the text "1". DepartamentoInterno combines branch and
                // department, for example Revenda 3 and department 12 give "3.12".
                AberturaOSModel aberturaOSModel = new()
                {
                    Empresa = ofiAtendimento.Empresa,
                    Revenda = ofiAtendimento.Revenda,
                    Contato = ofiAtendimento.Contato,
                    CategoriaOS = Parametros.AbeOsCategoriaOs.ToString(),
                    Kilometragem = "1",
                    DataEmissao = DateTime.Now,
                    HoraEmissao = DateTime.Now,
                    Chassi = Parametros.AbeOsChassiPadrao,
                    DepartamentoInterno = $"{Revenda}.{departamento}",
                    Observacao = observacao
                };

                // The transaction goes in by ref, so the opening call can replace it, and the
                // query below uses whatever it holds afterwards. The last argument collapses "T"
                // to "P": "S" passes "S", "P" passes "P", and "T" passes "P". A false result
                // raises an exception with status 500.
                if (!aberturaOSModulo.GravaOS(aberturaOSModel, ref retorno, ref transaction, "T", null, null, pecasServicos == "T" ? "P" : pecasServicos))
                    throw new BeltaroException(
                        $"Não foi possível abrir a OS - Cliente {cliente}", "", null, 500, "");

                //retorna o numero da os criada
                var sqlExecuteScalar =
                    $@"Select NRO_OS
                              from OFI_ORDEM_SERVICO
                             where EMPRESA = {ofiAtendimento.Empresa}
                               and REVENDA = {ofiAtendimento.Revenda}
                               and CONTATO = {ofiAtendimento.Contato}";
                // Reads back the number of the order just opened for this contact. If no row comes
                // back, GetValueOrDefault turns the result into 0.
                nroOs = DbContext.ExecuteScalar<int?>(sqlExecuteScalar, transaction: transaction).GetValueOrDefault();
            }
            else
            {
                // Raised when the contact defaults checked above are missing.
                throw new BeltaroParametrosRequestInvalidos("Preencha os campos (Forma de Contato, Origem de Trafego, Tipo de Trafego e Subtipo de Trafego) na manutenção de parâmetros de Oficina.");
            }
        }

        /// <summary>
        /// Adds one service line to an existing order. It writes it twice: once as a requested
        /// service and once as an order service, linked through NroLancamentoSOL. contato, nroOs
        /// and nroSolicitacao must come from GravaOS or RetornaOSAbertaDoDia. valor and desconto
        /// are unit value and discount amount, and the percentage discount is always stored as 0.
        /// </summary>
        public void GravaServicoSolicitadoOS(int contato, int nroOs, int nroSolicitacao, double qtde, decimal valor, decimal desconto, string descServico, DateTime dtaSolicitacao, DbTransaction transaction = null)
        {
            // Gets the next entry number for the key made of contact and request, for example
            // contact 500 and request 1 give the key "500|1". The increment is 1.
            var nroLancamento = funcoesGerais.BuscaProximoNumeroTran(
                Empresa: Empresa,
                Revenda: Revenda,
                Tabela: "OFI_SERVICO_SOLICITADO",
                Campo: $"{contato}|{nroSolicitacao}",
                Incremento: 1,
                BancoDados: "",
                VersaoSQLServer: 0,
                transaction);

            // A separate counter keyed only by order number, giving the line position inside the
            // order. It is cast to int when the order line is built.
            var contaOS = (int?)funcoesGerais.BuscaProximoNumeroTran(
                Empresa: Empresa,
                Revenda: Revenda,
                Tabela: "OFI_SERVICO_OS",
                Campo: nroOs.ToString(),
                Incremento: 1,
                BancoDados: "",
                VersaoSQLServer: 0,
                transaction);

            // The mechanic assigned to the current user is stored on both records.
            var mecanico = ofiMecanicoModulo.MecanicoUsuario(
                empresa: Empresa,
                revenda: Revenda,
                usuario: Usuario,
                conexao: transaction);

            //grava servico solicitado
            OfiServicoSolicitadoModel ofiServicoSolicitadoModel = new()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamento = nroLancamento,
                Servico = Parametros.AbeOsServicoPadrao.Value,
                Situacao = 2,
                Quantidade = qtde,
                ValUnitario = (double)valor,
                ValDesconto = (double)desconto,
                PerDesconto = 0,
                TipoDesconto = 'N',
                Agendado = 'N',
                Descricao = descServico.Truncate(40),
                Mecanico = mecanico
            };

            // Inserted before the order service, which points back to this entry through
            // NroLancamentoSOL.
            ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(ofiServicoSolicitadoModel, transaction);

            // grava servico os
            OfiServicoOSModel ofiServicoModel = new()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamentoSOL = nroLancamento,
                NroOS = nroOs,
                NroLancamento = (int)contaOS,
                Mecanico = mecanico,
                Servico = Parametros.AbeOsServicoPadrao.Value,
                TipoServico = Parametros.AbeOsTipoServicoServicos,
                DtaRequisicao = dtaSolicitacao,
                Quantidade = (decimal)qtde,
                ValServico = valor,
                TipoDesconto = 'N',
                ValDesconto = desconto,
                PerDesconto = 0,
                TipoRequisicao = 2,
                Situacao = "F",
                Descricao = descServico.Truncate(40)
            };

            // The order line is written already in situation "F", while the requested service
            // above uses situation 2.
            ofiServicoOSModulo.PostOfiServicoOS(ofiServicoModel, transaction);
        }

        /// <summary>
        /// Adds one stock item to an existing order as a requested part plus an order part, linked
        /// through NroLancamentoSOL, and then reserves stock. It uses the same two counters as the
        /// service method, but over the OFI_PECA_SOLICITADA and OFI_PECA_OS tables. Discounts are
        /// always zero, and valor is the unit value.
        /// </summary>
        public void GravaPecaSolicitadaOS(int contato, int nroOs, int nroSolicitacao, int itemEstoque, decimal qtde, decimal valor, DateTime dtaSolicitacao, DbTransaction transaction = null)
        {
            var nroLancamento = (int?)funcoesGerais.BuscaProximoNumeroTran(
                Empresa: Empresa,
                Revenda: Revenda,
                Tabela: "OFI_PECA_SOLICITADA",
                Campo: $"{contato}|{nroSolicitacao}",
                Incremento: 1,
                BancoDados: "",
                VersaoSQLServer: 0,
                transaction);

            var contaOS = (int?)funcoesGerais.BuscaProximoNumeroTran(
                Empresa: Empresa,
                Revenda: Revenda,
                Tabela: "OFI_PECA_OS",
                Campo: nroOs.ToString(),
                Incremento: 1,
                BancoDados: "",
                VersaoSQLServer: 0,
                transaction);

            // The seller may come back empty. GetValueOrDefault then stores 0 as the part's
            // seller.
            var vendedor = fatVendedorModulo.ObterVendedor(
                empresa: Empresa,
                revenda: Revenda,
                usuario: Usuario,
                transaction: transaction);

            var mecanico = ofiMecanicoModulo.MecanicoUsuario(
                empresa: Empresa,
                revenda: Revenda,
                usuario: Usuario,
                conexao: transaction);

            //Grava peça Solicitada
            OfiPecaSolicitadaModel pecaSolicitadaModel = new()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamento = (int)nroLancamento,
                Situacao = 1,
                ItemEstoque = itemEstoque,
                Quantidade = qtde,
                QtdAlocada = 0m,
                ValUnitario = valor,
                ValDesconto = 0m,
                PerDesconto = 0m,
                TipoDesconto = "N",
                DtaSolicitacao = dtaSolicitacao,
                IndTot = 1
            };

            // Inserted before the order part, which refers back to it through NroLancamentoSOL.
            ofiPecaSolicitadaModulo.CriaRegistroOfiPecaSolicitada(pecaSolicitadaModel, transaction);

            //Grava peça na OS
            OfiPecaOSModel pecaOSModel = new()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamentoSOL = (int)nroLancamento,
                NroOS = nroOs,
                NroLancamento = (int)contaOS,
                ItemEstoque = itemEstoque,
                Vendedor = vendedor.GetValueOrDefault(),
                Mecanico = mecanico,
                TipoServico = Parametros.AbeOsTipoServicoPecas,
                Quantidade = qtde,
                ValDesconto = 0m,
                PerDesconto = 0m,
                ValUnitario = valor,
                TipoDesconto = "N",
                TipoLancamento = 1,
                TipoAtendimento = "1",
                Situacao = "A",
                IndTot = 1
            };

            // After this insert, ComprometeItens is called for the whole contact, not just this
            // item, to reserve stock for the order's parts.
            ofiPecaOSModulo.InsertOfiPecaOS(pecaOSModel, transaction);

            // comprometer Estoque
            aberturaOSModulo.ComprometeItens(Empresa, Revenda, contato, transaction);
        }

        /// <summary>
        /// Looks for today's open order of the given kind so new lines can be added to it instead
        /// of opening another. It picks the highest order number emitted between the first and last
        /// hour of the current date, in situation 0 or 1, whose flag equals pecasServicos. If none
        /// exists, nroOs becomes 0 and contato and nroSolicitacao keep the caller's values.
        /// </summary>
        public void RetornaOSAbertaDoDia(string pecasServicos, ref int nroOs, ref int contato, ref int nroSolicitacao, DbTransaction transaction = null)
        {
            // "P" applies the exclusion to the internal service column. Any other value applies it
            // to the external column.
            var wherePecasServicos = pecasServicos == "P" ? " and OOS.SERVICO_INTERNO NOT IN (8,9) " : " and OOS.SERVICO_EXTERNO NOT IN (8,9) ";

            // The date bounds are built from DateTime.Now and formatted for the configured
            // database through BancoDados.
            var sqlExecuteScalar =
                $@"select COALESCE(MAX(OOS.NRO_OS),0)
                              from OFI_ORDEM_SERVICO OOS
                             where OOS.EMPRESA = {Empresa}
                               and OOS.REVENDA = {Revenda}
                               and OOS.DTA_EMISSAO BETWEEN {DataHoraPSql(DateTime.Now.PrimeiraHora(), BancoDados)}
                                                       and {DataHoraPSql(DateTime.Now.UltimaHora(), BancoDados)}
                               and OOS.SITUACAO_OS IN (0,1)
                               and OOS.OS_RECAPAGEM_ALVODOR = :PecasServicos
                               {wherePecasServicos}";

            // COALESCE makes the query return 0 when nothing matches, which the check below treats
            // as "no order today".
            nroOs = DbContext.ExecuteScalar<int?>(sqlExecuteScalar, new { PecasServicos = pecasServicos }, transaction: transaction).GetValueOrDefault();

            if (nroOs > 0)
            {
                sqlExecuteScalar =
                    $@"select OOS.CONTATO
                           from OFI_ORDEM_SERVICO OOS
                          where OOS.EMPRESA = {Empresa}
                            and OOS.REVENDA = {Revenda}
                            and OOS.NRO_OS = {nroOs}";

                // The order's contact is needed to find its request and to add lines later.
                contato = DbContext.ExecuteScalar<int>(sqlExecuteScalar, transaction: transaction);

                sqlExecuteScalar =
                    $@"select MAX(OS.NRO_SOLICITACAO)
                           from OFI_SOLICITACAO OS
                          WHERE OS.EMPRESA = {Empresa}
                            and OS.REVENDA = {Revenda}
                            and OS.CONTATO = {contato}
                            and OS.TIPO_SERVICO = :TipoServico";

                // Chooses the parts or services request type to match pecasServicos. It becomes
                // null when that parameter is empty.
                var tipoServico = (pecasServicos == "P" ? Parametros.AbeOsTipoServicoPecas : Parametros.AbeOsTipoServicoServicos)?.ToString();

                // Takes the highest request number of that type on the contact. If there is none,
                // GetValueOrDefault gives 0.
                nroSolicitacao = DbContext.ExecuteScalar<int?>(sqlExecuteScalar, new { TipoServico = tipoServico }, transaction: transaction).GetValueOrDefault();
            }
        }

        /// <summary>
        /// Cancels an order. It first undoes each service line, then each part line, and finally
        /// cancels the order itself, with a reason that includes pedidoAlvodor. It throws when the
        /// order is not found. If the order is already in situation 7 or 9, it returns without
        /// doing anything. Any exception inside is rethrown, so with a shared transaction the
        /// caller decides whether to roll back.
        /// </summary>
        public void CancelaOS(int contato, int nroOs, int pedidoAlvodor, DbTransaction transaction = null)
        {
            // obter os
            OrdemServicoDataResult osData = ofiOrdemServicoModulo.ObterDadosOrdemServico(Empresa, Revenda, contato, nroOs, transaction);
            if (osData is null)
                throw new BeltaroParametrosRequestInvalidos($"Ordem de serviço inválida ou não encontrada. OS {nroOs}");
            else if (osData.SituacaoOs != 7 && osData.SituacaoOs != 9)
            {

                try
                {
                    // Cancelar serviço em execução
                    foreach (var item in ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(
                        Empresa,
                        Revenda,
                        (long)contato,
                        Transaction: transaction))
                    {
                        try
                        {
                            // The service is reopened before it is deleted. When the item has no
                            // order number, the nroOs argument is used instead.
                            ofiServicoOSModulo.ReabreServicoParaCancelamento(item.Empresa, item.Revenda, item.NroOs ?? nroOs, item.NroLancamento, transaction);
                            ordemServicoModulo.ExcluirServico(new OrdemServicoExcluirServicoRequest()
                            {
                                Usuario = item.Usuario,
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Contato = item.Contato,
                                NroOs = item.NroOs ?? nroOs,
                                NroLancamento = item.NroLancamento,
                                NroSolicitacao = item.NroSolicitacao,
                            }, transaction);

                            // Holds only the key fields, which is all the two delete calls below
                            // need.
                            OfiServicoSolicitadoModel servModel = new()
                            {
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Contato = item.Contato,
                                NroSolicitacao = item.NroSolicitacao,
                                NroLancamento = item.NroLancamento
                            };

                            // The requested service and its budget entry are deleted with the same
                            // key, so both records go away together.
                            ofiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(servModel, transaction);
                            ofiServicoOrcamentoModulo.DeletaOfiServicoOrcamento(servModel, transaction);


                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }

                    // Cancelar peça em execução
                    foreach (var item in ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(
                        Empresa,
                        Revenda,
                        contato,
                        Transaction: transaction))
                    {
                        try
                        {

                            // The part's data is wrapped in the nested model that ExcluirPeca
                            // expects, with the cancelling user as Usuario.
                            IdentificadorBaseAtendimentoModel configuracaoOrigem = new()
                            {
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Usuario = Usuario,
                                CodigoOrigem = 20
                            };

                            ParametrosSelecaoPecasModel parametrosSelecao = new()
                            {
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Contato = item.Contato,
                                Solicitacao = item.NroSolicitacao,
                                CodigoKit = item.Kit
                            };

                            SelPecaPaiDadosOrigemParaSelecao dadosDoItem = new()
                            {
                                ItemEstoque = item.ItemEstoque,
                                Quantidade = item.Quantidade,
                                ValorUnitario = item.ValUnitario,
                                Desconto = item.ValDesconto,
                                DescontoBeltaroPromo = 0,
                                ContadorItem = item.NroLancamento,
                                NroSolicitacao = item.NroSolicitacao
                            };

                            SelPecaPaiConfiguraOrigemModel dadosOrigem = new()
                            {
                                configuracaoOrigem = configuracaoOrigem,
                                parametrosSelecao = parametrosSelecao
                            };

                            SelPecaPaiInsereNaSelecaoModel pecaModel = new()
                            {
                                dadosDoItem = dadosDoItem,
                                dadosOrigem = dadosOrigem,
                                contato = item.Contato
                            };

                            // Removes the part from the order before its stock is moved.
                            atendimentoOficinaModulo.ExcluirPeca(pecaModel, false, transaction);

                            // The first call passes quantity 0 and no date, and its result is used
                            // as the available balance. The quantity is moved to LITIGIO only if
                            // that balance covers it, with 0.001 of tolerance. For a quantity of
                            // 2, a balance of 1.9995 passes and 1.99 throws, which stops the whole
                            // cancellation.
                            var saldo = movimentaItemModulo.MovimentaItem(Empresa, Revenda, item.ItemEstoque, "DISPONIVEL", "OFICINA", 0, null, transaction);
                            if (saldo >= item.Quantidade - 0.001)
                                movimentaItemModulo.MovimentaItem(Empresa, Revenda, item.ItemEstoque, "LITIGIO", "OFICINA", item.Quantidade, DateTime.Now, transaction);
                            else
                                throw new BeltaroParametrosRequestInvalidos($"Movimento de estoque não processado. Item {item.ItemEstoquePub} - {item.Descricao} com quantidade solicitada [{item.Quantidade}] maior do que a quantidade disponível [{saldo}]");
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }

                    // Cancelar OS
                    CancelarOrdemServicoRequest cancelaOSRequest = new()
                    {
                        Usuario = Usuario,
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Contato = contato,
                        NroOS = nroOs,
                        Motivo = $"Ordem de Carregamento {pedidoAlvodor} cancelada. (cancelamento automatico)"
                    };

                    // Runs only after every service and part has been undone. The extra modules
                    // passed in are new instances built on the same DbContext.
                    ofiOrdemServicoModulo.CancelarOrdemServico(
                        cancelaOSRequest,
                        transaction,
                        false,
                        null,
                        null,
                        new PecParametrosDMSModulo(DbContext),
                        new OrdemServicoModulo(DbContext),
                        new ConfiguraRomaneioModulo(DbContext));

                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
