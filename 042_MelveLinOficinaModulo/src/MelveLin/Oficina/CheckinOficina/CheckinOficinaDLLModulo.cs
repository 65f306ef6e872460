/*
 * Receives check-in data from the mobile app, splits the branch code into empresa and revenda
 * numbers, and writes the check-in to mob_checkin inside one database transaction. In inclusion
 * mode it can first create a CRM contact and an OFI_ATENDIMENTO schedule inside that same
 * transaction. After the transaction commits, the check-in's requests (with their parts and
 * services) and its checklist answers are deleted and written again. The remaining public methods
 * serve lookups for packages, vehicles, customers and form fields. They call other modules and
 * reshape the results into the app's response types, often through a JSON round trip. One
 * CheckinOficinaMetodosModulo instance, built from the same DbContext, handles schedule lookups,
 * request rewriting and vehicle data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Modulos;
using Newtonsoft.Json;
using MobileCarregarCamposCheckinVWResponse = MelveLin.DTO.Responses.Mobile.CarregarCamposCheckinVWResponse;

namespace MelveLin.Oficina.CheckinOficina
{
    /// <summary>
    /// Check-in da oficina usado pelo aplicativo (antes biblioteca "DLL" do produto): grava o checkin
    /// VW com a sua agenda e atende as consultas do aplicativo sobre os métodos de checkin.
    /// </summary>
    public class CheckinOficinaDLLModulo : BaseModulo
    {
        /// <summary>
        /// Built once in the constructor from this module's DbContext. GravaCheckin uses it for the
        /// busy-consultant check and for rewriting requests, and the lookup methods use it for
        /// vehicle data.
        /// </summary>
        private readonly CheckinOficinaMetodosModulo checkinOficinaMetodosModulo;

        /// <summary>
        /// Chains to the other constructor with a null context, so the helper module is built from
        /// whatever DbContext the base assigns for that case.
        /// </summary>
        public CheckinOficinaDLLModulo() : this(null) { }
        public CheckinOficinaDLLModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Runs after the base constructor, so DbContext here already holds the value the base
            // assigned.
            checkinOficinaMetodosModulo = new CheckinOficinaMetodosModulo(DbContext);
        }

        /// <summary>
        /// Grava o checkin VW. Modo "I" inclui o checkin e, sem agenda informada, cria a agenda
        /// (contato CAC_CONTATO e OFI_ATENDIMENTO); "A"/"N" alteram o checkin informado e marcam a
        /// entrada do veículo na agenda. origemIntegracao marca o contato criado como vindo de
        /// integração (agendamento digital).
        /// </summary>
        public ManterCheckinVWResponse ManterCheckinVW(ManterCheckinVWRequest request, bool origemIntegracao = false)
        {
            var retorno = new ManterCheckinVWResponse();
            // geraAgenda is true here, so an inclusion without a schedule code creates one.
            // PermiteAgendamentoMesmoHorario is compared with the literal "S", so null or any
            // other value keeps the busy-consultant check active. A null request reaches
            // GravaCheckin with a null checkin and gets the "not informed" error.
            retorno.Resposta = GravaCheckin(request?.Filial, request?.CodigoUsuario, request?.Modo, request?.Checkin, request?.Checkin?.CodigoAgenda,
                request?.Checkin?.CodigoConsultor, true, request?.PermiteAgendamentoMesmoHorario == "S", origemIntegracao, out int codigoCheckin, out string codigoAgenda);
            retorno.CodigoCheckin = codigoCheckin;
            // codigoAgenda is null when no schedule was informed or created, so the conversion
            // also receives null in those cases.
            retorno.CodigoAgenda = codigoAgenda.ToLong();
            return retorno;
        }

        /// <summary>
        /// Grava o checkin do aplicativo. Diferente do checkin VW, não cria agenda: o checkin fica
        /// ligado à agenda informada, quando houver.
        /// </summary>
        public ManterCheckinResponse ManterCheckin(ManterCheckinRequest request)
        {
            var retorno = new ManterCheckinResponse();
            // A top-level value takes precedence over the one nested in Checkin, and a blank or
            // whitespace one falls back to the nested value. For example, CodigoAgenda " " with
            // Checkin.CodigoAgenda "15" gives "15".
            var codigoAgenda = string.IsNullOrWhiteSpace(request?.CodigoAgenda) ? request?.Checkin?.CodigoAgenda : request.CodigoAgenda;
            var codigoConsultor = string.IsNullOrWhiteSpace(request?.CodigoConsultor) ? request?.Checkin?.CodigoConsultor : request.CodigoConsultor;
            // geraAgenda is false, so this path never creates a schedule.
            // permiteAgendamentoMesmoHorario is true, so the busy-consultant check is skipped. The
            // schedule output is discarded.
            retorno.Resposta = GravaCheckin(request?.Filial, request?.CodigoUsuario, request?.Modo, request?.Checkin, codigoAgenda, codigoConsultor,
                false, true, false, out int codigoCheckin, out _);
            retorno.CodigoCheckin = codigoCheckin;
            return retorno;
        }

        /// <summary>
        /// Modo "I" inclui o checkin (com geraAgenda e sem agenda informada, cria também a agenda);
        /// "A"/"N" alteram o checkin informado e marcam a entrada do veículo na agenda.
        /// </summary>
        private RespostaResponse GravaCheckin(FilialRequest filial, string codigoUsuario, string modo, CheckinRequestModel checkin, string codigoAgendaInformada,
            string codigoConsultor, bool geraAgenda, bool permiteAgendamentoMesmoHorario, bool origemIntegracao, out int codigoCheckin, out string codigoAgenda)
        {
            // Starts as a failure with Erro 1. Only the last step sets Erro 0, so every early
            // return reports an error.
            var resposta = new RespostaResponse { Erro = 1, Mensagens = new List<object>() };
            codigoCheckin = 0;
            // A blank code or the literal "0" counts as no schedule, so both criaAgenda and the
            // entry-marking update see null.
            codigoAgenda = string.IsNullOrWhiteSpace(codigoAgendaInformada) || codigoAgendaInformada == "0" ? null : codigoAgendaInformada;

            if (checkin == null)
            {
                resposta.Mensagens.Add("Checkin não informado.");
                return resposta;
            }

            // The app's "empresa.revenda" branch code supplies the keys used in every query below.
            ObterEmpresaRevenda(filial, out int empresa, out int revenda);
            // Dashes are stripped, so "ABC-1234" is stored as "ABC1234". BuscarVeiculo applies the
            // same normalisation.
            var placa = checkin.PlacaVeiculo?.Replace("-", "");
            // An empty consultant code becomes null, so both the vendedor column and the busy
            // check see no consultant.
            int? consultor = string.IsNullOrWhiteSpace(codigoConsultor) ? null : codigoConsultor.ToInt();
            // A schedule is created only when the caller allows it, the mode is "I" and no
            // schedule code survived the normalisation above.
            bool criaAgenda = geraAgenda && modo == "I" && codigoAgenda == null;

            // Sem permissão para agendar no mesmo horário, uma agenda do consultor que já ocupa o
            // início informado impede a nova agenda.
            if (criaAgenda && !permiteAgendamentoMesmoHorario && consultor.HasValue && !string.IsNullOrEmpty(checkin.DtaInicio))
            {
                var dataInicio = checkin.DtaInicio.ToDateTime();
                // The check runs before the transaction and returns before any write. A schedule
                // conflicts when it started at or before the requested start and ends strictly
                // after it. For example, a start of 10:00 clashes with 09:30–10:30 but not with
                // 09:00–10:00.
                var agendaOcupada = checkinOficinaMetodosModulo.ObterAgendas(empresa, revenda, dataInicio, codigoConsultor)
                    .Where(x => x.DataAgendamentoDB <= dataInicio && x.DataTerminoDB > dataInicio)
                    .Select(x => x.CodigoAgenda).FirstOrDefault();
                if (!string.IsNullOrEmpty(agendaOcupada))
                {
                    resposta.Mensagens.Add($"O consultor possui a agenda [{agendaOcupada}], dentro do período informado.");
                    return resposta;
                }
            }

            // Everything from the schedule creation to the final mob_checkin update uses this
            // transaction, so a failure in any of these steps undoes all of them.
            var transacao = DbContext.BeginTrasaction();
            try
            {
                if (modo == "I")
                {
                    if (criaAgenda)
                    {
                        // The new contact number also serves as the schedule code. It is stored in
                        // mob_checkin.contato and passed on to the request rewrite.
                        codigoAgenda = IncluiAgenda(checkin, codigoUsuario, empresa, revenda, placa, consultor, origemIntegracao, transacao).ToString();
                    }

                    // The new number is the table-wide maximum plus one, read inside the
                    // transaction, and coalesce makes an empty table yield 1. The maximum is not
                    // filtered by empresa or revenda.
                    codigoCheckin = DbContext.ExecuteScalar<int>("select coalesce(max(nro_checkin), 0) + 1 from mob_checkin", null, transacao);
                    // Only the key columns, the creator, the schedule and the consultant are
                    // written here. The shared update below fills everything else for both
                    // inclusion and alteration.
                    DbContext.Execute(@"
                                insert into mob_checkin
                                 (empresa, revenda, nro_checkin, avaliador, dta_checkin, contato, vendedor)
                                 values
                                 (:Empresa, :Revenda, :NroCheckin, :CodigoUsuario, :DtaCheckin, :Contato, :CodigoConsultor)", new
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        NroCheckin = codigoCheckin,
                        CodigoUsuario = codigoUsuario,
                        DtaCheckin = DateTime.Now,
                        Contato = codigoAgenda,
                        CodigoConsultor = consultor
                    }, transacao);
                }
                else
                {
                    // Any mode other than "I" uses the number sent by the app. A value of 0 or
                    // less skips the updates in the following block.
                    codigoCheckin = checkin.CodigoCheckin;
                }

                if (codigoCheckin > 0)
                {
                    // Nos modos de alteração a agenda informada recebe a entrada do veículo.
                    var aguardandoProducaoMob = "N";
                    // Only alteration modes with a schedule mark the vehicle's entry. In that case
                    // IMPORTADO is written as "S"; otherwise it is "N".
                    if (modo != "I" && codigoAgenda != null)
                    {
                        aguardandoProducaoMob = "S";
                        DbContext.Execute(@"
                                        update OFI_ATENDIMENTO 
                                            set USU_ENTRADA_VEICULO = :CodigoUsuario,
                                                DTA_ENTRADA_VEICULO = :DtaEntrada
                                            where EMPRESA = :Empresa
                                            and REVENDA = :Revenda
                                            and CONTATO = :Contato", new
                        {
                            CodigoUsuario = codigoUsuario,
                            DtaEntrada = DateTime.Now,
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = codigoAgenda
                        }, transacao);
                    }

                    // A brand sent by the app takes precedence. Otherwise the brand registered for
                    // empresa and revenda is used to resolve the vehicle type.
                    var marca = string.IsNullOrEmpty(filial?.Bandeira) ? GerMarcaModulo.ObterMarca(empresa, revenda) : filial.Bandeira;
                    int? tipoVeiculo = new MobTipoVeiculoModulo(DbContext).ObterId(checkin.CodigoTipoVeiculo, marca, transacao);
                    // A zero id from the lookup is stored as null rather than as type 0.
                    if (tipoVeiculo == 0)
                    {
                        tipoVeiculo = null;
                    }

                    // The whole record is overwritten with the values as received, including
                    // nulls, and dta_checkin is set to the current time again. When Veiculo is
                    // absent, the chassis of VeiculoCliente is used instead.
                    DbContext.Execute(@"
                                    update mob_checkin
                                        set proprietario = :Proprietario, 
                                        avaliador = :CodigoUsuario, 
                                        nivel_combustivel = :NivelCombustivel, 
                                        kilometragem = :Quilometragem, 
                                        nro_prisma = :NumeroPrisma, 
                                        cor_prisma = :CorPrisma, 
                                        dta_checkin = :DtaCheckin, 
                                        observacao = :Observacao, 
                                        veiculo = :Veiculo, 
                                        placa = :PlacaVeiculo, 
                                        id_tipo_veiculo = :CodigoTipoVeiculo, 
                                        IMPORTADO = :Importado, 
                                        contato = :Contato
                                        where empresa = :Empresa
                                        and revenda = :Revenda
                                        and nro_checkin = :NroCheckin", new
                    {
                        Proprietario = checkin.Proprietario,
                        CodigoUsuario = codigoUsuario,
                        NivelCombustivel = checkin.NivelCombustivel,
                        Quilometragem = checkin.Quilometragem,
                        NumeroPrisma = checkin.NumeroPrisma,
                        CorPrisma = checkin.CorPrisma,
                        DtaCheckin = DateTime.Now,
                        Observacao = checkin.Observacao,
                        Veiculo = checkin.Veiculo ?? checkin.VeiculoCliente?.Chassi,
                        PlacaVeiculo = placa,
                        CodigoTipoVeiculo = tipoVeiculo,
                        Importado = aguardandoProducaoMob,
                        Contato = codigoAgenda,
                        Empresa = empresa,
                        Revenda = revenda,
                        NroCheckin = codigoCheckin
                    }, transacao);
                }

                // The commit comes before the requests and the checklist are rewritten, so those
                // steps are not part of this transaction.
                DbContext.CommitTransaction(transacao);
            }
            catch (Exception ex)
            {
                // Any failure undoes the whole transaction, including a newly created contact and
                // schedule. codigoCheckin is reset to 0 so the response carries no number.
                DbContext.RollbackTransaction(transacao);
                codigoCheckin = 0;
                resposta.Mensagens.Add("[Erro 7074] " + ex.Message);
                return resposta;
            }

            try
            {
                // These writes receive no transaction. When one of them throws, the committed
                // check-in remains, the response keeps its number with Erro 1, and rows written
                // before the failure stay in place.
                GravaSolicitacoes(checkin, empresa, revenda, codigoCheckin, codigoAgenda);
                GravaItensChecklist(checkin, empresa, revenda, codigoCheckin);
            }
            catch (Exception ex)
            {
                resposta.Mensagens.Add("[Erro 7074] " + ex.Message);
                return resposta;
            }

            resposta.Erro = 0;
            return resposta;
        }

        /// <summary>
        /// Cria a agenda do checkin: o contato da oficina com os padrões dos parâmetros de oficina
        /// e o atendimento (OFI_ATENDIMENTO) no período informado.
        /// </summary>
        private long IncluiAgenda(CheckinRequestModel checkin, string codigoUsuario, int empresa, int revenda, string placa, int? consultor, bool origemIntegracao, IDbTransaction transacao)
        {
            var usuario = codigoUsuario.ToInt();
            // Contact type, subtype, form and traffic origin come from the workshop parameters. A
            // null result falls back to 0 for the numbers and null for the origin.
            var padraoOficina = new OfiParametroModulo(DbContext).ObterPadroesNovoContatoOficina(empresa, revenda, transacao);
            // Customer precedence is CodigoClienteManter, then Cliente.CodigoCliente when
            // positive, then the vehicle's customer, else 0. For example, CodigoClienteManter 0
            // with Cliente.CodigoCliente 812 gives 812.
            int cliente = checkin.CodigoClienteManter > 0 ? checkin.CodigoClienteManter
                        : checkin.Cliente?.CodigoCliente > 0 ? checkin.Cliente.CodigoCliente
                        : checkin.VeiculoCliente?.CodigoCliente ?? 0;

            // The positional literals are passed as they stand. usuario fills both user arguments,
            // and the transaction makes the contact part of the check-in's unit of work.
            long contato = new CacContatoModulo(DbContext).NovoContato(
                "A",
                "ATENDIMENTO NA OFICINA",
                "P",
                "O",
                1,
                padraoOficina?.TipoContato ?? 0,
                padraoOficina?.SubTipoContato ?? 0,
                usuario,
                usuario,
                cliente,
                padraoOficina?.FormaContato ?? 0,
                padraoOficina?.OrigemTrafego,
                empresa,
                revenda,
                bOrigemIntegracao: origemIntegracao,
                transaction: transacao);

            // A non-positive contact number throws. GravaCheckin turns that into a rollback and an
            // error message.
            if (contato <= 0)
            {
                throw new Exception("Não foi possível gerar o contato da agenda.");
            }

            // The vehicle supplies chassis, model and years. The check-in's own plate and a
            // positive mileage take precedence over the vehicle's values.
            var veiculo = checkin.VeiculoCliente;
            // A missing start defaults to now; a missing end stays null.
            DateTime? dataInicio = string.IsNullOrEmpty(checkin.DtaInicio) ? DateTime.Now : checkin.DtaInicio.ToDateTime();
            DateTime? dataTermino = string.IsNullOrEmpty(checkin.DtaTermino) ? null : checkin.DtaTermino.ToDateTime();

            // A customer code of 0 and non-positive years are stored as null. The contact name is
            // the first non-null of owner, customer name and vehicle customer name.
            new OfiAtendimentoModulo(DbContext).InserirOfiAtendimento(new OfiAtendimento
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Origem = 'O',
                Situacao = 0,
                Usuario = usuario,
                BrirazoSolicitacao = 1,
                DtaAgendamento = dataInicio,
                DtaTermino = dataTermino,
                Vendedor = consultor,
                VendedorAgendado = consultor,
                ClienteEmissaoNf = cliente > 0 ? cliente : null,
                ClienteFaturamento = cliente > 0 ? cliente : null,
                Chassi = veiculo?.Chassi,
                Placa = string.IsNullOrEmpty(placa) ? veiculo?.Placa : placa,
                Modelo = veiculo?.CodigoModelo,
                AnoModelo = veiculo?.AnoModelo > 0 ? veiculo.AnoModelo : null,
                AnoFabricacao = veiculo?.AnoFabricacao > 0 ? veiculo.AnoFabricacao : null,
                Kilometragem = checkin.Quilometragem > 0 ? checkin.Quilometragem : veiculo?.Quilometragem,
                NomeContato = checkin.Proprietario ?? checkin.Cliente?.NomeCliente ?? veiculo?.NomeCliente,
                Observacao = checkin.Observacao
            }, transacao);

            // The contact number is also the schedule code that mob_checkin and OFI_ATENDIMENTO
            // share.
            return contato;
        }

        /// <summary>
        /// Regrava as solicitações do checkin com as suas peças e serviços (com o pacote, quando
        /// houver).
        /// </summary>
        private void GravaSolicitacoes(CheckinRequestModel checkin, int empresa, int revenda, int codigoCheckin, string codigoAgenda)
        {
            // The same parameter object serves the delete and every request insert.
            var parametros = new ParametrosCarregarCheckinModel
            {
                Empresa = empresa,
                Revenda = revenda,
                CodigoCheckin = codigoCheckin,
                CodigoAgenda = codigoAgenda
            };

            // Runs before the null check, so it runs even when the app sends no request list.
            checkinOficinaMetodosModulo.ExcluiSolicitacao(parametros);

            if (checkin.Solicitacoes == null)
            {
                return;
            }

            for (int i = 0; i < checkin.Solicitacoes.Count; i++)
            {
                var solicitacao = checkin.Solicitacoes[i];
                // Request numbers are 1-based list positions. The first request and its parts and
                // services all use nro_solicitacao 1.
                int sequencia = i + 1;

                // TipoClassificacao and CodigoExclusao are sent as text only when positive,
                // otherwise as null. Excluida becomes "S" or "N", and a null description becomes
                // an empty string.
                checkinOficinaMetodosModulo.IncluiSolicitacao(parametros, sequencia, solicitacao.DescricaoSolicitacao ?? "", solicitacao.CodigoTipoServico.ToString(),
                    solicitacao.CodigoSolicitacaoOrigem, true,
                    solicitacao.TipoClassificacao > 0 ? solicitacao.TipoClassificacao.ToString() : null,
                    solicitacao.Excluida ? "S" : "N",
                    solicitacao.CodigoExclusao > 0 ? solicitacao.CodigoExclusao.ToString() : null);

                // A null item list is treated as empty.
                foreach (var item in solicitacao.Itens ?? new())
                {
                    string tabela, coluna;
                    // The item type picks the target table and the column that holds the item
                    // code. Any type other than "PCA" or "SRV" is skipped.
                    if (item.TipoItem == "PCA")
                    {
                        tabela = "mob_checkin_peca_solicitada";
                        coluna = "item_estoque";
                    }
                    else if (item.TipoItem == "SRV")
                    {
                        tabela = "mob_checkin_servico_solicitado";
                        coluna = "servico";
                    }
                    else
                    {
                        continue;
                    }

                    // Table and column names come only from the two fixed pairs above, and the
                    // values go through parameters. Quantity and unit price are parsed by
                    // ConverteValor. An empty pack code and a non-positive NroLancamento are
                    // stored as null.
                    DbContext.Execute($@"
                                insert into {tabela}
                                    (empresa, revenda, nro_checkin, nro_solicitacao, {coluna}, quantidade, val_unitario, kit, NRO_LANCAMENTO)
                                    values (:Empresa, :Revenda, :NroCheckin, :NroSolicitacao, :CodigoItem, :Quantidade, :ValorUnitario, :CodigoPacote, :NroLancamento)", new
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        NroCheckin = codigoCheckin,
                        NroSolicitacao = sequencia,
                        CodigoItem = item.CodigoItem,
                        Quantidade = ConverteValor(item.QuantidadeItem),
                        ValorUnitario = ConverteValor(item.ValorUnitario),
                        CodigoPacote = string.IsNullOrEmpty(item.CodigoPacote) ? null : item.CodigoPacote,
                        NroLancamento = item.NroLancamento > 0 ? item.NroLancamento : (int?)null
                    });
                }
            }
        }

        /// <summary>
        /// Regrava os itens do checklist respondidos por categoria.
        /// </summary>
        private void GravaItensChecklist(CheckinRequestModel checkin, int empresa, int revenda, int codigoCheckin)
        {
            // Reused as-is for the delete; each insert builds its own parameters.
            var parametros = new { Empresa = empresa, Revenda = revenda, NroCheckin = codigoCheckin };
            // All stored answers of this check-in are deleted before the new set is written.
            DbContext.Execute(@"delete from mob_checkin_item_checklist
                                 where empresa = :Empresa
                                   and revenda = :Revenda
                                   and nro_checkin = :NroCheckin", parametros);

            // ItensChecklistCategoria takes precedence over CodigosItemChecklistCategoria. When
            // both are null, the delete above leaves the check-in without answers.
            var categorias = checkin.ItensChecklistCategoria ?? checkin.CodigosItemChecklistCategoria;
            if (categorias == null)
            {
                return;
            }

            // Categories are flattened into one sequence, and null item lists count as empty.
            // Booleans become "S" or "N", and a null observation becomes an empty string.
            foreach (var item in categorias.SelectMany(c => c.Itens ?? new()))
            {
                DbContext.Execute(@"
                            insert into mob_checkin_item_checklist (empresa, revenda, nro_checkin, item_checklist, item_ok, reparar, observacao) 
                            values (:Empresa, :Revenda, :NroCheckin, :ItemChecklist, :ItemOk, :Reparar, :Observacao)", new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroCheckin = codigoCheckin,
                    ItemChecklist = item.CodigoItemChecklist,
                    ItemOk = item.Ok ? "S" : "N",
                    Reparar = item.Reparar ? "S" : "N",
                    Observacao = item.Obsevacao ?? ""
                });
            }
        }

        /// <summary>
        /// Pacotes (kits ativos de PEC_KIT) pela descrição e pelo modelo do veículo, com as peças e
        /// os serviços de cada um.
        /// </summary>
        public BuscarPacotesResponse BuscarPacotes(BuscarPacotesRequest request)
        {
            // Always reports Erro 0. The packages are the ObterPacotes results with their kit type
            // dropped.
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);
            return new BuscarPacotesResponse
            {
                Resposta = new RespostaResponse { Erro = 0, Mensagens = new List<object>() },
                Pacotes = ObterPacotes(empresa, revenda, request?.Descricao, request?.CodigoModeloVeiculo).Select(p => p.Pacote).ToList()
            };
        }

        /// <summary>
        /// Pacotes do checkin VW para o modelo do chassi informado, pela descrição do pacote ou do
        /// serviço, agrupados em categorias pelo tipo do kit.
        /// </summary>
        public BuscarPacotesVWResponse BuscarPacotesVW(BuscarPacotesVWRequest request)
        {
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);
            string modelo = null;
            // Without a chassis, or when no vehicle is found, the model stays null and the kit
            // search is not limited by model.
            if (!string.IsNullOrEmpty(request?.Chassi))
            {
                modelo = checkinOficinaMetodosModulo.AlimentaVeiculo(empresa, request.Chassi, null)?.CodigoModelo;
            }

            // The package description takes precedence; when it is blank, the service description
            // is used as the search text.
            var descricao = string.IsNullOrWhiteSpace(request?.Descricao) ? request?.DescricaoServico : request.Descricao;
            // Packages are grouped by their kit type character, each group labelled by
            // DescricaoTipoKit. For example, types 'R', 'R' and 'Z' give two categories, the
            // second labelled "OUTROS/DIVERSOS".
            return new BuscarPacotesVWResponse
            {
                Resposta = new RespostaResponse { Erro = 0, Mensagens = new List<object>() },
                Categorias = ObterPacotes(empresa, revenda, descricao, modelo)
                    .GroupBy(p => p.Tipo)
                    .Select(g => new CategoriaResponse
                    {
                        Codigo = g.Key,
                        Descricao = DescricaoTipoKit(g.Key),
                        Pacotes = g.Select(p => p.Pacote).ToList()
                    }).ToList()
            };
        }

        /// <summary>
        /// Searches active kits by description and model. For each kit that has a code, it reads
        /// the detail, the price mode and the prices, then lists the kit's parts and services as
        /// items with values written as invariant text.
        /// </summary>
        private List<(char Tipo, PacoteResponse Pacote)> ObterPacotes(int empresa, int revenda, string descricao, string modelo)
        {
            var pecKitModulo = new PecKitModulo(DbContext);
            var kits = pecKitModulo.GetPecKit(new ConsultaKit
            {
                Empresa = empresa,
                Revenda = revenda.ToString(),
                kitAtivo = true,
                Descricao = descricao,
                Modelo = modelo
            }, pExcecaoSemRetorno: false, pObrigaFiltro: false, pProcuraTodaDescricao: true, pProcuraModeloNull: true);

            var pacotes = new List<(char, PacoteResponse)>();
            foreach (var kit in kits.Where(k => k.Kit.HasValue))
            {
                int codigoKit = kit.Kit.Value;
                var detalhe = pecKitModulo.GetDetalhePecKit(empresa, codigoKit);
                var calculaPreco = pecKitModulo.ObterCalculaPreco(empresa, codigoKit);
                // An empty price-calculation setting becomes 'N'; otherwise only its first
                // character is passed.
                var preco = pecKitModulo.GetPrecos(empresa, revenda, codigoKit, string.IsNullOrEmpty(calculaPreco) ? 'N' : calculaPreco[0]);

                var itens = new List<ItemResponse>();
                foreach (var peca in new PecPecasKitModulo(DbContext).ListasPecasKit(empresa, codigoKit))
                {
                    // The total is quantity times unit price. For example, 2 and 35.5 give "71.0".
                    itens.Add(new ItemResponse
                    {
                        TipoItem = "PCA",
                        CodigoItem = peca.ItemEstoque.ToString(),
                        DescricaoItem = peca.DesItemEstoque,
                        CodigoPacote = codigoKit.ToString(),
                        QuantidadeItem = FormataValor(peca.Quantidade),
                        ValorUnitario = FormataValor(peca.ValUnitario),
                        TotalItem = FormataValor(peca.Quantidade * peca.ValUnitario)
                    });
                }

                foreach (var servico in new PecKitServicoModulo(DbContext).GetServicosKit(empresa, codigoKit))
                {
                    // The service's time unit acts as its quantity, and a null unit price counts
                    // as 0 in both the price and the total.
                    itens.Add(new ItemResponse
                    {
                        TipoItem = "SRV",
                        CodigoItem = servico.Servico.ToString(),
                        DescricaoItem = servico.DesResumida,
                        CodigoPacote = codigoKit.ToString(),
                        QuantidadeItem = FormataValor(servico.UnidadeTempo),
                        ValorUnitario = FormataValor(servico.ValUnitario ?? 0),
                        TotalItem = FormataValor(servico.UnidadeTempo * (servico.ValUnitario ?? 0))
                    });
                }

                // A missing kit detail is classified as 'O', which DescricaoTipoKit maps to the
                // default label.
                pacotes.Add((detalhe?.Tipo ?? 'O', new PacoteResponse
                {
                    CodigoPacote = codigoKit,
                    Descricao = kit.DesKit,
                    Valor = FormataValor((decimal)preco.PrecoTotal),
                    Itens = itens
                }));
            }

            return pacotes;
        }

        /// <summary>
        /// Maps a kit type character to its category label. Any unlisted character, including 'O',
        /// falls to "OUTROS/DIVERSOS".
        /// </summary>
        private static string DescricaoTipoKit(char tipo)
        {
            return tipo switch
            {
                'A' => "ACESSÓRIOS",
                'C' => "CONJUNTO",
                'K' => "KIT",
                'R' => "REVISÃO",
                'M' => "MANUTENÇÃO",
                _ => "OUTROS/DIVERSOS"
            };
        }

        /// <summary>
        /// Veículo pelo chassi ou pela placa, com a quilometragem da última OS.
        /// </summary>
        public BuscarVeiculoResponse BuscarVeiculo(BuscarVeiculoRequest request)
        {
            // This request carries only CodigoFilial, so it is wrapped in a FilialRequest to reuse
            // the same "empresa.revenda" split.
            ObterEmpresaRevenda(new FilialRequest { CodigoFilial = request?.CodigoFilial }, out int empresa, out int revenda);
            var resultado = checkinOficinaMetodosModulo.BuscarVeiculo(new BuscarVeiculoRequestModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = request?.Chassi,
                Placa = request?.Placa?.Replace("-", "")
            });

            // The vehicle is copied into the app's shape by a JSON round trip, matching properties
            // by name.
            return new BuscarVeiculoResponse
            {
                Resposta = ConverteResposta(resultado.Resposta),
                Veiculo = resultado.Veiculo == null ? null : Converte<VeiculoResponse>(resultado.Veiculo)
            };
        }

        /// <summary>
        /// Inclui ou altera os dados do veículo (ficha de seguimento).
        /// </summary>
        public ManterDadosVeiculoResponse ManterDadosVeiculo(ManterDadosVeiculoRequest request)
        {
            // The raw Modo and user code are forwarded to OfiFichaSeguimentoModulo, which decides
            // between inclusion and alteration.
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);
            var resultado = new OfiFichaSeguimentoModulo(DbContext).ManterDadosVeiculo(new ManterDadosVeiculoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Modo = request?.Modo,
                CodigoUsuario = request?.CodigoUsuario,
                Veiculo = request?.Veiculo
            });

            // A null result yields Erro 0 with no messages, because ConverteResposta reads null
            // that way.
            return new ManterDadosVeiculoResponse { Resposta = ConverteResposta(resultado?.Resposta) };
        }

        /// <summary>
        /// Inclui ou altera o cliente, validando o CPF/CNPJ.
        /// </summary>
        public ManterDadosClienteResponse ManterDadosCliente(ManterDadosClienteRequest request)
        {
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);
            // FatClienteModulo is created without this module's DbContext. A null request gives
            // user 0.
            var resultado = new FatClienteModulo().ManterDadosCliente(new ManterDadosClienteModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Modo = request?.Modo,
                CodigoUsuario = request?.CodigoUsuario.ToInt() ?? 0,
                Cliente = request?.Cliente
            }, true);

            return new ManterDadosClienteResponse
            {
                CodigoCliente = resultado?.CodigoCliente ?? 0,
                Resposta = ConverteResposta(resultado?.Resposta)
            };
        }

        /// <summary>
        /// Campos do checkin: tipos de veículo da bandeira, checklist por categoria, tipos de
        /// serviço, cores, combustíveis e tipos de via.
        /// </summary>
        public CarregarCamposCheckinResponse CarregarCamposCheckin(CarregarCamposCheckinRequest request)
        {
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);
            // Same brand rule as GravaCheckin: the app's Bandeira takes precedence, otherwise the
            // registered brand.
            var marca = string.IsNullOrEmpty(request?.Filial?.Bandeira) ? GerMarcaModulo.ObterMarca(empresa, revenda) : request.Filial.Bandeira;

            // The left join gives items without a category code 0 and the name "SEM CATEGORIA".
            var itensChecklist = DbContext.ObterLista<ItemChecklistCategoriaDBModel>(@"
                            select MIC.ITEM_CHECKLIST CodigoItemChecklist,
                                   MIC.DESCRICAO DescricaoItem,
                                   MIC.TIPO Tipo,
                                   COALESCE(MCC.CATEGORIA, 0) CodigoCategoria,
                                   COALESCE(MCC.DESCRICAO, 'SEM CATEGORIA') Categoria
                              from MOB_ITEM_CHECKLIST MIC
                              left join MOB_CHECKLIST_CATEGORIA MCC
                                on MCC.EMPRESA = MIC.EMPRESA
                               and MCC.CATEGORIA = MIC.CATEGORIA
                             where MIC.EMPRESA = :Empresa
                             order by MCC.DESCRICAO, MIC.DESCRICAO", new { Empresa = empresa });

            // The same checklist rows feed a flat list and a per-category grouping. GroupBy keeps
            // the query order, so categories appear in the order of their first row and take the
            // name from that row. Vehicle types are filtered by brand in memory.
            return new CarregarCamposCheckinResponse
            {
                Resposta = new RespostaResponse { Erro = 0, Mensagens = new List<object>() },
                TiposVeiculos = new MobTipoVeiculoModulo(DbContext).RetornaListaTipoVeiculo()
                    .Where(t => t.Marca == marca)
                    .Select(t => new TiposVeiculoResponse { CodigoTipoVeiculo = t.IdTipoVeiculo, DescricaoTipoVeiculo = t.Descricao })
                    .ToList(),
                ItensChecklist = itensChecklist.Select(i => (object)new ItemCheckListResponse { CodigoItemChecklist = i.CodigoItemChecklist, DescricaoItem = i.DescricaoItem, Tipo = i.Tipo }).ToList(),
                ItensChecklistCategorias = itensChecklist.GroupBy(i => i.CodigoCategoria).Select(g => new ItensChecklistCategoriaResponse
                {
                    CodigoCategoria = g.Key,
                    Categoria = g.First().Categoria,
                    Itens = g.Select(i => new ItemCheckListResponse { CodigoItemChecklist = i.CodigoItemChecklist, DescricaoItem = i.DescricaoItem, Tipo = i.Tipo }).ToList()
                }).ToList(),
                TiposServicos = Converte<List<TiposServicoResponse>>(new OfiTipoServicoModulo().GetOfiTipoServicoSimples(empresa, revenda)),
                Cores = Converte<List<CoresResponse>>(new CoresModulo().GetCorVeiculoSimples(empresa)),
                TiposCombustivel = Converte<List<TiposCombustivelResponse>>(new VeiCombustivelModulo().GetListaCombustivelSimples()),
                TiposVia = Converte<List<TiposViaResponse>>(new GerTipoviaModulo().ObterTiposViaSimples())
            };
        }

        /// <summary>
        /// Campos do checkin VW, os mesmos de CheckinOficinaMetodosModulo.CarregarCamposCheckinVW.
        /// </summary>
        public MobileCarregarCamposCheckinVWResponse CarregarCamposCheckinVW(CarregarCamposCheckinVWRequest request)
        {
            // Only empresa, revenda and the request's Bandeira are forwarded to the helper.
            ObterEmpresaRevenda(request?.Filial, out int empresa, out int revenda);
            var campos = checkinOficinaMetodosModulo.CarregarCamposCheckinVW(new CarregarCamposCheckinModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Bandeira = request?.Filial?.Bandeira
            });

            // The helper's model and the app's response type are matched by property name through
            // the JSON round trip.
            return Converte<MobileCarregarCamposCheckinVWResponse>(campos);
        }

        /// <summary>
        /// A null response maps to Erro 0 with an empty message list, so a missing result reads as
        /// success.
        /// </summary>
        private static RespostaResponse ConverteResposta(RespostaDelphiModel resposta)
        {
            return new RespostaResponse
            {
                Erro = resposta?.Erro ?? 0,
                Mensagens = resposta?.Mensagens?.Cast<object>().ToList() ?? new List<object>()
            };
        }

        /// <summary>
        /// As respostas do aplicativo têm os mesmos campos dos modelos da oficina.
        /// </summary>
        private static T Converte<T>(object origem)
        {
            // Serialises and deserialises with Newtonsoft.Json. Properties are matched by name,
            // properties without a same-named target are dropped, and the result does not share
            // references with the source.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(origem));
        }

        private static string FormataValor(decimal valor)
        {
            // Invariant culture keeps the point as the decimal separator, so 12.5m becomes "12.5"
            // whatever the server locale.
            return valor.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Row shape for the checklist query in CarregarCamposCheckin; the SQL aliases match these
        /// property names.
        /// </summary>
        private class ItemChecklistCategoriaDBModel
        {
            public int CodigoItemChecklist { get; set; }
            public string DescricaoItem { get; set; }
            public string Tipo { get; set; }
            public int CodigoCategoria { get; set; }
            public string Categoria { get; set; }
        }

        /// <summary>
        /// Valores do aplicativo chegam como texto com ponto decimal ("12.5").
        /// </summary>
        private static decimal ConverteValor(string valor)
        {
            // Commas become points before an invariant parse, so "12,5" and "12.5" both give 12.5,
            // and blank text gives 0. Non-numeric text throws, which GravaCheckin reports as an
            // error after the commit.
            return string.IsNullOrWhiteSpace(valor) ? 0 : Convert.ToDecimal(valor.Replace(",", "."), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// CodigoFilial do aplicativo é "empresa.revenda".
        /// </summary>
        private static void ObterEmpresaRevenda(FilialRequest filial, out int empresa, out int revenda)
        {
            // Splits on '.', so "3.12" gives empresa 3 and revenda 12. Without a second part,
            // revenda is 0, and parts after the second are ignored.
            var partes = (filial?.CodigoFilial ?? "").Split('.');
            empresa = partes.Length > 0 ? partes[0].ToInt() : 0;
            revenda = partes.Length > 1 ? partes[1].ToInt() : 0;
        }
    }
}
