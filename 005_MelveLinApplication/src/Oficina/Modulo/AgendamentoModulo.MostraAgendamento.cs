/*
 * Builds and guards the data behind the workshop scheduling screen, and records recall requests,
 * follow-up contacts and plate lookups for appointments. MostraAgendamento fills a caller-owned
 * response from several sources in a fixed order: the CRM contact or the workshop parameters, then
 * the client record, then the planned attendance record, then addresses and an
 * outdated-registration notice. Only after that does it decide which inputs are enabled.
 * VerificaSeBloqueiaTela is a separate pass over the same ControleInputVisiveis flags, so
 * whichever of the two runs last wins for the flags both touch. The remaining methods each stand
 * alone, reading the dealer brand, the PPS service or the database.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {
        #region Public Methods

        /// <summary>
        /// Creates a new contact that copies campaign, date, client, chassis, revision type and
        /// scheduling year/month from an existing contact, then closes it at once through
        /// FechaContatoRevisao. The source contact must exist, because promessa is dereferenced
        /// without a null check.
        /// </summary>
        public void CriaContatoAtivo(int empresa, int revenda, long contato, int usuario, IDbTransaction transaction = null)
        {
            var contatoModulo = new CacContatoModulo(DbContext);

            var promessa = contatoModulo.ObterDetalheCacContato(empresa, revenda, contato, transaction);

            var parametros = new OfiParametroModulo(DbContext).ObterRegistroOfiParametro(empresa, revenda, transaction);

            // This is the only lookup here that does not receive the transaction. 'O' selects the
            // department that RetornaDepartamento returns for this company and dealer.
            var departamento = new GerDepartamentoModulo().RetornaDepartamento(empresa, revenda, 'O');

            // Reserves the next CONTATO number in CAC_CONTATO inside the same transaction, so the
            // insert and the close below use a number that belongs to this unit of work.
            var nroContato = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(empresa, revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transaction);

            contatoModulo.CriaRegistroCacContato(new CacContatoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = nroContato,
                Campanha = promessa.Campanha,
                DtaContato = promessa.DtaContato,
                Situacao = 'A',
                DesContato = "AJUSTE DE INVENTARIO",
                AtivoPassivo = 'P',
                Departamento = departamento,
                TipoContato = parametros.TipoContato,
                SubTipoContato = parametros.SubTipoContato,
                UsuarioAbriu = usuario,
                UsuarioEncaminhado = usuario,
                UsuarioEncaminhadoOriginal = usuario,
                FormaContato = parametros.FormaContato,
                Origem = 'R',
                OrigemTrafego = parametros.OrigemTrafego,
                Cliente = promessa.Cliente,
                FormaCadastro = 'A',
                TipoRevisaoServico = promessa.TipoRevisaoServico,
                Chassi = promessa.Chassi,
                AnoAgendamento = promessa.AnoAgendamento,
                MesAgendamento = promessa.MesAgendamento,
                Lembrar = 0
            }, transaction);

            // Closes the contact just created, passing its freshly reserved number together with
            // the same transaction and user.
            FechaContatoRevisao(empresa, revenda, nroContato, 0, transaction: transaction, usuario: usuario);
        }

        /// <summary>
        /// Both parameters are passed by ref, but only response is written. Callers may pre-fill
        /// it, and any field this method does not reach keeps the caller's value.
        /// </summary>
        public void MostraAgendamento(ref IniciarAgendamentoResponse response, ref IniciarAgendamentoRequest request)
        {

            var funcoesGerais = new FuncoesGerais();
            var fatClienteEnderecoModulo = new FatClienteEnderecoModulo();
            var fatVendedorModulo = new FatVendedorModulo();
            var cacContatoModulo = new CacContatoModulo();

            var modParametro = new OfiParametroModulo(request.Empresa, request.Revenda);

            var parametro = modParametro.ObterRegistroOfiParametro(request.Empresa, request.Revenda);

            // Runs the LGPD check for the client before any client or contact data is loaded into
            // the response.
            new FatClienteLGPDModulo().VerificaClienteLGPD(request.Empresa, request.Revenda, request.Cliente, "RECEPCAOOFI");

            // The contact is looked up with the vendor's company and dealer, not
            // request.Empresa/Revenda. A null result switches the method to parameter-based
            // defaults below.
            var registroContato = cacContatoModulo.ObterDetalheCacContato(request.EmpresaVendedor, request.RevendaVendedor, request.Contato);

            // Creates the flag holder only when the caller did not supply one, so that the
            // enable/disable assignments at the end never hit a null.
            response.ControleInputVisiveis ??= new ControleInputVisivelAgendamentoModel();

            if (registroContato != null)
            {
                response.NomeContato = registroContato.PessoaContato;
                // A missing MelhorHorario becomes DateTime.MinValue, whose TimeOfDay is 00:00, so
                // the response never carries a null best hour.
                response.MelhorHorario = registroContato.MelhorHorario.GetValueOrDefault().TimeOfDay;
                response.DddTelefone1 = registroContato.Ddd1;
                response.Telefone1 = registroContato.Telefone1;
                response.DddTelefone2 = registroContato.Ddd2;
                response.Telefone2 = registroContato.Telefone2;
                response.DddTelefone3 = registroContato.Ddd3;
                response.Telefone3 = registroContato.Telefone3;
                response.Origem = registroContato.OrigemTrafego;
                response.FormaContato = registroContato.FormaContato;
                response.SubTipoContato = registroContato.SubTipoContato;
                response.TipoContato = registroContato.TipoContato;
                response.TipoRevisao = registroContato.TipoRevisaoServico;
                response.AtivoPassivo = registroContato.AtivoPassivo;
                response.MelhorTelefone = registroContato.MelhorTelefone;
                response.MelhorPeriodo = registroContato.MelhorPeriodo;
                response.DataContato = registroContato.DtaContato;
            }
            else
            {
                // Without a contact, the department comes from the vendor and the contact
                // classification comes from the workshop parameters. TipoContato and
                // SubTipoContato are widened to nullable double, and null is kept as null.
                response.Departamento = fatVendedorModulo.ObterDepartamentoVendedor(request.EmpresaVendedor, request.RevendaVendedor,
                    request.Vendedor);
                response.FormaContato = modParametro.FormaContato;
                response.Origem = modParametro.ObterOrigemTrafego(request.EmpresaVendedor, request.RevendaVendedor);
                response.TipoContato = modParametro.TipoContato == null ? null : (double?)modParametro.TipoContato.Value;
                response.SubTipoContato = modParametro.SubTipoContato == null ? null : (double?)modParametro.SubTipoContato.Value;
            }

            // Runs after the contact branch, so when a client record exists its phone numbers
            // replace the ones copied from the contact. Phone 3 is replaced only when the matching
            // person record is found.
            ConsultaInfoCliente(ref response, request);

            // Defaults to the logged user, so when the contact has no owner record the lock check
            // below sees the same user and never locks.
            int usuarioVerificacao = request.UsuarioLogado;

            var registroContatoUsuario = cacContatoModulo.RetornaUsuarioContato(request.EmpresaVendedor, request.RevendaVendedor,
                request.Contato);

            if (registroContatoUsuario != null)
                usuarioVerificacao = registroContatoUsuario.Usuario;

            // The planned attendance uses the same vendor company, dealer and contact keys as the
            // contact lookup. When it is null, none of the attendance fields below are set.
            var registroAtendimentoPrevisto = new OfiAtendimentoModulo().ObterAtendimento(request.EmpresaVendedor, request.RevendaVendedor,
                request.Contato);

            if (registroAtendimentoPrevisto != null)
            {
                // ZeraSegundos is applied to PrevisaoEntrega and DtaTransAlternativo, and a null
                // date stays null.
                response.Entrega.PrevisaoEntrega = registroAtendimentoPrevisto.DtaPrevista?.ZeraSegundos();
                response.Custos = registroAtendimentoPrevisto.ObsCustos;
                response.Pecas = registroAtendimentoPrevisto.ObsPecas;
                response.ObservacaoOs = registroAtendimentoPrevisto.ObsOutros;
                response.EnderecoRecolha = registroAtendimentoPrevisto.EnderecoRecolha;
                response.EnderecoEntrega = registroAtendimentoPrevisto.EnderecoEntrega;
                // This replaces any department taken from the vendor above. A null attendance
                // department becomes 0 and then falls back to the contact's department, so without
                // a contact it stays 0.
                response.Departamento = registroAtendimentoPrevisto.Departamento ?? 0;
                if (response.Departamento == 0 && registroContato != null)
                    response.Departamento = registroContato.Departamento;
                response.Placa = registroAtendimentoPrevisto.Placa;
                response.Chassi = registroAtendimentoPrevisto.Chassi;
                response.ObservacoesAdicionais = registroAtendimentoPrevisto.Observacao;
                response.Modelo = registroAtendimentoPrevisto.Modelo;
                // An empty model is filled from the follow-up record for the same chassis. If that
                // lookup returns null, the model stays null.
                if (string.IsNullOrEmpty(response.Modelo))
                    response.Modelo = new OfiFichaSeguimentoModulo().ObterModelo(response.Chassi)?.Modelo;
                // HoraTermino is set only when an end date exists, so otherwise the caller's value
                // is kept.
                if (registroAtendimentoPrevisto.DtaTermino != null)
                    response.HoraTermino = registroAtendimentoPrevisto.DtaTermino.GetValueOrDefault().TimeOfDay;
                response.StatusAgendamento = registroAtendimentoPrevisto.Status;
                response.Recepcao.TransporteAlternativo = registroAtendimentoPrevisto.TransporteAlternativo;
                response.Recepcao.DataTransporteAlternativo =
                    registroAtendimentoPrevisto.DtaTransAlternativo?.ZeraSegundos();
                response.Entrega.TipoEntrega = registroAtendimentoPrevisto.TipoEntrega;
                // The special, reception and pickup hours use GetValueOrDefault, so a null in any
                // of them reads as 00:00.
                response.Recepcao.HorarioEspecial = registroAtendimentoPrevisto.HorarioEspecial.GetValueOrDefault().TimeOfDay;
                response.Recepcao.HorarioEspecialRepeccao =
                    registroAtendimentoPrevisto.HorarioEspecialRecepcao.GetValueOrDefault().TimeOfDay;
                response.Recepcao.HorarioRecolha = registroAtendimentoPrevisto.HorarioRecolha.GetValueOrDefault().TimeOfDay;
                response.KmAtual = registroAtendimentoPrevisto.Kilometragem;
                response.Recepcao.TipoRecepcao = registroAtendimentoPrevisto.TipoRecepcao;
                response.Retorno = registroAtendimentoPrevisto.Retorno;
                response.ClienteAguarda = registroAtendimentoPrevisto.ClienteAguarda;
                response.LavarCarro = registroAtendimentoPrevisto.LavarCarro;
                response.AgendamentoInspecao = registroAtendimentoPrevisto.AgendamentoInspecao;
                response.OficinaDedicadaAtendimentodeCampo = registroAtendimentoPrevisto.OficDedicadaAtendCampo;
                response.ServicoExpresso = registroAtendimentoPrevisto.AgendamentoExpresso;
                response.VeiculoRebocado = registroAtendimentoPrevisto.VeiculoRebocado;
                response.PrecisaTesteRodagem = registroAtendimentoPrevisto.PrecisaTesteRodagem;
                response.ColaboracaoVenda = registroAtendimentoPrevisto.ColaboracaoVenda;
            }
            // The addresses are resolved only after the attendance step, because that step is what
            // normally sets the ids. The pickup lookup uses the id stored in the response.
            if (response.EnderecoRecolha != null)
                response.Recepcao.Endereco = fatClienteEnderecoModulo.ObterClienteEndereco(request.Cliente,
                    response.EnderecoRecolha.GetValueOrDefault(0));

            // The delivery lookup reads the id from the attendance record itself and falls back to
            // 0 when that record is absent.
            if (response.EnderecoEntrega != null)
                response.Entrega.Endereco = fatClienteEnderecoModulo.ObterClienteEndereco(request.Cliente,
                    registroAtendimentoPrevisto?.EnderecoEntrega ?? 0);

            response.NotificaCadastroDesatualizado = new FatNotificacaoCadastroDesatualizadoModulo().NotificarCadastroDesatualizado(
            request.Empresa,
            request.Revenda,
            request.Cliente);

            // The screen locks only when the parameter is 'S', the logged user is not the
            // contact's owner, and the user lacks at least one of permissions 583 and 577. For
            // example, a user holding 583 but not 577 is locked out, while one holding both is
            // not.
            if (parametro.BloqAlterAgendamento == 'S' && request.UsuarioLogado != usuarioVerificacao)
            {
                if (!funcoesGerais.PermissaoFuncao(request.UsuarioLogado, 583) ||
                    !funcoesGerais.PermissaoFuncao(request.UsuarioLogado, 577))
                {
                    response.ControleInputVisiveis.GroupBox2Enabled = false;
                    response.ControleInputVisiveis.btnSalvarEnabled = false;
                    response.ControleInputVisiveis.btnReagendarEnabled = false;
                    response.ControleInputVisiveis.BtnExcluirEnabled = false;
                    response.ControleInputVisiveis.DadosAgendamentoEnabled = false;
                    response.ControleInputVisiveis.SolicitacoesEnabled = false;
                    response.ControleInputVisiveis.SolicitacaoTopEnabled = false;
                    response.ControleInputVisiveis.BtnExcluirSolEnabled = false;
                    response.ControleInputVisiveis.BtnInfAdicionaisEnabled = false;
                    response.ControleInputVisiveis.PecasServicosEnabled = false;
                    response.ControleInputVisiveis.LevaeTrazEnabled = false;
                    response.ControleInputVisiveis.EntregaEnabled = false;
                    response.ControleInputVisiveis.InfAdicionaisEnabled = false;
                    // The early return skips the enabling block below, so a locked screen never
                    // gets its groups re-enabled in this call.
                    return;
                }
            }

            // The save, reschedule and delete buttons are not set here, so on the unlocked path
            // they keep whatever value they already had.
            response.ControleInputVisiveis.GroupBox2Enabled = true;
            response.ControleInputVisiveis.DadosAgendamentoEnabled = true;
            response.ControleInputVisiveis.SolicitacoesEnabled = true;
            response.ControleInputVisiveis.SolicitacaoTopEnabled = true;
            response.ControleInputVisiveis.BtnInfAdicionaisEnabled = true;
            response.ControleInputVisiveis.PecasServicosEnabled = true;
            response.ControleInputVisiveis.LevaeTrazEnabled = true;
            response.ControleInputVisiveis.EntregaEnabled = true;
            response.ControleInputVisiveis.InfAdicionaisEnabled = true;
        }

        /// <summary>
        /// Overwrites phones 1 and 2 with the client's phone and mobile. Phone 3 comes from a
        /// company's locator phone when Fisjur is 'J', and from a person's work phone for any other
        /// value. Nothing changes when the client is not found.
        /// </summary>
        private void ConsultaInfoCliente(ref IniciarAgendamentoResponse response, IniciarAgendamentoRequest request)
        {
            var cliente = new FatClienteModulo().ObterRegistroCliente(request.Cliente);

            if (cliente != null)
            {
                response.DddTelefone1 = cliente.DddTelefone;
                response.Telefone1 = cliente.Telefone;
                response.DddTelefone2 = cliente.DddCelular;
                response.Telefone2 = cliente.Celular;
                if (cliente.Fisjur == 'J')
                {
                    var pessoaJuridica = new FatPessoaJuridicaModulo().RetornaPessoaJuridica(request.Cliente);
                    if (pessoaJuridica != null)
                    {
                        response.DddTelefone3 = pessoaJuridica.DddLocador;
                        response.Telefone3 = pessoaJuridica.TelefoneLocador;
                    }
                }
                else
                {
                    var pessoaFisica = new FatPessoaFisicaModulo().RetornaPessoaFisica(request.Cliente);
                    if (pessoaFisica != null)
                    {
                        response.DddTelefone3 = pessoaFisica.DddComercial;
                        response.Telefone3 = pessoaFisica.TelefoneComercial;
                    }
                }

            }
        }

        /// <summary>
        /// Returns recall data only for "RENNOTIA" dealers that have a simplified recall match for the
        /// chassis. Otherwise it returns null.
        /// </summary>
        public MostraRecallModel MostraRecall(int empresa, int revenda, string chassi)
        {
            // The brand is read through the constructor that takes company and dealer, and the
            // comparison is exact and case-sensitive.
            var revendaModulo = new GerRevendaModulo(empresa, revenda);
            var modRecall = new OfiRecallModulo();
            if (revendaModulo.Marca == "RENNOTIA")
            {
                // The simplified per-chassis lookup acts only as a gate, and the full recall query
                // runs only when it returns any rows.
                var chassisRecall = modRecall.RetornaRecallVeiculoSimplificado(empresa, revenda, chassi);
                if (chassisRecall.IsAny())
                    return modRecall.ConsultaRecall(empresa, revenda, chassi);
            }

            return null;
        }

        /// <summary>
        /// Despite its name, it returns alerts only when the dealer brand is "RENNOTIA" and returns null
        /// for every other brand.
        /// </summary>
        public AvisoPassagemModel AvisoPassagemSelrozo(int empresa, int revenda, int cliente)
        {
            // Here the brand comes from ObterMarca rather than the constructor used in
            // MostraRecall. The alert list is fetched by client only, without company or dealer.
            var revendaModulo = new GerRevendaModulo();
            var marca = revendaModulo.ObterMarca(empresa, revenda);
            var clienteAlertaModulo = new FatClienteAlertaModulo();
            if (marca == "RENNOTIA")
            {
                return new AvisoPassagemModel
                {
                    TelaAlertaCaption = "Alertas Mercedes",
                    Mensagens = clienteAlertaModulo.ObterListaMensagensAtendimento(cliente)
                };
            }

            return null;
        }

        public void GravaRecall(GravaRecallRequest request)
        {
            var ofiRecallModulo = new OfiRecallModulo();
            var modSolicitacao = new OfiSolicitacaoModulo();
            var modRecallVeiculo = new OfiRecallVeiculoModulo();
            var funcoesGerais = new FuncoesGerais();

            var revendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var marca = revendaModulo.Marca;

            // The recall query runs before the brand check and runs for every brand, even though
            // its result is only used for "RENNOTIA".
            var recallVeiculo = ofiRecallModulo.ConsultaRecall(request.Empresa, request.Revenda, request.Chassi);

            if (marca == "RENNOTIA")
            {
                // Each recall is processed separately. A request is created only when the contact
                // has none with the same description, so saving twice does not duplicate requests.
                foreach (var recall in recallVeiculo.RecallLista)
                {
                    if (!modSolicitacao.ExisteSolicitacao(request.Empresa, request.Revenda,
                            request.Contato,
                            recall.DesRecall))
                    {
                        // The request number is the next value of OFI_SOLICITACAO keyed by the
                        // contact number as text, so numbering runs per contact. The description
                        // is stored in upper case, and the rest of the fields are fixed values.
                        modSolicitacao.CriaRegistroOfiSolicitacaoLimpo(
                            new OfiSolicitacaoModel
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = request.Contato,
                                NroSolicitacao = funcoesGerais.BuscaProximoNumero(request.Empresa,
                                    request.Revenda,
                                    "OFI_SOLICITACAO", request.Contato.ToString(),
                                    1, ""),
                                Situacao = 1,
                                BrirazoPeca = 1,
                                ProximoServico = 1,
                                TipoServicoOs = 'G',
                                TipoServico = "I5",
                                DesSolicitacao = recall.DesRecall.ToUpper(),
                                DtaInclusao = DateTime.Now
                            });
                    }

                    // When the flag is 'S', every recall campaign for the chassis is stamped with
                    // today's date and the user, whether or not a request was created in this
                    // pass.
                    if (request.CkbDesabilitaMsg == 'S')
                    {
                        modRecallVeiculo.AtualizaDataUsuarioRecallVeiculo(request.Empresa, request.Revenda,
                            recall.Chassi,
                            recall.Campanha, DateTime.Now.Date, request.Usuario);
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the same flag holder that MostraAgendamento fills, so it must run on a response
        /// whose ControleInputVisiveis is not null. When temOs is true, only the end-hour checkbox
        /// is enabled and every other flag stays as it was.
        /// </summary>
        public void VerificaSeBloqueiaTela(ref IniciarAgendamentoResponse response, int usuario, string marca,
            int ultimoMenuChamado, bool temOs = false, bool bloqueiaTela = false)
        {
            var funcoesGerais = new FuncoesGerais();

            // The caption is reset to the default first, so only the locked branch can leave the
            // consultation caption in place.
            response.ControleInputVisiveis.MntAgendaOficinaCaption = "Manutenção da Agenda";

            if (!temOs)
            {
                if (bloqueiaTela)
                {
                    // The locked branch disables every editing control except the delete button,
                    // which keeps its prior value.
                    response.ControleInputVisiveis.btnSalvarEnabled = false;
                    response.ControleInputVisiveis.GroupBox1Enabled = false;
                    response.ControleInputVisiveis.GroupBox2Enabled = false;
                    response.ControleInputVisiveis.BtnReagendarEnabled = false;
                    response.ControleInputVisiveis.EntregaEnabled = false;
                    response.ControleInputVisiveis.LevaeTrazEnabled = false;
                    response.ControleInputVisiveis.SolicitacaoTopEnabled = false;
                    response.ControleInputVisiveis.BtnInfAdicionaisEnabled = false;
                    response.ControleInputVisiveis.CkbHoraTerminoEnabled = false;
                    response.ControleInputVisiveis.PecasServicosEnabled = false;
                    response.ControleInputVisiveis.InfAdicionaisEnabled = false;
                    response.ControleInputVisiveis.DadosAgendamentoEnabled = false;
                    // The consultation caption appears only when the screen is locked and the last
                    // menu was 70810 or the brand is "TOYO".
                    if (ultimoMenuChamado == 70810 || marca == "TOYO")
                    {
                        response.ControleInputVisiveis.MntAgendaOficinaCaption = "Manutenção da Agenda - Consulta";
                    }
                }
                else
                {
                    // When unlocked, save, reschedule and delete each depend on a permission
                    // check. Reschedule also needs a brand other than "TOYO", so a "TOYO" user
                    // holding permission 410 still gets it disabled.
                    response.ControleInputVisiveis.btnSalvarEnabled = funcoesGerais.PermissaoFuncao(usuario, 229);
                    response.ControleInputVisiveis.GroupBox1Enabled = true;
                    response.ControleInputVisiveis.GroupBox2Enabled = true;
                    response.ControleInputVisiveis.BtnReagendarEnabled = funcoesGerais.PermissaoFuncao(usuario, 410) &&
                                                                         marca != "TOYO";
                    response.ControleInputVisiveis.EntregaEnabled = true;
                    response.ControleInputVisiveis.LevaeTrazEnabled = true;
                    response.ControleInputVisiveis.SolicitacaoTopEnabled = true;
                    response.ControleInputVisiveis.BtnExcluirEnabled = funcoesGerais.PermissaoFuncao(usuario, 321);
                    response.ControleInputVisiveis.BtnInfAdicionaisEnabled = true;
                    response.ControleInputVisiveis.CkbHoraTerminoEnabled = true;
                    response.ControleInputVisiveis.PecasServicosEnabled = true;
                    response.ControleInputVisiveis.InfAdicionaisEnabled = true;
                    response.ControleInputVisiveis.DadosAgendamentoEnabled = true;
                    if (ultimoMenuChamado == 70810 || marca == "TOYO")
                    {
                        response.ControleInputVisiveis.MntAgendaOficinaCaption = "Manutenção da Agenda";
                    }
                }
            }
            else
            {
                response.ControleInputVisiveis.CkbHoraTerminoEnabled = true;
            }
        }

        /// <summary>
        /// Classifies the PPS reply by searching its text. A reply containing "true" returns at
        /// once, and other replies build a message line by line.
        /// </summary>
        public string VerificaChassiPps(int empresa, int revenda, string chassi)
        {
            if (!string.IsNullOrEmpty(chassi))
            {
                var msg = "";
                var modelo = new PpsVWModulo();
                var resposta = modelo.ValidaChassiPps(new PpsVwModel.Chassi()
                {
                    empresa = empresa,
                    revenda = revenda,
                    chassi = chassi,
                    homolog = false
                });

                if (resposta.ToString().Contains("true"))
                    return "Esse chassi não possui revisão planejada.";
                // Replies that contain "Message" are parsed as JSON, and a non-empty message adds
                // the already-planned line.
                if (resposta.ToString().Contains("Message"))
                {
                    var erro = Newtonsoft.Json.JsonConvert.DeserializeObject<RespostaChassiPpsVwModel>(resposta.ToString());
                    if (!string.IsNullOrEmpty(erro.Message))
                        msg += "Esse chassi já possui revisão planejada.\r\n";
                }

                // This check runs independently of the one above. A reply with a non-empty
                // "Message" and no "inválida" yields the planned line followed by the raw reply
                // text.
                if (resposta.ToString().Contains("inválida"))
                    msg += "Portal de Revisão PPS: Usuário ou senha inválido.\r\n \r\nAcesse o menu: [Fábrica VW - Parâmetros - Aba PPS] e verifique os campos [Usuário] e [Senha]. ";
                else
                {
                    // Any reply that is neither "true" nor a credential error is echoed verbatim
                    // to the caller.
                    msg += $"{resposta}\r\n";
                }
                return msg;
            }
            else
                return "Não possui nenhum chassi informado.";
        }

        /// <summary>
        /// Finds an open appointment for the plate on the given day, together with the scheduled
        /// vendor's name and the contact's client. It only matches rows with SITUACAO 0, no
        /// SITUACAO_AGENDAMENTO, and an existing vendor and contact.
        /// </summary>
        public ObterAgendamentoPorPlacaResponse ObterAgendamentoPorPlaca(int empresa, int revenda, string placa,
            DateTime dataAgendamento, IDbTransaction transaction = null)
        {

            var sQuery = @"select ATE.DTA_AGENDAMENTO,
                                  VEND.NOME,
                                  CAC.CLIENTE
                             from OFI_ATENDIMENTO ATE,
                                  FAT_VENDEDOR VEND,
                                  CAC_CONTATO CAC
                            where ATE.EMPRESA = :empresa
                              and ATE.REVENDA = :revenda
                              and ATE.PLACA = :placa
                              and ATE.DTA_AGENDAMENTO between :dataHoraInicio and :dataHoraFim
                              and ATE.SITUACAO = 0
                              and VEND.EMPRESA = ATE.EMPRESA
                              and VEND.REVENDA = ATE.REVENDA
                              and VEND.VENDEDOR = ATE.VENDEDOR_AGENDADO
                              and CAC.EMPRESA = ATE.EMPRESA
                              and CAC.REVENDA = ATE.REVENDA
                              and CAC.CONTATO = ATE.CONTATO
                              and ATE.SITUACAO_AGENDAMENTO is null";

            // The window runs from 00:01 to 23:59 of the given date, whatever time dataAgendamento
            // carries. For example, 14:30 on a day searches 00:01:00–23:59:00 of that day, so an
            // appointment at 00:00:30 or 23:59:30 falls outside the inclusive BETWEEN.
            var dataHoraInicio = dataAgendamento.Date.Add(new TimeSpan(00, 01, 00));
            var dataHoraFim = dataAgendamento.Date.Add(new TimeSpan(23, 59, 00));

            // The anonymous object's property names match the :empresa, :revenda, :placa,
            // :dataHoraInicio and :dataHoraFim bind names in the query.
            return DbContext.Obter<ObterAgendamentoPorPlacaResponse>(sQuery, new { empresa, revenda, placa, dataHoraInicio, dataHoraFim }, transaction);
        }

        #endregion Public Methods
    }
}
