/*
 * Builds the data for the dialogs that start and finish a mechanic's CDT on a service order.
 * ValidacoesPreModalInicioCdt checks the chosen mechanic and service against the CDT and workshop
 * parameters, throwing BeltaroException at the first rule that fails, and packs what it read into
 * a RetornaValidacaoCdt that DadosModalInicioCdt turns into start-dialog data. DadosModalInicioCdt
 * copies those fields, sets the ControleTela flags, lists the order's other services and, when
 * configured, deletes schedule entries that no longer line up with the order's services.
 * EncerrarModalCdt chains ValidacoesPreModalEncerraCdt into DadosModalEncerrarCdt, which gathers
 * the mechanic's open services and the services already posted on the order.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Returns start-dialog data built only from the validated request plus lookups.
        /// OutrosServicosOs starts as an empty list, so callers get an empty list rather than null
        /// when the permission check below fails.
        /// </summary>
        private DadosModalInicioCdt DadosModalInicioCdt(RetornaValidacaoCdt request)
        {
            var retorno = new DadosModalInicioCdt();
            var OfiServicoOSModulo = new OfiServicoOSModulo();
            var OfiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            retorno.OutrosServicosOs = new List<OutrosServicosOsCdt>();
            retorno.ControleTela = new ControleTelaInicioCdt();

            // Any positive mechanic code sets this flag to false; a zero or null code leaves it at
            // whatever ControleTelaInicioCdt sets by default.
            if (request.CodigoMecanico > 0)
            {
                retorno.ControleTela.HabilitaInteracaoMecanico = false;
            }

            retorno.Empresa = request.Empresa;
            retorno.Revenda = request.Revenda;
            retorno.MostrarTodosServicos = request.MostrarTodosServicos;
            retorno.NroOs = request.NroOs;
            retorno.NroLancamento = request.NroLancamento;
            retorno.NroLancamentoOs = request.NroLancamentoOs;
            retorno.Servico = request.Servico;
            retorno.Descricao = request.Descricao;
            retorno.MaoDeObra = request.MaoDeObra;
            retorno.DesMaoDeObra = request.DesMaoDeObra;
            // Quantidade and HoraPadrao both come from request.Quantidade passed through
            // Trunca(2); a null quantity leaves both null.
            retorno.Quantidade = request.Quantidade == null ? null : request.Quantidade?.Trunca(2);
            retorno.HoraPadrao = request.Quantidade == null ? null : request.Quantidade?.Trunca(2);
            retorno.TipoServico = request.TipoServico;
            retorno.CodigoMecanico = request.CodigoMecanico;
            // Section code and section name for both mechanic and service come from the mechanic's
            // record, so InformacaoMecanico must not be null here.
            retorno.SecaoMecanico = request.InformacaoMecanico.SecaoOficina;
            retorno.SecaoServico = request.InformacaoMecanico.SecaoOficina;
            retorno.TipoHora = 'N';
            // The start time is always the value from DataHoraBD; request.DataInicioCdt is never
            // copied and only decides below whether the schedule is checked.
            retorno.DataInicioCdt = funcoesGerais.DataHoraBD();

            // The same rule locks the final-hour field in DadosModalEncerrarCdt: parameter
            // HoraIniFim "S" or permission function 239 for the user.
            if(request.ParametroCdt.HoraIniFim == "S" || funcoesGerais.PermissaoFuncao(request.Usuario, 239))
            {
                retorno.ControleTela.HabilitaInteracaoHoraInicial = false;
            }

            if (request.ParametroCdt.HoraPadrao == "S")
            {
                retorno.ControleTela.HabilitaInteracaoHoraPadrao = false;
            }
            retorno.Modelo = request.Modelo;
            retorno.Engenharia = request.Engenharia;
            retorno.Adicional = request.Adicional;
            retorno.DesMecanico = request.DesMecanico;
            retorno.DesSecaoMecanico = request.DesSecaoMecanico;
            retorno.DesSecaoServico = request.DesSecaoMecanico;
            // Without permission function 50, neither the schedule check nor the other-services
            // list runs, and the method returns with OutrosServicosOs empty.
            if (funcoesGerais.PermissaoFuncao(request.Usuario, 50))
            {
                var revenda = new GerRevendaModulo().ObterMarca(request.Empresa);
                // A null NroOs is sent as 0, and the brand from ObterMarca(Empresa) is passed
                // along as the last argument.
                var resultadoLancamentos = OfiServicoOSModulo.RetornaDadosOfiServicoOsCdt(request.Empresa, request.Revenda, request.NroOs ?? 0, request.InformacaoMecanico.Mecanico, request.MostrarTodosServicos, null, revenda);

                if (resultadoLancamentos.Count > 0)
                {
                    // Schedule entries are only deleted when the order has at least one service,
                    // the request carries a start date and AjustarHorAgendaMec is 'S'.
                    if (request.DataInicioCdt != null)
                    {
                        var horaExecucao = request.ParametroCdt.AjustarHorAgendaMec;

                        if (horaExecucao == 'S')
                        {
                            // DataInicioCdt is known to be non-null here, so the DateTime.Now
                            // fallback never applies.
                            var ofiProgOficina = OfiProgramacaoOficinaModulo.SelecionaProgramacaoOficinaCdt(request.Empresa, request.Revenda, request.InformacaoMecanico.Mecanico, request.DataInicioCdt.GetValueOrDefault(DateTime.Now));

                            bool agendamentoIgual = true;
                            // restanteServico is the index into resultadoLancamentos, advanced
                            // once per schedule entry. Example: schedule dates A, B, C against
                            // service dates A, X gives a match for A, a mismatch for B, and
                            // deletes the entries at B and C.
                            var restanteServico = 0;

                            if (ofiProgOficina.Count > 0)
                            {
                                // Walks the mechanic's schedule entries in order alongside the OS
                                // services, comparing each entry's date with the service at the
                                // same position. While dates keep matching, nothing is removed.
                                // From the first mismatch on, that entry and every later entry
                                // are deleted. A missing service or a service without schedule
                                // date counts as a mismatch.
                                foreach (var item in ofiProgOficina)
                                {
                                    if (agendamentoIgual == true)
                                    {
                                        if (restanteServico < resultadoLancamentos.Count && resultadoLancamentos[restanteServico].DtaAgendamento.HasValue && item.DtaAgendamento.ComparaDatasDatime(resultadoLancamentos[restanteServico].DtaAgendamento.Value) == 0)
                                        {
                                            agendamentoIgual = true;
                                        }
                                        else
                                        {
                                            agendamentoIgual = false;
                                        }
                                    }
                                    if (agendamentoIgual == false)
                                    {
                                        // Deletes the current item's schedule entry once.
                                        // Uses request.CodigoMecanico, not
                                        // InformacaoMecanico.Mecanico as the select above
                                        // does, so a null code deletes for mecanico 0.
                                        OfiProgramacaoOficinaModulo.ExcluiRegistroOfiProgramacaoOficina(request.Empresa, request.Revenda, request.CodigoMecanico ?? 0, item.DtaAgendamento);
                                    }
                                    restanteServico++;
                                }
                            }
                        }
                    }
                }

                // The services are mapped first, then the one whose NroLancamento equals the
                // request's is left out, so the dialog lists only the order's other services.
                foreach (var servico in RetornaOutrosServicosAux(resultadoLancamentos, request.Empresa, request.Revenda))
                { 
                    if (servico.NroLancamento != request.NroLancamento)
                    {
                        retorno.OutrosServicosOs.Add(servico);
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Maps each OS service to a dialog row, choosing the labor text from the dealer's brand.
        /// </summary>
        private List<OutrosServicosOsCdt> RetornaOutrosServicosAux(List<OfiServicoOsIniciaCdt> resultadoLancamentos, int empresa, int revenda)
        {
            var retorno = new List<OutrosServicosOsCdt>();

            foreach (var servico in resultadoLancamentos)
            {
                var item = new OutrosServicosOsCdt
                {
                    NroLancamento = servico.NroLancamento,
                    Modelo = servico.ModeloServico,
                    Descricao = servico.DesResumida,
                    TipoServico = servico.TipoServico,
                    Quantidade = servico.Quantidade,
                    DtaAgendamento = servico.DtaAgendamento
                };

                // ObterMarca(empresa, revenda) is called again for every service in the list.
                if (new GerRevendaModulo().ObterMarca(empresa, revenda) != "GM")
                {
                    item.MaoDeObra = servico.MaodeObra;
                }
                else
                {
                    // For brand "GM", the labor text joins labor, engineering detail and
                    // additional service, each followed by a space; a null part becomes an empty
                    // string, leaving a double space.
                    item.MaoDeObra = $"{servico.MaodeObra} {servico.DetalhamentoEngenharia} {servico.AdicionalServico} ";
                }

                retorno.Add(item);
            }

            return retorno;
        }

        /// <summary>
        /// Checks run in this order and the first failure throws BeltaroException with its message:
        /// mechanic not available, last CDT not closed today, open service, non-productive
        /// mechanic, earlier scheduled service, then missing authorization.
        /// </summary>
        private RetornaValidacaoCdt ValidacoesPreModalInicioCdt(ValidacoesIniciaCdt request)
        {
            var parametroCdt = new OfiParametroCDTModulo();
            var parametro = new OfiParametroModulo();
            var mecanicoModulo = new OfiMecanicoModulo();
            var secao = new OfiSecaoModulo();
            var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            var retorno = new RetornaValidacaoCdt();

            // A null mechanic code is looked up as mechanic 0 in the list of mechanics available
            // to the user.
            var mecanico = mecanicoModulo.ObtemMecanicosDisponiveis(request.Empresa, request.Revenda, request.Usuario).Find(x => x.Mecanico == request.Mecanico.GetValueOrDefault(0));
            if (mecanico == null)
            {
                throw new BeltaroException("Mecanico não encontrado!");
            }

            // A null CdtAberto counts as 'N', so only an explicit 'S' blocks the start.
            var existeServicoAberto = mecanico.CdtAberto.GetValueOrDefault('N') == 'S' ? true : false;

            var paramCdt = parametroCdt.GetParametroCDT(request.Empresa, request.Revenda);

            // A null DataInicio is replaced on the request object itself with 30 Dec 1899 UTC,
            // which serves only as the fallback date in the schedule check below.
            if (request.DataInicio == null)
            {
                request.DataInicio = new DateTime(1899, 12, 30, 0, 0, 0, DateTimeKind.Utc);
            }
            // When the last CDT has situation "A", its DataUltimoCDT must have a value, and its
            // date must be today or the start is refused.
            if (paramCdt.SituacaoUltimoCDT == "A")
            {
                if (paramCdt.DataUltimoCDT.Value.Date != DateTime.Now.Date)
                {
                    throw new BeltaroException("O processo de encerramento automático ainda não foi executado.");
                }
            }
            if (existeServicoAberto)
            {
                throw new BeltaroException("Mecânico já possui serviço aberto.");
            }

            // With AtualizarImprodutivo "N", a mechanic whose Produtivo is not 'S' (null counts as
            // 'N') is refused.
            if (paramCdt.AtualizarImprodutivo == "N" && mecanico.Produtivo.GetValueOrDefault('N') != 'S')
            {
                throw new BeltaroException("Mecânico já possui serviço aberto.");
            }

            // AjustarHorAgendaMec is compared with 'S' in DadosModalInicioCdt; as an int, 'S' is
            // 83, so this is the same setting.
            int? horaExecucao = paramCdt.AjustarHorAgendaMec;
            if (horaExecucao == 83)
            {
                // The lookup uses the selected service's schedule date, or DataInicio when that
                // date is null; any returned record refuses the start.
                if (ofiProgramacaoOficinaModulo.SelecionaProgramacaoOficinaSituacaoA(request.Empresa, request.Revenda, request.Mecanico ?? 0, request.ServicoSelecionado.DtaAgendamento ?? request.DataInicio.Value) != null)
                {
                    throw new BeltaroException("Existe um serviço anterior agendado. \n " +
                        "Aponte o primeiro serviço pendente, ou altere o agendamento.");
                }
            }

            // Refused when workshop parameter ApontamentoMecanico is 'S' and the selected service
            // has Autorizacao 42; the message names model and labor.
            if (parametro.ObterRegistroOfiParametro(request.Empresa, request.Revenda).ApontamentoMecanico == 'S' && request.ServicoSelecionado.Autorizacao == 42)
            {
                throw new BeltaroException($"O serviço [{request.ServicoSelecionado.ModeloServico + " - " + request.ServicoSelecionado.MaodeObra}] necessita de autorização.");
            }

            retorno.Empresa = request.Empresa;
            retorno.Revenda = request.Revenda;
            retorno.CodigoMecanico = request.Mecanico ?? 0;
            retorno.NroOs = request.ServicoSelecionado.NroOs ?? 0;
            retorno.NroLancamento = request.ServicoSelecionado.NroLancamento ?? 0;
            // NroLancamento and NroLancamentoOs both take the selected service's NroLancamento,
            // with null becoming 0.
            retorno.NroLancamentoOs = request.ServicoSelecionado.NroLancamento ?? 0;
            retorno.Servico = request.ServicoSelecionado.Servico;
            retorno.Descricao = request.ServicoSelecionado.Descricao;
            retorno.MaoDeObra = request.ServicoSelecionado.MaodeObra;
            retorno.DesMaoDeObra = request.ServicoSelecionado.DesResumida;
            // HoraPadrao wins over Quantidade when it has a value: HoraPadrao 1.5 and Quantidade 2
            // give 1.5; a null HoraPadrao gives 2.
            retorno.Quantidade = !request.ServicoSelecionado.HoraPadrao.HasValue ? request.ServicoSelecionado.Quantidade : request.ServicoSelecionado.HoraPadrao;
            retorno.TipoServico = request.ServicoSelecionado.TipoServico;
            retorno.Modelo = request.ServicoSelecionado.ModeloServico;
            retorno.Engenharia = request.ServicoSelecionado.DetalhamentoEngenharia;
            retorno.Adicional = request.ServicoSelecionado.AdicionalServico;
            retorno.DesMecanico = mecanico.Nome;
            retorno.SecaoMecanico = mecanico.SecaoOficina;
            retorno.DesSecaoMecanico = secao.RetornaDadosSecaoOficina(request.Empresa, request.Revenda, mecanico.SecaoOficina).DesSecao;
            retorno.InformacaoMecanico = mecanicoModulo.ObterOfiMecanico(request.Empresa, request.Revenda, mecanico.Mecanico);
            retorno.ParametroCdt = paramCdt;
            if (request.MostrarServicosParados)
            {
                retorno.MostrarTodosServicos = 'S';
            }
            else
            {
                retorno.MostrarTodosServicos = 'N';
            }

            // Only a service in situation "Agendado" passes a start date, its schedule date;
            // otherwise DataInicioCdt stays unset and DadosModalInicioCdt skips the schedule
            // check.
            if(request.ServicoSelecionado.Situacao == "Agendado")
            {
                retorno.DataInicioCdt = request.ServicoSelecionado.DtaAgendamento;
            }

            return retorno;

        }

        /// <summary>
        /// Validation runs first, and any rule failure surfaces as a BeltaroException before screen
        /// data is built.
        /// </summary>
        public DadosModalEncerrarCdt EncerrarModalCdt(ValidacoesEncerraCdt request)
        {
            var preValidacoes = ValidacoesPreModalEncerraCdt(request);
            return DadosModalEncerrarCdt(preValidacoes);
        }

        /// <summary>
        /// Builds finish-dialog data: the mechanic's services in progress, the order's other posted
        /// services, the final hour and the copied request fields.
        /// </summary>
        private DadosModalEncerrarCdt DadosModalEncerrarCdt(RetornaValidacaoEncerrarCdt request)
        {

            var retorno = new DadosModalEncerrarCdt();
            var OfiServicoOSModulo = new OfiServicoOSModulo();
            retorno.ServicosLancados = new List<RetornaOutrosServicosOs>();
            retorno.ServicosEmAndamento = new List<RetornaSqlOutrosServicosAnd>();
            retorno.ControleTela = new ControleTelaEncerrarCdt();

            var listaLancamentos = "";
            // The requisition type is read once and used both for the open-service lookup and for
            // the posted-services request.
            int? TipoRequisicao = OfiServicoOSModulo.ObterTipoRequisicao(request.Empresa, request.Revenda, request.NroOs ?? 0, request.NroLancamento ?? 0);

            retorno.DataInicioCdt = request.ParametroCdt.DataUltimoCDT;
            retorno.ControleTela.HabilitaInteracaoDataFinal = false;

            List<RetornaSqlOutrosServicosAnd> servicosEmAberto = RetornaOutrosServicosAbertos(request.Empresa, request.Revenda, request.CodigoMecanico ?? 0, TipoRequisicao);

            if (servicosEmAberto.Count > 0)
            {
                // Collects positive launch numbers as a comma-separated string: 12, null, 0, 15
                // give "12,15". With no such numbers the string stays empty.
                foreach (var item in servicosEmAberto)
                {
                    if (item.NroLancamento != null)
                    {
                        if (item.NroLancamento > 0)
                        {
                            listaLancamentos += $"{item.NroLancamento},";
                        }
                    }
                }
                if (listaLancamentos.EndsWith(','))
                {
                    listaLancamentos = listaLancamentos.Remove(listaLancamentos.Length - 1);
                }
            }
            // The full open-service list is returned, including items whose NroLancamento was
            // skipped above.
            retorno.ServicosEmAndamento = servicosEmAberto;

            // Posted services are loaded only for an order number above zero and permission
            // function 20; otherwise ServicosLancados stays an empty list.
            if (request.NroOs.Value > 0 && funcoesGerais.PermissaoFuncao(request.Usuario, 20))
            {

                OutrosServicosOsRequest outroServico = new OutrosServicosOsRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs ?? 0,
                    Mecanico = request.CodigoMecanico ?? 0,
                    TipoRequisicao = TipoRequisicao,
                    NroLancamento = request.NroLancamento ?? 0,
                    ListaLancamentos = listaLancamentos
                };

                retorno.ServicosLancados = OfiServicoOSModulo.RetornaOutrosServicosOs(outroServico);
            }

            // The proposed final hour comes from DataHoraBD, and the same HoraIniFim / function
            // 239 rule as the start dialog locks it.
            retorno.HoraFinal = funcoesGerais.DataHoraBD();

            if (request.ParametroCdt.HoraIniFim == "S" || funcoesGerais.PermissaoFuncao(request.Usuario, 239))
            {
                retorno.ControleTela.HabilitaInteracaoHoraFinal = false;
            }

            // Identity and mechanic fields are copied straight from the validated request so the
            // finish step receives them unchanged.
            retorno.Empresa = request.Empresa;
            retorno.Revenda = request.Revenda;
            retorno.NroOs = request.NroOs;
            retorno.Usuario = request.Usuario;
            retorno.NroLancamento = request.NroLancamento;
            retorno.DataInicioCdt = request.DataInicioCdt;
            retorno.CodigoMecanico = request.CodigoMecanico;
            retorno.DesMecanico = request.DesMecanico;
            retorno.Modelo = request.Modelo;
            retorno.ParametroCdt = request.ParametroCdt;
            retorno.InformacaoMecanico = request.InformacaoMecanico;
            retorno.ObservacaoMecanico = request.ObservacaoMecanico;
            
            return retorno;
        }
    }
}
