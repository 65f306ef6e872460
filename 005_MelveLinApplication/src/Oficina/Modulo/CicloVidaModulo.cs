/*
 * Exposes the workshop vehicle-lifecycle feature through one class. Most methods pass straight
 * through to the module objects built in the constructor. The class adds its own logic in four
 * places: opening a service visit from a lifecycle contact inside a database transaction, loading
 * the data to open an agenda for such a contact, building a WhatsApp link from a message template,
 * and saving and running scheduled lifecycle generation with emailed results. The shared state is
 * the DbContext from the base class plus the module instances. The schedule saved by
 * GravaConfiguracaoAgendamento records this class's name and the button
 * "ExecutaAgendamentoCicloVida", which matches the method that later runs it.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Oficina.Modulo.CicloVida;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using Microsoft.Extensions.Caching.Memory;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Most modules receive the same IMelveLinDbContext as this class. Several are created with no
    /// context, and agendamentoModulo is created with null.
    /// </summary>
    public class CicloVidaModulo : BaseModulo
    {
        private readonly OfiCicloVidaModulo ofiCicloVidaModulo;
        private readonly GerMarcaModulo gerMarcaModulo;
        private readonly FatVendedorModulo fatVendedorModulo;
        private readonly MelveLin.Oficina.Modulo.OfiMaoDeObraModulo maoDeObraModulo;
        private readonly MelveLin.Oficina.Modulo.OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly VeiModeloModulo veiModeloModulo;
        private readonly OfiCicloVidaContatoModulo ofiCicloVidaContatoModulo;
        private readonly AtendimentoOficinaModulo atendimentoOficinaModulo;
        private readonly MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo checkinOficinaMetodosModulo;
        private readonly CheckinMelveLinModulo checkinMelveLinModulo;
        private readonly MelveLin.Oficina.Modulo.OfiSolicitacaoModulo ofiSolicitacaoModulo;
        private readonly WhatsappModulo whatsappModulo;
        /// <summary>
        /// Built at field initialisation with a null context, so it does not receive the context
        /// passed to the constructor.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo(null);
        /// <summary>
        /// Menu key under which this feature's schedules are saved, listed and checked.
        /// ObterConfiguracaoAgendaConsultaAtendimento rejects any other menu value.
        /// </summary>
        private readonly int _menuAgendamento = -293002;
        /// <summary>
        /// Form key under which GravaFiltros stores and ObterFiltros reads each user's saved filter
        /// defaults.
        /// </summary>
        private const string FORMULARIO = "FiltroAgendamentoCicloVida";
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Chains with a null context, so every module that takes a context also gets null.
        /// </summary>
        public CicloVidaModulo() : this(null)
        {
        }

        /// <summary>
        /// VeiModeloModulo, GerMarcaModulo, OfiMaoDeObraModulo, CheckinOficinaMetodosModulo and
        /// WhatsappModulo are constructed without the dbContext argument. The remaining modules get
        /// the same instance this class passes to its base.
        /// </summary>
        public CicloVidaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            veiModeloModulo = new VeiModeloModulo();
            gerMarcaModulo = new GerMarcaModulo();
            maoDeObraModulo = new MelveLin.Oficina.Modulo.OfiMaoDeObraModulo();
            ofiCicloVidaModulo = new OfiCicloVidaModulo(dbContext);
            fatVendedorModulo = new FatVendedorModulo(dbContext);
            ofiAtendimentoModulo = new MelveLin.Oficina.Modulo.OfiAtendimentoModulo(dbContext);
            ofiCicloVidaContatoModulo = new OfiCicloVidaContatoModulo(dbContext);
            atendimentoOficinaModulo = new AtendimentoOficinaModulo(dbContext);
            checkinOficinaMetodosModulo = new MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo();
            checkinMelveLinModulo = new CheckinMelveLinModulo(dbContext);
            ofiSolicitacaoModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo(dbContext);
            whatsappModulo = new MelveLin.Geral.Modulos.WhatsappModulo();
            funcoesGerais = new FuncoesGerais(dbContext);
        }

        #region OfiCicloVida

        public List<OfiCicloVidaModel> ListaRegistrosOfiCicloVida()
        {
            return ofiCicloVidaModulo.ObterListaOfiCicloVida();
        }

        public OfiCicloVidaModel ObterRegistroOfiCicloVida(OfiCicloVidaBaseModel Identificador)
        {
            return ofiCicloVidaModulo.ObterRegistroOfiCicloVida(Identificador);
        }

        public int CriaRegistroOfiCicloVida(OfiCicloVidaModel Registro)
        {
            return ofiCicloVidaModulo.CriaRegistroOfiCicloVida(Registro);
        }

        /// <summary>
        /// Splits the update envelope into the new data and the identifier of the row to change.
        /// </summary>
        public string AlteraRegistroOfiCicloVida(OfiCicloVidaEstruturaUpdateModel Registro)
        {
            return ofiCicloVidaModulo.AlteraRegistroOfiCicloVida(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);
        }
        public string ExcluiRegistroOfiCicloVida(int Id)
        {
            return ofiCicloVidaModulo.ExcluiRegistroOfiCicloVida(Id);
        }

        #endregion OfiCicloVida

        #region SelRegistros

        public SelRegistro SelecionaMarca(GerMarcaSelRegistro pFiltro)
        {
            return gerMarcaModulo.SelRegistroMarca(pFiltro);
        }

        /// <summary>
        /// Passes the literal "'O'", quotes included, as the second argument to the vendor lookup.
        /// </summary>
        public SelRegistro SelRegistroVendedor(VendedorSelRegistro pFiltro)
        {
            return fatVendedorModulo.SelRegistroVendedor(pFiltro, "'O'");
        }

        public List<OfiCicloVidaModel> ObterListaOfiCicloVida(FiltroOfiCicloVidaModel filtro)
        {
            return ofiCicloVidaModulo.ObterListaOfiCicloVida(filtro);
        }
        public SelRegistro SelRegistroBuscaMaoDeObra(OfiMaoDeObraBuscaSelRegistro pFiltro)
        {
            return maoDeObraModulo.SelRegistroBuscaMaoDeObra(pFiltro);
        }

        public SelRegistro SelRegistroCicloVida(OfiCicloVidaBuscaSelregistro filtro)
        {
            return ofiCicloVidaModulo.SelRegistroCicloVida(filtro);
        }

        public IList<ObterVendedoresItemResult> ObterVendedores(int empresa, int revenda, string nome = null, string login = null)
        {
            return fatVendedorModulo.ObterVendedores(empresa, revenda, nome, login);
        }

        #endregion SelRegistros

        /// <summary>
        /// Uses the context-bound field instance. GerarCicloVida, by contrast, validates first and
        /// builds a new module with no context.
        /// </summary>
        public string ProcessarCiclosVida(ProcessamentoCicloVidaModel filtro)
        {
            return ofiCicloVidaModulo.ProcessarCiclosVida(filtro);
        }

        public SelRegistroListaFixa<MelveLin.DTO.Results.Oficina.TipoSituacaoSelRegistroModel> ObterSelRegistroTiposSituacoes(string selecionados = "")
        {
            return ofiAtendimentoModulo.ObterSelRegistroTiposSituacoes(selecionados);
        }

        public SelRegistro SelRegistroVeiModelo(VeiModeloModulo pFiltro)
        {
            return veiModeloModulo.SelRegistroVeiModelo(pFiltro);
        }

        #region OfiCicloVidaContato

        public List<OfiCicloVidaContatoModel> ObterListaOfiCicloVidaContato()
        {
            return ofiCicloVidaContatoModulo.ObterListaOfiCicloVidaContato();
        }

        public OfiCicloVidaContatoModel ObterRegistroOfiCicloVidaContato(OfiCicloVidaContatoBaseModel Identificador)
        {
            return ofiCicloVidaContatoModulo.ObterRegistroOfiCicloVidaContato(Identificador);
        }

        public string CriaRegistroOfiCicloVidaContato(OfiCicloVidaContatoModel Registro)
        {
            return ofiCicloVidaContatoModulo.CriaRegistroOfiCicloVidaContato(Registro);
        }

        public string AlteraRegistroOfiCicloVidaContato(OfiCicloVidaContatoEstruturaUpdateModel Registro)
        {
            return ofiCicloVidaContatoModulo.AlteraRegistroOfiCicloVidaContato(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);
        }

        public string ExcluiRegistroOfiCicloVidaContato(long Id)
        {
            return ofiCicloVidaContatoModulo.ExcluiRegistroOfiCicloVidaContato(Id);
        }

        public IEnumerable<OfiCicloVidaContatoModel> ObterListaOfiCicloVidaContato(FiltroCicloVidaContatoModel filtro)
        {
            return ofiCicloVidaContatoModulo.ObterListaOfiCicloVidaContato(filtro);
        }

        public string ReagendarContato(OfiCicloVidaContatoModel registro)
        {
            return ofiCicloVidaContatoModulo.ReagendarContato(registro);
        }

        public int CancelarContato(OfiCicloVidaContatoModel registro)
        {
            return ofiCicloVidaContatoModulo.CancelarContato(registro);
        }

        #endregion OfiCicloVidaContato

        /// <summary>
        /// Passes null as the second argument of the underlying cancel call.
        /// </summary>
        public void CancelarAtendimento(CancelarAtendimentoRequest registro)
        {
            atendimentoOficinaModulo.CancelarAtendimento(registro, null);
        }

        /// <summary>
        /// Opens a new service visit for a lifecycle contact: opens the visit, sets its customer,
        /// links the vehicle, then writes the new visit id back onto the lifecycle row. It returns
        /// the new visit's contact id.
        /// </summary>
        public long AbrirAtendimento(AberturaAtendimentoModel registro, IDbTransaction transaction = null)
        {
            // When the caller supplies a transaction, the caller owns commit and rollback. When
            // none is given, this method opens one and is the only place that ends it.
            bool trasactionControl = transaction != null;
            if (!trasactionControl)
                transaction = DbContext.BeginTrasaction();
            try
            {
                var ciclovida = ofiCicloVidaContatoModulo.ObterRegistroOfiCicloVidaContato(new OfiCicloVidaContatoBaseModel { Id = registro.CicloVidaContatoId });

                // A lifecycle row whose Contato is already filled has already produced a visit.
                // This throw is inside the try, so the catch below rolls back (when it owns the
                // transaction) and rethrows it wrapped with status 500.
                if (ciclovida.Contato != null)
                {
                    throw new ExceptionManager.BeltaroException("Esse contato já está vinculado a outro atendimento.", statusCode: 412);
                }

                // The customer comes from the row's previous contact. If ContatoAnterior is null,
                // .Value throws, and the catch turns that into the same 500 error.
                string query = $"SELECT CLIENTE FROM CAC_CONTATO WHERE CONTATO = {ciclovida.ContatoAnterior.Value} ";
                var clienteContato = DbContext.ObterScalar<int>(query, new OfiCicloVidaContatoRepository(), transaction);

                var request = new AbrirAtendimentoRequest()
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Usuario = registro.Usuario
                };

                // The Contato on the returned object is the new visit's id. The following steps
                // and the return value all use it.
                var atendimentoRetorno = atendimentoOficinaModulo.AbrirAtendimento(request, null, 'S', true);

                // Assigns the customer found above and the lifecycle row's chassis to the new
                // visit.
                var alterarClienteRequest = new AlterarClienteAtendimentoRequest
                {
                    Chassi = ciclovida.Chassi,
                    Cliente = clienteContato,
                    Contato = atendimentoRetorno.Contato,
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Usuario = registro.Usuario
                };

                atendimentoOficinaModulo.AlterarClienteAtendimento(alterarClienteRequest);

                // Links the same chassis to the visit, sending "N" as the owner-change
                // confirmation.
                var vincularvRequest = new VincularVeiculoAtendimentoRequest()
                {
                    Chassi = ciclovida.Chassi,
                    Cliente = clienteContato,
                    Contato = atendimentoRetorno.Contato,
                    ConfirmacaoAlteracaoDeProprietario = "N",
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Usuario = registro.Usuario
                };

                ofiAtendimentoModulo.VincularVeiculoAtendimento(vincularvRequest);

                // Commits only when the UPDATE changed at least one row; otherwise it rolls back.
                // Either way the new visit id is returned. For example, if the lifecycle id
                // matches no row, the result is rollback, and the caller still receives the
                // contact number.
                if (AtualizaAtendimentoCicloDeVidaContato(atendimentoRetorno.Contato, ciclovida.Id, transaction))
                {
                    if (!trasactionControl)
                        DbContext.CommitTransaction();
                }
                else
                {
                    if (!trasactionControl)
                        DbContext.RollbackTransaction();
                }
                return atendimentoRetorno.Contato;
            }
            catch (Exception ex)
            {
                if (!trasactionControl)
                    DbContext.RollbackTransaction();
                // Any failure, including the 412 raised above, is rethrown as a BeltaroException
                // with status 500, carrying the original message and a stack trace.
                throw new BeltaroException(ex, "Falha ao gravar registro na tentativa de abrir atendimento.", ex.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Same customer lookup as in AbrirAtendimento, but run without a transaction.
        /// </summary>
        private int RetornarClienteContato(long contato)
        {
            string query = $"SELECT CLIENTE FROM CAC_CONTATO WHERE CONTATO = {contato} ";
            return DbContext.ObterScalar<int>(query, new OfiCicloVidaContatoRepository());
        }

        /// <summary>
        /// Returns true when the UPDATE affected one or more rows. AbrirAtendimento uses this
        /// result to decide between commit and rollback.
        /// </summary>
        private bool AtualizaAtendimentoCicloDeVidaContato(long contato, long cicloDeVidaContatoId, IDbTransaction transaction)
        {
            string cmdText = $"UPDATE OFI_CICLO_VIDA_CONTATO SET CONTATO = {contato} WHERE ID = {cicloDeVidaContatoId} ";
            return DbContext.Execute(cmdText, new OfiCicloVidaContatoRepository(), transaction) > 0;
        }

        public BuscarConsultoresResponseModel BuscarConsultoresCheckinApollo(BuscarConsultoresModel parametros)
        {
            return checkinOficinaMetodosModulo.BuscarConsultoresCheckinApollo(parametros);
        }

        /// <summary>
        /// Gathers customer, address, vehicle, lifecycle and check-in data for one lifecycle
        /// contact in a single query. It then attaches the description of the related solicitation.
        /// </summary>
        public AberturaAgendaCicloVidaContatoModel AberturaAgendaCicloVida(int CicloVidaContatoId, IDbTransaction transaction = null)
        {
            var stb = new StringBuilder();

            stb.Append("SELECT ");
            stb.Append("FC.CLIENTE CLIENTE, ");
            stb.Append("FC.NOME NOME, ");
            stb.Append("FC.MUNICIPIO_ENTREGA MUNICIPIOENTREGA, ");
            stb.Append("FC.BAIRRO_ENTREGA BAIRROENTREGA, ");
            stb.Append("FC.LOGRADOURO_ENTREGA LOGRADOUROENTREGA, ");
            stb.Append("FC.UF_ENTREGA UFENTREGA, ");
            stb.Append("CVC.CHASSI, ");
            stb.Append("OFS.COR COR, ");
            stb.Append("OFS.MODELO MODELO, ");
            stb.Append("OFS.ANO_MODELO ANOMODELO, ");
            stb.Append("OFS.PLACA PLACA, ");
            stb.Append("OFS.KM_ATUAL KMATUAL, ");
            stb.Append("CVC.CONTATO CONTATO, ");
            stb.Append("CVC.ID CICLOVIDACONTATOID, ");
            stb.Append("CVC.EMPRESA EMPRESA, ");
            stb.Append("CVC.REVENDA REVENDA, ");
            stb.Append("CHK.NRO_CHECKIN as CODIGOCHECKIN ");
            stb.Append("FROM OFI_CICLO_VIDA_CONTATO CVC ");
            // Customer data is reached through the previous contact when one exists, otherwise
            // through the current contact, via COALESCE.
            stb.Append("INNER JOIN CAC_CONTATO CC ON (CC.CONTATO = COALESCE(CVC.CONTATO_ANTERIOR, CVC.CONTATO)) ");
            stb.Append("INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE) ");
            stb.Append("INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = CVC.CHASSI) ");
            // LEFT JOIN on the current contact, so CODIGOCHECKIN stays null when no check-in
            // exists for that visit.
            stb.Append("LEFT JOIN MOB_CHECKIN CHK ON (CHK.EMPRESA = CVC.EMPRESA AND CHK.REVENDA = CVC.REVENDA AND CHK.CONTATO = CVC.CONTATO) ");
            stb.Append($"WHERE CVC.ID = {CicloVidaContatoId} ");

            var agenda = DbContext.Obter<AberturaAgendaCicloVidaContatoModel>(stb.ToString(), new OfiCicloVidaContatoRepository(), transaction);

            // Passes 2 as the solicitation type along with the caller's transaction. When no
            // solicitation is found, Solicitacao stays null.
            var resultSolicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(agenda.Empresa, agenda.Revenda, agenda.Contato, 2, transaction);
            agenda.Solicitacao = resultSolicitacao?.DesSolicitacao;

            return agenda;
        }

        public MelveLin.DTO.Results.Oficina.ConsultorHorariosAgendaMelveLinResult CarregarConsultorHorariosAgendaMelveLin(MelveLin.DTO.Requests.Oficina.ConsultorHorariosAgendaMelveLinRequest request)
        {
            return checkinMelveLinModulo.CarregarConsultorHorariosAgendaMelveLin(request);
        }

        public string ManterCheckinMelveLin(MelveLin.Oficina.CheckinOficina.ManterCheckinMelveLinRequest request)
        {
            return checkinMelveLinModulo.ManterCheckinMelveLin(request);
        }

        /// <summary>
        /// Parses dataAgenda with Convert.ToDateTime, which follows the current culture's date
        /// format. It then turns the stored interval into whole minutes.
        /// </summary>
        public ParametrosAgendaModel ObterParametrosAgenda(int empresa, int revenda, string dataAgenda)
        {
            DateTime dataConvertida = Convert.ToDateTime(dataAgenda);
            var parametrosAgendaModel = checkinOficinaMetodosModulo.ObterParametrosAgenda(empresa, revenda, dataConvertida);
            // Only the hour and minute parts count. For example, an IntervaloDB of 01:30 gives 30
            // + 1 * 60 = 90, and any seconds are dropped.
            parametrosAgendaModel.Intervalo = parametrosAgendaModel.IntervaloDB.Minute + parametrosAgendaModel.IntervaloDB.Hour * 60;
            return parametrosAgendaModel;
        }

        /// <summary>
        /// Builds a WhatsApp link with a filled-in message for the customer of a lifecycle contact.
        /// The result's Sucesso is set to true only after the URL is built.
        /// </summary>
        public RetornoWhatsAppModel EviarMensagemWhatsapp(int CicloContatoId, IDbTransaction transaction = null)
        {
            RetornoWhatsAppModel retorno = new RetornoWhatsAppModel();

            StringBuilder query = new StringBuilder();

            OfiCicloVidaContatoModel ciclocValidadeContato = ofiCicloVidaContatoModulo.ObterRegistroOfiCicloVidaContato(new OfiCicloVidaContatoBaseModel { Id = CicloContatoId });

            query.Append("SELECT FC.CLIENTE ");
            query.Append("FROM OFI_CICLO_VIDA_CONTATO CVC ");
            // Unlike the query in AberturaAgendaCicloVida, this join also matches empresa and
            // revenda on both CAC_CONTATO and FAT_CLIENTE.
            query.Append("INNER JOIN CAC_CONTATO CC ON(CC.EMPRESA = CVC.EMPRESA AND CC.REVENDA = CVC.REVENDA AND CC.CONTATO = COALESCE(CVC.CONTATO_ANTERIOR, CVC.CONTATO)) ");
            query.Append("INNER JOIN FAT_CLIENTE FC ON(FC.EMPRESA_ORIGEM = CC.EMPRESA AND FC.REVENDA_ORIGEM = CC.REVENDA AND FC.CLIENTE =  CC.CLIENTE) ");
            query.Append($"WHERE CVC.ID = {CicloContatoId} ");

            int ClienteId = DbContext.ExecuteScalar<int>(query.ToString(), new OfiCicloVidaContatoRepository(), transaction);

            DadosCelularCliente dadosCelularCliente = whatsappModulo.ObtemDadosCelularDoCliente(ClienteId);

            // Each returned validation message is collected and raised together with HTTP 412
            // (PreconditionFailed).
            var validacao = whatsappModulo.ValidaDadosCliente(dadosCelularCliente);

            if (validacao.Any())
            {
                ExceptionList exceptions = new ExceptionList();
                exceptions.AddMessages(validacao);
                exceptions.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);
                return null;
            }

            query.Clear();
            // The per-branch template comes from the workshop parameters for the contact's empresa
            // and revenda.
            query.Append($"SELECT AUTOSHOP_CICLO_VIDA_WHATSAPP FROM OFI_PARAMETRO WHERE EMPRESA = {ciclocValidadeContato.Empresa} AND REVENDA = {ciclocValidadeContato.Revenda} ");

            string TextoParaCorpoDaMensagem = DbContext.ObterScalar<string>(query.ToString(), new OfiCicloVidaContatoRepository(), transaction);

            // A null or empty template falls back to the built-in text, which uses the same
            // placeholder names as the replacements below.
            if (String.IsNullOrEmpty(TextoParaCorpoDaMensagem))
            {
                TextoParaCorpoDaMensagem = "Olá NOME_COMPLETO_CLIENTE \nRazão social: RAZAO_SOCIAL_EMPRESA \nEstava acompanhando no sistema que a sua última SEVICO_PERIODICO foi realizada no dia DATA_SEVICO.\nPela sua média de KM ou período para troca, a data para realizar a SEVICO_PERIODICO está chegando.\nGostaria de agendar uma visita?";
            }

            // WhatsApp markup: asterisks mark bold and underscores mark italic. For example, a
            // customer name "Ana" becomes "*_Ana_*".
            string formatoNegrito = "*_{0}_*";

            query.Clear();
            query.Append($"SELECT FC.NOME  FROM FAT_CLIENTE FC WHERE FC.EMPRESA_ORIGEM = {ciclocValidadeContato.Empresa} AND FC.REVENDA_ORIGEM = {ciclocValidadeContato.Revenda} AND FC.CLIENTE = {ClienteId} ");
            string NOME_COMPLETO_CLIENTE = DbContext.ObterScalar<string>(query.ToString(), new OfiCicloVidaContatoRepository(), transaction); ;

            query.Clear();
            query.Append($"SELECT RAZAO_SOCIAL FROM GER_REVENDA WHERE EMPRESA = {ciclocValidadeContato.Empresa} AND REVENDA = {ciclocValidadeContato.Revenda} ");
            string RAZAO_SOCIAL_EMPRESA = DbContext.ObterScalar<string>(query.ToString(), new OfiCicloVidaContatoRepository(), transaction);

            query.Clear();
            query.Append($"SELECT CV.DESCRICAO  FROM OFI_CICLO_VIDA_CONTATO CVC ");
            query.Append($"INNER JOIN OFI_CICLO_VIDA CV ON (CV.ID =  CVC.CICLO_VIDA_ID) ");
            query.Append($"WHERE CVC.ID = {CicloContatoId} ");
            string SEVICO_PERIODICO = DbContext.ObterScalar<string>(query.ToString(), new OfiCicloVidaContatoRepository(), transaction);


            // Each placeholder name is replaced wherever it appears in the template. DATA_SEVICO
            // uses DtaAtualizacao as a short date in the current culture, and throws if
            // DtaAtualizacao is null.
            TextoParaCorpoDaMensagem = TextoParaCorpoDaMensagem
                .Replace("NOME_COMPLETO_CLIENTE", string.Format(formatoNegrito, NOME_COMPLETO_CLIENTE))
                .Replace("RAZAO_SOCIAL_EMPRESA", string.Format(formatoNegrito, RAZAO_SOCIAL_EMPRESA))
                .Replace("SEVICO_PERIODICO", string.Format(formatoNegrito, SEVICO_PERIODICO))
                .Replace("DATA_SEVICO", string.Format(formatoNegrito, ciclocValidadeContato.DtaAtualizacao.Value.ToShortDateString()));

            // Combines the phone's country code, area code and number with the final text to build
            // the link.
            retorno.Url = whatsappModulo.GetURLWhatsApp(dadosCelularCliente.PaisCelular, dadosCelularCliente.DDDCelular, dadosCelularCliente.NumeroCelular, TextoParaCorpoDaMensagem);
            retorno.Sucesso = true;


            return retorno;
        }

        public bool TranferirContatoVendedor(TransferirContatoVendedorModel registro, IDbTransaction transaction = null)
        {
            // Only registro is forwarded to the module.
            return ofiCicloVidaContatoModulo.TranferirContatoVendedor(registro);
        }

        public IEnumerable<CicloVidaContatoSituacaoModel> RetornarListaContatoSituacao()
        {
            return ofiCicloVidaContatoModulo.RetornarListaContatoSituacao();
        }

        /// <summary>
        /// Runs lifecycle generation only after the filter passes validation. Scheduled execution
        /// also reaches the processing through this method.
        /// </summary>
        public string GerarCicloVida(ProcessamentoCicloVidaModel filtro)
        {
            ValidarFiltroAgendamentoCicloVida(filtro);
            // A new module with no context is used here, instead of the context-bound field.
            OfiCicloVidaModulo ofiCicloVidaModulo = new OfiCicloVidaModulo();
            return ofiCicloVidaModulo.ProcessarCiclosVida(filtro);
        }

        #region Agendamentos
        /// <summary>
        /// Collects every problem before raising, so a caller missing both values sees both
        /// messages. Values of zero or less count as missing; for example, Empresa 0 with Revenda 3
        /// yields only "Empresa não informada.".
        /// </summary>
        private void ValidarFiltroAgendamentoCicloVida(ProcessamentoCicloVidaModel filtro)
        {
            ExceptionList exceptionList = new ExceptionList();
            if (filtro == null)
            {
                exceptionList.AddMessage("Nenhum parâmetro informado.");
            }
            else
            {

                if (filtro.Empresa <= 0)
                {
                    exceptionList.AddMessage("Empresa não informada.");
                }

                if (filtro.Revenda <= 0)
                {
                    exceptionList.AddMessage("Revenda não informada.");
                }
            }
            exceptionList.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Stores the whole filter as JSON, leaving out null properties, keyed by empresa, revenda,
        /// FORMULARIO and user.
        /// </summary>
        public bool GravaFiltros(OfiCicloVidaFiltroAgendamentoModel filtro)
        {
            return GerDefault.GravaDefault(filtro.Empresa, filtro.Revenda, FORMULARIO, filtro.Usuario, JsonConvert.SerializeObject(filtro, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        public OfiCicloVidaFiltroAgendamentoModel ObterFiltros(int empresa, int revenda, int usuario)
        {
            // Reads back whatever GravaFiltros stored under the same four keys.
            OfiCicloVidaFiltroAgendamentoModel filtro = new GerDefault().ObterDefault<OfiCicloVidaFiltroAgendamentoModel>(empresa, revenda, FORMULARIO, usuario);
            if (filtro == null)
            {
                // With nothing stored, returns a default whose inner Filtros carries the same
                // empresa and revenda. That inner filter is what GerarCicloVida validates.
                filtro = new OfiCicloVidaFiltroAgendamentoModel { Empresa = empresa, Revenda = revenda, Usuario = usuario, Filtros = new ProcessamentoCicloVidaModel { Empresa = empresa, Revenda = revenda } };
            }
            return filtro;
        }
        /// <summary>
        /// Saves or updates a schedule for this feature. The stored filter goes in as JSON and the
        /// message text as the body. Botao, Formulario, Menu and Panel are then fixed to this
        /// class's values.
        /// </summary>
        public string GravaConfiguracaoAgendamento(AgendamentoOfiCicloVidaModel parametrosAgendamento, bool forcarAlteracaoDoMetodo)
        {
            GerAgendamentoModel agenda = new GerAgendamentoModel(parametrosAgendamento);
            agenda.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            agenda.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);

            // Runs only for an existing schedule (Contador set) when the caller has not forced the
            // change.
            if (!forcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null)
            {
                string botao = agendamentoModulo.ObterBotao(_menuAgendamento, parametrosAgendamento.Contador.Value);

                // If the stored schedule runs another button, this throws status 208 carrying a
                // yes/no question. The caller must repeat the call with forcarAlteracaoDoMetodo
                // true to overwrite it. A missing or empty button passes without asking.
                if (!string.IsNullOrEmpty(botao) && botao != "ExecutaAgendamentoCicloVida")
                {
                    BeltaroException exception = new BeltaroException(
                        $"Operação necessita de confirmação",
                        "",
                        null,
                        208,
                        "",
                        ConfiguracoesComunsDeDialogo.PerguntaSimNao("Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?"));
                    throw exception;
                }
            }

            // These four values tie the saved schedule to ExecutaAgendamentoCicloVida in this
            // class under _menuAgendamento.
            agenda.Botao = "ExecutaAgendamentoCicloVida";
            agenda.Formulario = "MelveLin.Application.Oficina.Modulo.CicloVidaModulo";
            agenda.Menu = _menuAgendamento;
            agenda.Panel = "ProcessamentoCicloVidaModel";

            return agendamentoModulo.GravaAgendamento(agenda);
        }

        /// <summary>
        /// Loads one saved schedule and wraps its first entry in the lifecycle-specific model. A
        /// menu other than _menuAgendamento, or a null result, raises status 500.
        /// </summary>
        private AgendamentoOfiCicloVidaModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            if (menu != _menuAgendamento)
            {
                throw new BeltaroException("Método disponível somente para Processo de Agendamento do Ciclo de Vida", $"Menu inválido: {menu}", new StackTrace(true), 500);
            }

            List<GerAgendamentoModel> agendamentos = agendamentoModulo.ObterAgendamentos(menu, contador);

            if (agendamentos == null)
            {
                throw new BeltaroException("Contador indisponível para Processo de Agendamento do Ciclo de Vida", $"Contador inválido: {contador}", new StackTrace(true), 500);
            }

            AgendamentoOfiCicloVidaModel agenda = new AgendamentoOfiCicloVidaModel(agendamentos[0]);
            return agenda;
        }

        /// <summary>
        /// Loads the schedule, runs generation with its stored filters, then sends the notification
        /// email. The email step's return value is ignored, but a failed send throws after
        /// generation has already run.
        /// </summary>
        public string ExecutaAgendamentoCicloVida(int menu, int contador)
        {
            AgendamentoOfiCicloVidaModel agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);

            string retorno = GerarCicloVida(agenda.ParametrosFiltro.Filtros);
            EnviaEmail(agenda, retorno);
            return retorno;
        }

        /// <summary>
        /// With no destination address, nothing is sent and "Email não configurado." is returned.
        /// The body is always the schedule's message text; the generation result only appears in
        /// the exception.
        /// </summary>
        private string EnviaEmail(AgendamentoOfiCicloVidaModel agenda, string dados)
        {
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {
                // When CorpoNoAssunto is 'S', the message text also becomes the subject; otherwise
                // a fixed subject is used.
                string assuntoEmail = agenda.CorpoNoAssunto == 'S' ? agenda.TextoParaCorpoDaMensagem : ("Processo de Agendamento do Ciclo de Vida");
                string retorno = new GerRevendaModulo().EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino, assuntoEmail, agenda.TextoParaCorpoDaMensagem);

                // Success is judged from the returned text, which must contain both the
                // destination address and "Email enviado". Anything else raises status 503 with
                // the generation result attached.
                if (!retorno.Contains(agenda.EmailDestino) || !retorno.Contains("Email enviado"))
                {
                    throw new BeltaroException(
                        "Falha ao enviar o e-mail com o Processo de Agendamento do Ciclo de Vida",
                        retorno,
                        null,
                        503,
                        agenda.TextoParaCorpoDaMensagem,
                        dados);
                }

                return retorno;
            }

            return "Email não configurado.";
        }

        /// <summary>
        /// Lists every schedule saved under _menuAgendamento as lifecycle models. A null result
        /// from the schedule module yields an empty list.
        /// </summary>
        public List<AgendamentoOfiCicloVidaModel> ObterAgendamentos()
        {
            List<AgendamentoOfiCicloVidaModel> retorno = new List<AgendamentoOfiCicloVidaModel>();
            List<GerAgendamentoModel> agendamentos = agendamentoModulo.ObterAgendamentos(_menuAgendamento);

            if (agendamentos != null)
            {
                foreach (GerAgendamentoModel agendamento in agendamentos)
                {
                    AgendamentoOfiCicloVidaModel agendaCiclo = new AgendamentoOfiCicloVidaModel(agendamento);
                    retorno.Add(agendaCiclo);
                }
            }
            return retorno;
        }
        #endregion

        /// <summary>
        /// Sets the initial screen state: the department panel is visible only when CodigoOrigem is
        /// 16. The department and vendor selectors are enabled by the user's permission checks for
        /// function codes 54 and 316 respectively.
        /// </summary>
        public IniciarCicloVidaResponse IniciarCicloVida(int CodigoOrigem, int Usuario)
        {
            return new IniciarCicloVidaResponse
            {
                PainelDepartamentoVisible = CodigoOrigem == 16,
                SelRegistroDepartamentoEnabled = funcoesGerais.PermissaoFuncao(Usuario, 54),
                SelRegistroVendedorEnabled = funcoesGerais.PermissaoFuncao(Usuario, 316)
            };
        }

    }
}
