/*
 * Saves a consultant's workshop appointment by creating a new contact and service record, or by
 * updating an existing one. It then runs the follow-up steps on the same database transaction.
 * Checks on client, department, parameters, mileage, vehicle ownership and double booking come
 * first and throw status 412. The contact number fixed early in request.Contato is the key for
 * most later steps: history entries, the reminder flag, the external scheduling export, the
 * contact update, the periodic-service calculation, no-show handling, SMS, the call-centre update
 * and brand-specific CRM calls. Most failures roll the transaction back and rethrow with status
 * 500 or 412, and the reply returns the final contact number.
 */
namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Saves a consultant's workshop appointment. Validation runs before the transaction opens;
        /// everything after it runs in one transaction that is committed only at the end. When
        /// perguntaSimNao is null for an RENNOTIA brand of type "C", the work is rolled back and a
        /// status 208 confirmation is thrown, so the caller must repeat the whole call with true or
        /// false.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.RetornoSalvarAgendamentoConsultor SalvarAgendamentoConsultor(MelveLin.DTO.Models.Oficina.SalvarAgendamentoConsultorRequest request, bool? perguntaSimNao = null)
        {
            // Every rollback below goes through this variable. The throws that come before
            // BeginTrasaction need none, because nothing has been written by then.
            System.Data.Common.DbTransaction transacao = null;
            MelveLin.DTO.Models.Oficina.RetornoSalvarAgendamentoConsultor retorno = new MelveLin.DTO.Models.Oficina.RetornoSalvarAgendamentoConsultor();
            MelveLin.Fabrica.VW.Modulos.VwbParametroModulo vwbParametro = new MelveLin.Fabrica.VW.Modulos.VwbParametroModulo(base.DbContext);
            MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo funcoesGeraisOficina = new MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo(base.DbContext);
            // contatoOriginal keeps the number the caller sent, because request.Contato is
            // overwritten when a new contact is generated. Zero selects the create path and any
            // other value the update path. Only a positive value closes the earlier review
            // contact.
            long contatoOriginal = request.Contato;
            string sql = "";
            // marca and tipoMarca are read once from the dealer record of request.Empresa and
            // request.Revenda. They steer every brand rule below: mileage checks, history wording,
            // the external export, SMS, the CRM update, pending repairs and the e-mail
            // confirmation.
            string marca = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "MARCA");
            string tipoMarca = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "TIPO_MARCA");
            MelveLin.Oficina.Modulo.OfiSolicitacaoModulo solicitacaoModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo(base.DbContext);
            MelveLin.Oficina.Modulo.OfiParametroModulo ofiParametro = new MelveLin.Oficina.Modulo.OfiParametroModulo(base.DbContext);
            // Empresa and Revenda are set on ofiParametro before its MultiploAgendamento value is
            // read in the double-booking check.
            ofiParametro.Empresa = request.Empresa;
            ofiParametro.Revenda = request.Revenda;
            MelveLin.CRM.Modulo.CacContatoModulo contatoModulo = new MelveLin.CRM.Modulo.CacContatoModulo(base.DbContext);
            MelveLin.Oficina.Modulo.OfiAtendimentoModulo atendimentoModulo = new MelveLin.Oficina.Modulo.OfiAtendimentoModulo(base.DbContext);
            MelveLin.Faturamento.Modulo.FatClienteModulo clienteModulo = new MelveLin.Faturamento.Modulo.FatClienteModulo(base.DbContext);
            MelveLin.Veiculo.Modulo.VeiModeloModulo modeloModulo = new MelveLin.Veiculo.Modulo.VeiModeloModulo(base.DbContext);
            AtendimentoOficinaModulo atendimentoOficina = new AtendimentoOficinaModulo(base.DbContext);
            // veiculoAlterado is set only in the update path, when the chassis changes.
            // contatoGerado and novoContato become true only when a new contact is created, and
            // novoContato also chooses insert or change mode for the export.
            bool veiculoAlterado = false;
            bool contatoGerado = false;
            bool novoContato = false;

            // Client and department are checked first. Zero means not informed and ends the call
            // with status 412.
            if (request.Cliente == 0)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Código de cliente não informado!", (System.Diagnostics.StackTrace)null, 412, "", null);
            }
            if (request.Departamento == 0)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Código do departamento não informado!", (System.Diagnostics.StackTrace)null, 412, "", null);
            }

            // Any exception from the two parameter analyses is rethrown as status 412 with only
            // its message kept. The caller therefore sees a validation failure rather than a
            // server error.
            try
            {
                AnalisaParametrosAtendimento(request);
                AnalisaParametrosContato(request);
            }
            catch (System.Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException(ex.Message, (System.Diagnostics.StackTrace)null, 412, "", null);
            }

            // For the brand that VerificaMarca matches here, mileage must be above zero. A null
            // Kilometragem counts as 0 and is rejected.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "FORD"))
            {
                if (request.DadosAtendimento.Kilometragem.GetValueOrDefault() <= 0)
                {
                    throw new MelveLin.ExceptionManager.BeltaroException("Necessário informar Km maior que Zero", (System.Diagnostics.StackTrace)null, 412, "", null);
                }
            }

            // && binds tighter than ||, so the ownership check runs when a chassis is given, or
            // when a plate other than "S/P" is given. For example, an empty chassis with plate
            // "S/P" skips the check entirely.
            if (!string.IsNullOrEmpty(request.DadosContato.Chassi) || !string.IsNullOrEmpty(request.DadosAtendimento.Placa) && request.DadosAtendimento.Placa != "S/P")
            {
                // Finds the client marked as current owner (PROPRIETARIO_ATUAL = 'S'), joining the
                // owner and tracking tables on chassis.
                sql = " select OFP.CLIENTE\n                           from OFI_FICHA_PROPRIETARIO OFP,\n                                OFI_FICHA_SEGUIMENTO OFS\n                          where OFS.CHASSI = OFP.CHASSI\n                            and OFP.PROPRIETARIO_ATUAL = 'S' ";
                // The chassis filter wins, and the plate filter is used only when no chassis was
                // sent. Both values are bound below, but the SQL names just one of them.
                if (!string.IsNullOrEmpty(request.DadosContato.Chassi))
                {
                    sql += " and OFP.CHASSI = :Chassi ";
                }
                else
                {
                    sql += " and OFS.PLACA = :Placa ";
                }
                int clienteProprietario = base.DbContext.ObterScalar<int>(sql, new { Chassi = request.DadosContato.Chassi, Placa = request.DadosAtendimento.Placa }, null, null, null, false);
                // Throws only when an owner was found, meaning a value above zero, and that owner
                // differs from request.DadosContato.Cliente. A vehicle with no current owner
                // passes.
                if (clienteProprietario != request.DadosContato.Cliente && clienteProprietario > 0)
                {
                    throw new MelveLin.ExceptionManager.BeltaroException("Veículo não pertence ao proprietário agendado. Selecione um novo veículo.", (System.Diagnostics.StackTrace)null, 412, "", null);
                }
            }

            // The double-booking check is skipped when the dealer allows multiple appointments
            // ("S") or when no plate was given.
            if (ofiParametro.MultiploAgendamento != "S" && !string.IsNullOrEmpty(request.DadosAtendimento.Placa))
            {
                MelveLin.DTO.Models.Oficina.ObterAgendamentoPorPlacaResponse agendamentoExistente = ObterAgendamentoPorPlaca(request.Empresa, request.Revenda, request.DadosAtendimento.Placa, request.DadosAtendimento.DataAgendamento, null);
                // An existing booking with exactly the same DataAgendamento does not throw, so
                // saving the same appointment again passes. Only a booking at another time is
                // rejected, and the message names that booking's consultant.
                if (agendamentoExistente is not null && agendamentoExistente.DataAgendamento != request.DadosAtendimento.DataAgendamento)
                {
                    throw new MelveLin.ExceptionManager.BeltaroException(string.Format("Este veículo já foi agendado neste dia para o Consultor [{0}]", agendamentoExistente.NomeConsultor), (System.Diagnostics.StackTrace)null, 412, "", null);
                }
            }

            // The history and CRM-parameter modules receive this transaction when constructed, so
            // their writes commit or roll back together with the rest.
            transacao = base.DbContext.BeginTrasaction();
            MelveLin.CRM.Modulo.CacProvidenciaModulo providenciaModulo = new MelveLin.CRM.Modulo.CacProvidenciaModulo(base.DbContext, transacao);
            MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo lanreriaParametro = new MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo(base.DbContext, transacao);

            // A positive incoming contact is closed by FechaContatoRevisao. Code 0 is used when
            // the contact data has the same empresa and revenda as the request and Origem "R";
            // code 2 is used otherwise. Empresa and Revenda are read through the
            // AtualizarContatoSalvaOsModel cast.
            if (contatoOriginal > 0L)
            {
                if (request.Empresa == ((MelveLin.DTO.Models.Oficina.AtualizarContatoSalvaOsModel)request.DadosContato).Empresa && request.Revenda == ((MelveLin.DTO.Models.Oficina.AtualizarContatoSalvaOsModel)request.DadosContato).Revenda && request.DadosContato.Origem == "R")
                {
                    FechaContatoRevisao(request.Empresa, request.Revenda, contatoOriginal, 0, request.DadosAtendimento.Usuario.GetValueOrDefault(0), request.DadosAtendimento.DataAgendamento, transacao);
                }
                else
                {
                    FechaContatoRevisao(request.Empresa, request.Revenda, contatoOriginal, 2, request.DadosAtendimento.Usuario.GetValueOrDefault(0), request.DadosAtendimento.DataAgendamento, transacao);
                }
            }

            // Create path. The forwarded user comes from the salesperson record of
            // EmpresaVendedor, RevendaVendedor and Vendedor. The new contact takes the year and
            // month of the appointment. request.Contato is replaced by the generated number, which
            // all later steps use.
            if (contatoOriginal == 0L)
            {
                request.DadosContato.UsuarioEncaminhado = new MelveLin.Faturamento.Modulo.FatVendedorModulo().ObterUsuarioVendedor(request.EmpresaVendedor, request.RevendaVendedor, request.Vendedor, null).Usuario;
                novoContato = true;
                request.Contato = (long)contatoModulo.NovoContato(
                    request.DadosContato.Situacao,
                    request.DadosContato.DescricaoContato,
                    request.DadosContato.AtivoPassivo,
                    request.DadosContato.Origem,
                    request.Departamento,
                    request.DadosContato.TipoContato,
                    request.DadosContato.SubTipoContato,
                    request.DadosContato.UsuarioAbriu.Value,
                    request.DadosContato.UsuarioEncaminhado.Value,
                    request.Cliente,
                    request.DadosContato.FormaContato,
                    request.DadosContato.OrigemTrafego,
                    request.EmpresaVendedor,
                    request.RevendaVendedor,
                    -1L,
                    "0",
                    "",
                    "",
                    request.DadosAtendimento.DataAgendamento.Year,
                    request.DadosAtendimento.DataAgendamento.Month,
                    false,
                    false,
                    null,
                    null,
                    transacao);
                // A generated number of 0 means no contact was created, so the transaction is
                // rolled back and status 412 is thrown.
                if (request.Contato == 0L)
                {
                    base.DbContext.RollbackTransaction(transacao);
                    throw new MelveLin.ExceptionManager.BeltaroException("Erro ao Gerar Novo Contato", (System.Diagnostics.StackTrace)null, 412, "", null);
                }
                contatoGerado = true;

                try
                {
                    // The new record is keyed by the salesperson's empresa and revenda plus the
                    // generated contact, not by request.Empresa and request.Revenda. All four
                    // billing and invoice client fields receive request.Cliente.
                    MelveLin.DTO.Models.Oficina.OfiAtendimento novoAtendimento = new MelveLin.DTO.Models.Oficina.OfiAtendimento();
                    novoAtendimento.Empresa = request.EmpresaVendedor;
                    novoAtendimento.Revenda = request.RevendaVendedor;
                    novoAtendimento.Contato = request.Contato;
                    novoAtendimento.Departamento = request.DadosAtendimento.Departamento;
                    // Origem, Situacao, Usuario and BrirazoSolicitacao must be set. A null here
                    // throws inside the try block, which leads to a rollback and status 500.
                    novoAtendimento.Origem = request.DadosAtendimento.Origem.Value;
                    novoAtendimento.Situacao = request.DadosAtendimento.Situacao.Value;
                    novoAtendimento.Usuario = request.DadosAtendimento.Usuario.Value;
                    novoAtendimento.ClienteRennotia = request.Cliente;
                    novoAtendimento.BrirazoSolicitacao = (long)request.DadosAtendimento.BrirazoSolicitacao.Value;
                    novoAtendimento.Modelo = request.DadosAtendimento.Modelo;
                    novoAtendimento.Placa = request.DadosAtendimento.Placa;
                    novoAtendimento.AnoModelo = request.DadosAtendimento.AnoModelo;
                    novoAtendimento.AnoFabricacao = request.DadosAtendimento.AnoFabricacao;
                    // Seconds are zeroed on the appointment and end dates. In this path
                    // DataPrevista is copied as sent, while the update path zeroes its seconds
                    // too.
                    novoAtendimento.DtaAgendamento = MelveLin.Utils.CNPComponentes.DateTimeExtensions.ZeraSegundos(request.DadosAtendimento.DataAgendamento);
                    novoAtendimento.Vendedor = request.DadosAtendimento.Vendedor;
                    novoAtendimento.VendedorAgendado = request.DadosAtendimento.Vendedor;
                    novoAtendimento.Chassi = request.DadosAtendimento.Chassi;
                    novoAtendimento.Observacao = request.DadosAtendimento.Observacao;
                    novoAtendimento.DtaTermino = MelveLin.Utils.CNPComponentes.DateTimeExtensions.ZeraSegundos(request.DadosAtendimento.DataTermino);
                    novoAtendimento.Status = request.DadosAtendimento.Status;
                    novoAtendimento.TransporteAlternativo = request.DadosAtendimento.TransporteAlternativo;
                    // Only a present transport date goes through ZeraSegundos, and null stays
                    // null.
                    System.DateTime? dataTransporte = request.DadosAtendimento.DataTransporteAlternativo;
                    novoAtendimento.DtaTransAlternativo = dataTransporte.HasValue
                        ? MelveLin.Utils.CNPComponentes.DateTimeExtensions.ZeraSegundos(dataTransporte.Value)
                        : null;
                    novoAtendimento.ObsCustos = request.DadosAtendimento.ObsCustos;
                    novoAtendimento.ObsPecas = request.DadosAtendimento.ObsPecas;
                    novoAtendimento.ObsOutros = request.DadosAtendimento.ObsOutros;
                    novoAtendimento.DtaPrevista = request.DadosAtendimento.DataPrevista;
                    novoAtendimento.Kilometragem = request.DadosAtendimento.Kilometragem;
                    novoAtendimento.HorarioEspecial = request.DadosAtendimento.HorarioEspecial;
                    novoAtendimento.HorarioEspecialRecepcao = request.DadosAtendimento.HorarioEspecialRecepcao;
                    novoAtendimento.HorarioRecolha = request.DadosAtendimento.HorarioRecolha;
                    novoAtendimento.TipoEntrega = request.DadosAtendimento.TipoEntrega;
                    novoAtendimento.TipoRecepcao = request.DadosAtendimento.TipoRecepcao;
                    novoAtendimento.EnderecoRecolha = request.DadosAtendimento.EnderecoRecolha;
                    novoAtendimento.EnderecoEntrega = request.DadosAtendimento.EnderecoEntrega;
                    novoAtendimento.Retorno = request.DadosAtendimento.Retorno;
                    novoAtendimento.ClienteAguarda = request.DadosAtendimento.ClienteAguarda;
                    novoAtendimento.LavarCarro = request.DadosAtendimento.LavarCarro;
                    novoAtendimento.VeiculoRebocado = request.DadosAtendimento.VeiculoRebocado;
                    novoAtendimento.PrecisaTesteRodagem = request.DadosAtendimento.PrecisaTesteRodagem;
                    novoAtendimento.ColaboracaoVenda = request.DadosAtendimento.ColaboracaoVenda;
                    novoAtendimento.ClienteFaturamento = request.Cliente;
                    novoAtendimento.ClienteEmissaoNf = request.Cliente;
                    novoAtendimento.ClienteFaturamentoS = request.Cliente;
                    novoAtendimento.ClienteEmissaoNfS = request.Cliente;
                    // The price policy is the model's own when it is above zero. Otherwise, or
                    // when no model is given, it is the dealer default from ObterPoliticaPadrao.
                    // For example, a model whose policy is 0 falls back to the default.
                    if (!string.IsNullOrEmpty(request.DadosAtendimento.Modelo))
                    {
                        int politicaPreco = modeloModulo.ObterPoliticaPreco(request.EmpresaVendedor, request.RevendaVendedor, request.DadosAtendimento.Modelo, transacao);
                        if (politicaPreco > 0)
                        {
                            novoAtendimento.PoliticaPreco = politicaPreco;
                        }
                        else
                        {
                            novoAtendimento.PoliticaPreco = ofiParametro.ObterPoliticaPadrao(request.EmpresaVendedor, request.RevendaVendedor, transacao);
                        }
                    }
                    else
                    {
                        novoAtendimento.PoliticaPreco = ofiParametro.ObterPoliticaPadrao(request.EmpresaVendedor, request.RevendaVendedor, transacao);
                    }
                    // The insert shares the transaction with the new contact, so a failure here
                    // also undoes that contact.
                    atendimentoModulo.InserirOfiAtendimento(novoAtendimento, transacao);
                }
                catch (System.Exception ex)
                {
                    base.DbContext.RollbackTransaction(transacao);
                    throw new MelveLin.ExceptionManager.BeltaroException(ex, "Erro ao Gerar Novo Atendimento", ex.Message, new System.Diagnostics.StackTrace(true), 500, "", null);
                }
            }
            else
            {
                // The update path. The Selrozo/Lexus welcome inspection type is only allowed up to
                // 10,000 km. For example, 10,000 passes and 10,001 is rejected. A null mileage
                // compares as false, so it passes.
                novoContato = false;
                // The welcome-inspection mileage limit applies only to the brands that
                // VerificaMarca matches here. It also applies only when the contact already has at
                // least one service request of that type.
                if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "TOYO|LX") && solicitacaoModulo.ObterTotalPorTipoServicoISB(request.Empresa, request.Revenda, request.Contato, null) > 0)
                {
                    if (request.DadosAtendimento.Kilometragem > 10000)
                    {
                        base.DbContext.RollbackTransaction(transacao);
                        throw new MelveLin.ExceptionManager.BeltaroException("Tipo de O.S.de Inspeção de Boas-Vindas não permitida. Vide quilometragem do veículo informada.", (System.Diagnostics.StackTrace)null, 412, "", null);
                    }
                }

                // chassiAnterior is captured before the record is overwritten, so that a vehicle
                // change can be detected further down.
                MelveLin.DTO.Models.Oficina.OfiAtendimento atendimento = atendimentoModulo.ObterAtendimento(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, transacao);
                string chassiAnterior = atendimento.Chassi;
                // The update copies the same fields as the insert, and also ContatoBoutique,
                // AgendamentoFlychat and AgendamentoInspecao, which the insert leaves unset.
                // Contato and BrirazoSolicitacao keep their loaded values.
                atendimento.Departamento = request.DadosAtendimento.Departamento;
                atendimento.Origem = request.DadosAtendimento.Origem.Value;
                atendimento.Situacao = request.DadosAtendimento.Situacao.Value;
                atendimento.Usuario = request.DadosAtendimento.Usuario.Value;
                atendimento.ClienteRennotia = request.Cliente;
                atendimento.Modelo = request.DadosAtendimento.Modelo;
                atendimento.Placa = request.DadosAtendimento.Placa;
                atendimento.AnoModelo = request.DadosAtendimento.AnoModelo;
                atendimento.AnoFabricacao = request.DadosAtendimento.AnoFabricacao;
                atendimento.DtaAgendamento = MelveLin.Utils.CNPComponentes.DateTimeExtensions.ZeraSegundos(request.DadosAtendimento.DataAgendamento);
                atendimento.Vendedor = request.DadosAtendimento.Vendedor;
                atendimento.VendedorAgendado = request.DadosAtendimento.Vendedor;
                atendimento.Chassi = request.DadosAtendimento.Chassi;
                atendimento.Observacao = request.DadosAtendimento.Observacao;
                atendimento.DtaTermino = MelveLin.Utils.CNPComponentes.DateTimeExtensions.ZeraSegundos(request.DadosAtendimento.DataTermino);
                atendimento.Status = request.DadosAtendimento.Status;
                atendimento.TransporteAlternativo = request.DadosAtendimento.TransporteAlternativo;
                System.DateTime? dataTransporte = request.DadosAtendimento.DataTransporteAlternativo;
                atendimento.DtaTransAlternativo = dataTransporte.HasValue
                    ? MelveLin.Utils.CNPComponentes.DateTimeExtensions.ZeraSegundos(dataTransporte.Value)
                    : null;
                atendimento.ObsCustos = request.DadosAtendimento.ObsCustos;
                atendimento.ObsPecas = request.DadosAtendimento.ObsPecas;
                atendimento.ObsOutros = request.DadosAtendimento.ObsOutros;
                // DataPrevista has its seconds zeroed only when present.
                System.DateTime? dataPrevista = request.DadosAtendimento.DataPrevista;
                atendimento.DtaPrevista = dataPrevista.HasValue
                    ? MelveLin.Utils.CNPComponentes.DateTimeExtensions.ZeraSegundos(dataPrevista.Value)
                    : null;
                atendimento.Kilometragem = request.DadosAtendimento.Kilometragem;
                atendimento.HorarioEspecial = request.DadosAtendimento.HorarioEspecial;
                atendimento.HorarioEspecialRecepcao = request.DadosAtendimento.HorarioEspecialRecepcao;
                atendimento.HorarioRecolha = request.DadosAtendimento.HorarioRecolha;
                atendimento.TipoEntrega = request.DadosAtendimento.TipoEntrega;
                atendimento.TipoRecepcao = request.DadosAtendimento.TipoRecepcao;
                atendimento.EnderecoRecolha = request.DadosAtendimento.EnderecoRecolha;
                atendimento.EnderecoEntrega = request.DadosAtendimento.EnderecoEntrega;
                atendimento.Retorno = request.DadosAtendimento.Retorno;
                atendimento.ClienteAguarda = request.DadosAtendimento.ClienteAguarda;
                atendimento.LavarCarro = request.DadosAtendimento.LavarCarro;
                atendimento.VeiculoRebocado = request.DadosAtendimento.VeiculoRebocado;
                atendimento.PrecisaTesteRodagem = request.DadosAtendimento.PrecisaTesteRodagem;
                atendimento.ColaboracaoVenda = request.DadosAtendimento.ColaboracaoVenda;
                atendimento.ClienteFaturamento = request.Cliente;
                atendimento.ClienteEmissaoNf = request.Cliente;
                atendimento.ClienteFaturamentoS = request.Cliente;
                atendimento.ClienteEmissaoNfS = request.Cliente;
                if (!string.IsNullOrEmpty(request.DadosAtendimento.Modelo))
                {
                    int politicaPreco = modeloModulo.ObterPoliticaPreco(request.EmpresaVendedor, request.RevendaVendedor, request.DadosAtendimento.Modelo, transacao);
                    if (politicaPreco > 0)
                    {
                        atendimento.PoliticaPreco = politicaPreco;
                    }
                    else
                    {
                        atendimento.PoliticaPreco = ofiParametro.ObterPoliticaPadrao(request.EmpresaVendedor, request.RevendaVendedor, transacao);
                    }
                }
                else
                {
                    atendimento.PoliticaPreco = ofiParametro.ObterPoliticaPadrao(request.EmpresaVendedor, request.RevendaVendedor, transacao);
                }
                atendimento.ContatoBoutique = request.DadosAtendimento.ContatoBoutique;
                atendimento.AgendamentoFlychat = request.DadosAtendimento.AgendamentoFlyChat;
                atendimento.AgendamentoInspecao = request.DadosAtendimento.AgendamentoInspecao;
                // A change is flagged only when the new chassis is non-empty and differs from the
                // stored one. For example, stored "A" and sent "B" is flagged. Sending an empty
                // chassis is not flagged, even though it replaces the stored value.
                if (!string.IsNullOrEmpty(request.DadosAtendimento.Chassi) && chassiAnterior != request.DadosAtendimento.Chassi)
                {
                    veiculoAlterado = true;
                }

                try
                {
                    // A failed update rolls everything back and is reported as status 500.
                    atendimentoModulo.AtualizarOfiAtendimentoAgendamento(atendimento, transacao);
                }
                catch (System.Exception ex)
                {
                    base.DbContext.RollbackTransaction(transacao);
                    throw new MelveLin.ExceptionManager.BeltaroException(ex, "Erro ao Atualizar Atendimento", ex.Message, new System.Diagnostics.StackTrace(true), 500, "", null);
                }

                // A vehicle change adds a history entry. Its text ends with the plate and chassis
                // text built by MontaPlacaChassi.
                if (veiculoAlterado)
                {
                    try
                    {
                        string descricaoAlteracao = "Alteração do veículo agendado para ";
                        // Dealer types "Q" and "T" word the entry as a machine instead of a
                        // vehicle. The new-booking entry below uses the same split.
                        if (tipoMarca == "Q" || tipoMarca == "T")
                        {
                            descricaoAlteracao = "Alteração da máquina agendado para ";
                        }
                        providenciaModulo.NovaProvidencia(
                            request.EmpresaVendedor,
                            request.RevendaVendedor,
                            request.Contato,
                            request.DadosContato.UsuarioAbriu.Value,
                            request.DadosContato.UsuarioEncaminhado.Value,
                            request.DadosContato.FormaContato,
                            request.DadosContato.FormaContato,
                            descricaoAlteracao + MontaPlacaChassi(request.DadosAtendimento.Placa, request.DadosContato.Chassi),
                            null,
                            -1,
                            "S",
                            "N",
                            "A",
                            "M",
                            "N",
                            "",
                            null);
                    }
                    catch (System.Exception ex)
                    {
                        base.DbContext.RollbackTransaction(transacao);
                        throw new MelveLin.ExceptionManager.BeltaroException(ex, "Erro ao Atualizar Atendimento | Inclusão de Nova Providência para Alteração de Veículo", ex.Message, new System.Diagnostics.StackTrace(true), 500, "", null);
                    }
                }

            }

                // contatoGerado is only set to true in the new-contact branch, so this block
                // runs only after a new contact and service record have been created.
                if (contatoGerado)
                {
                    // Reads the scheduled consultant's name. The left outer join keeps the row
                    // even when no salesperson matches VENDEDOR_AGENDADO. Empresa, Revenda and
                    // Contato are bound from the request object's properties.
                    sql = "select FVE.NOME,\n                                   OAT.CHASSI\n                              from OFI_ATENDIMENTO OAT left outer join FAT_VENDEDOR FVE on (     FVE.EMPRESA = OAT.EMPRESA\n                                                                                             and FVE.REVENDA = OAT.REVENDA\n                                                                                             and FVE.VENDEDOR = OAT.VENDEDOR_AGENDADO\n                                                                                           )\n                             where OAT.EMPRESA = :Empresa\n                               and OAT.REVENDA = :Revenda\n                               and OAT.CONTATO = :Contato ";
                    try
                    {
                        string nomeConsultor = ((System.Collections.Generic.IDictionary<string, object>)base.DbContext.ToDictionary(sql, request, transacao, null, null))["NOME"].ToString();
                        string descricaoAgendamento = "Veículo agendado para ";
                        if (tipoMarca == "Q" || tipoMarca == "T")
                        {
                            descricaoAgendamento = "Máquina agendada para ";
                        }
                        // The text is the description, a space, the appointment in dd/MM/yyyy
                        // HH:mm:ss, a newline, "Consultor: " with the name and a period, and then
                        // the plate/chassis text.
                        providenciaModulo.NovaProvidencia(
                            request.EmpresaVendedor,
                            request.RevendaVendedor,
                            request.Contato,
                            request.DadosContato.UsuarioAbriu.Value,
                            request.DadosContato.UsuarioEncaminhado.Value,
                            request.DadosContato.FormaContato,
                            request.DadosContato.FormaContato,
                            $"{descricaoAgendamento} {request.DadosAtendimento.DataAgendamento.ToString("dd/MM/yyyy HH:mm:ss")}\nConsultor: {nomeConsultor}.{MontaPlacaChassi(request.DadosAtendimento.Placa, request.DadosContato.Chassi)}",
                            null,
                            -1,
                            "S",
                            "N",
                            "A",
                            "M",
                            "N",
                            "",
                            null);
                    }
                    catch (System.Exception ex)
                    {
                        base.DbContext.RollbackTransaction(transacao);
                        throw new MelveLin.ExceptionManager.BeltaroException(ex, "Erro ao Atualizar Atendimento | Inclusão de Nova Providência para Agendamento de Veículo", ex.Message, new System.Diagnostics.StackTrace(true), 500, "", null);
                    }

                    // AtualizaLembrarAgendamento runs on the new contact after the entry. Its
                    // failure also rolls back the new contact and record.
                    try
                    {
                        atendimentoOficina.AtualizaLembrarAgendamento(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, transacao);
                    }
                    catch (System.Exception ex)
                    {
                        base.DbContext.RollbackTransaction(transacao);
                        throw new MelveLin.ExceptionManager.BeltaroException(ex, "Erro ao Atualizar Atendimento | Inclusão de Nova Providência para Agendamento de Veículo | AtualizaLembrarAgendamento", ex.Message, new System.Diagnostics.StackTrace(true), 500, "", null);
                    }
                }

            // The external export runs only for this marca with tipoMarca "A", and only when
            // UtilizaSob is enabled for the dealer. A new contact is sent in mode "I" and an
            // existing one in mode "A".
            if (marca == "VW" && tipoMarca == "A" && vwbParametro.UtilizaSob(request.Empresa, request.Revenda, transacao))
            {
                string retornoSob = "";
                try
                {
                    if (novoContato)
                    {
                        retornoSob = funcoesGeraisOficina.EnviaAgendamentoSOB(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, 0, 1, "I", transacao);
                    }
                    else
                    {
                        retornoSob = funcoesGeraisOficina.EnviaAgendamentoSOB(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, 0, 1, "A", transacao);
                    }
                    // An empty return leaves the sent flag as it was. A return containing
                    // "DATA/HORA" or "não será enviado" throws status 412. Any other non-empty
                    // return sets the flag to "N".
                    if (!string.IsNullOrEmpty(retornoSob))
                    {
                        if (retornoSob.Contains("DATA/HORA"))
                        {
                            throw new MelveLin.ExceptionManager.BeltaroException("Horário indisponível\n                                                        Já há um agendamento deste horário no site.\n                                                        É necessário efetuar um reagendamento deste contato no BRAVOS.", (System.Diagnostics.StackTrace)null, 412, "", null);
                        }
                        if (retornoSob.Contains("não será enviado"))
                        {
                            throw new MelveLin.ExceptionManager.BeltaroException($"Contato {request.Contato} não será enviado. Motivo:\n                                                        para a integração com o SOB da VW é obrigatório o preenchimento de ao menos um telefone no cadastro do cliente!", (System.Diagnostics.StackTrace)null, 412, "", null);
                        }
                        atendimentoModulo.UpdateAgendaFordEnviadaXentry(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, "N", transacao);
                    }
                }
                catch
                {
                    atendimentoModulo.UpdateAgendaFordEnviadaXentry(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, "N", transacao);
                }
            }

            ((MelveLin.DTO.Models.Oficina.AtualizarContatoSalvaOsModel)request.DadosContato).Empresa = request.EmpresaVendedor;
            ((MelveLin.DTO.Models.Oficina.AtualizarContatoSalvaOsModel)request.DadosContato).Revenda = request.RevendaVendedor;
            ((MelveLin.DTO.Models.Oficina.AtualizarContatoSalvaOsModel)request.DadosContato).Contato = request.Contato;
            request.DadosContato.AnoAgendamento = request.DadosAtendimento.DataAgendamento.Year;
            request.DadosContato.MesAgendamento = request.DadosAtendimento.DataAgendamento.Month;
            request.DadosContato.UsuarioEncaminhadoOriginal = request.DadosContato.UsuarioEncaminhado;
            request.DadosContato.Lembrar = 1;

            try
            {
                contatoModulo.AtualizarContatoAgendamento(request.DadosContato, transacao);
            }
            catch (System.Exception ex)
            {
                base.DbContext.RollbackTransaction(transacao);
                throw new MelveLin.ExceptionManager.BeltaroException(ex, "Erro ao Atualizar Contato", ex.Message, new System.Diagnostics.StackTrace(true), 500, "", null);
            }

            // Takes the highest mileage on the most recent work order for this chassis, or 0 when
            // there is none. Both the outer query and the subquery are limited to work orders of
            // this chassis.
            sql = "select coalesce(max(O.KILOMETRAGEM),0) KM_ULTIMA_OS\n                      from OFI_ORDEM_SERVICO O, OFI_ATENDIMENTO A\n                     where A.CHASSI = :Chassi\n                       and O.EMPRESA = A.EMPRESA\n                       and O.REVENDA = A.REVENDA\n                       and O.CONTATO = A.CONTATO\n                       and O.DTA_EMISSAO = (select max(OS.DTA_EMISSAO)\n                                            from OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO OS\n                                           where ATE.CHASSI = :Chassi\n                                             and OS.EMPRESA = ATE.EMPRESA\n                                             and OS.REVENDA = ATE.REVENDA\n                                             and OS.CONTATO = ATE.CONTATO) ";
            try
            {
                // The periodic-service calculation is skipped when the appointment has no chassis.
                if (!string.IsNullOrEmpty(request.DadosAtendimento.Chassi))
                {
                    MelveLin.Veiculo.CicloVida.CalculaPeriodicoTransacionada calculaPeriodico = new MelveLin.Veiculo.CicloVida.CalculaPeriodicoTransacionada(base.DbContext, transacao);
                    // Chassi is bound from DadosAtendimento. The informed mileage is passed on
                    // only when it exceeds the last work order's mileage; otherwise 0 is passed.
                    // For example, informed 15000 against last 12000 passes 15000, while informed
                    // 9000 or null passes 0.
                    int kmUltimaOs = base.DbContext.ObterScalar<int>(sql, request.DadosAtendimento, transacao, null, null, false);
                    if (request.DadosAtendimento.Kilometragem.GetValueOrDefault() > kmUltimaOs)
                    {
                        calculaPeriodico.CalculaPeriodicos(request.Empresa, request.Revenda, request.DadosAtendimento.Chassi, request.DadosAtendimento.Kilometragem.Value, "", "", "", null, false);
                    }
                    else
                    {
                        calculaPeriodico.CalculaPeriodicos(request.Empresa, request.Revenda, request.DadosAtendimento.Chassi, 0, "", "", "", null, false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                base.DbContext.RollbackTransaction(transacao);
                throw new MelveLin.ExceptionManager.BeltaroException(ex, "Erro ao Realizar Cálculo de Períodicos", ex.Message, new System.Diagnostics.StackTrace(true), 500, "", null);
            }

            // Status "NC" records a no-show. It calls AtualizaContatoRevisao with "A", may record
            // a post-sale contact, and adds a history entry with forwarded user -1. These calls
            // have no try/catch of their own.
            if (request.DadosAtendimento.Status == "NC")
            {
                contatoModulo.AtualizaContatoRevisao(request.DadosContato, request.DadosAtendimento.Usuario.GetValueOrDefault(0), "A", request.DadosAtendimento.DataAgendamento, transacao);
                // The post-sale contact is recorded only when VerificaCRP holds for the empresa,
                // the dealer parameter returns "S", and the contact data has a client.
                if (new MelveLin.Veiculo.Modulo.AgendaEntregaVeiculosModulo().VerificaCRP(request.Empresa, transacao) && ofiParametro.RetornaGerarContatoNC(request.Empresa, request.Revenda, null) == "S")
                {
                    if (request.DadosContato.Cliente.HasValue)
                    {
                        new MelveLin.Geral.Modulos.GravaContatoPosVenda().GravaContatoPV(request.EmpresaVendedor, request.RevendaVendedor, request.DadosContato.Cliente.Value, request.Contato, 0, "14", transacao, "", "", request.DadosContato.Chassi);
                    }
                }
                providenciaModulo.NovaProvidencia(
                    request.EmpresaVendedor,
                    request.RevendaVendedor,
                    request.Contato,
                    request.DadosContato.UsuarioAbriu.Value,
                    -1,
                    request.DadosContato.FormaContato,
                    request.DadosContato.FormaContato,
                    "Cliente não compareceu na oficina no horário agendado.",
                    null,
                    -1,
                    "N",
                    "S",
                    "T",
                    "M",
                    "N",
                    "",
                    null);
            }

            bool enviaSms = false;
            string retornoSms = "";
            // An SMS is requested only when RetornaQuantidadeContato returns exactly 0. A null
            // count or any positive count sends nothing.
            int? quantidadeContatos = contatoModulo.RetornaQuantidadeContato(request.Empresa, request.Revenda, request.Contato, request.Cliente, "A", "G", transacao);
            if (quantidadeContatos.HasValue && quantidadeContatos.Value == 0)
            {
                enviaSms = true;
            }
            // Also requires a marca other than the excluded code, and a dealer that uses SMS. The
            // request carries NroOs 0 and an empty TipoOs, and retornoSms is filled by ref.
            if (enviaSms && marca != "TOYO" && new MelveLin.Geral.FuncoesGerais(base.DbContext).UsaSMS(request.Empresa, request.Revenda, transacao))
            {
                MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo funcoesSms = new MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo(base.DbContext);
                MelveLin.DTO.Models.Geral.SolicitaEnvioSmsModel solicitacaoSms = new MelveLin.DTO.Models.Geral.SolicitaEnvioSmsModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Cliente = request.Cliente,
                    UsuarioLogado = request.DadosAtendimento.Usuario.GetValueOrDefault(0),
                    NroOs = 0,
                    TipoOs = ""
                };
                funcoesSms.SolicitaEnvioSMS(solicitacaoSms, ref retornoSms, transacao);
            }

            MelveLin.CRM.Modulo.CentralTelefonicaModulo centralTelefonica = new MelveLin.CRM.Modulo.CentralTelefonicaModulo(base.DbContext);
            // The call-centre contact is updated only for a non-zero contact, and only when this
            // new CentralTelefonicaModulo instance exposes a non-empty IDChamada.
            if (request.Contato != 0L && !string.IsNullOrEmpty(centralTelefonica.IDChamada))
            {
                centralTelefonica.AtualizaContato(request.Contato, "", "", transacao);
            }

            // For the four listed marca codes, a CRM status record is sent with CodigoStatus 9, a
            // fixed description, the scheduler and the appointment date. Its other fields are zero
            // or empty.
            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP" || marca == "VW")
            {
                MelveLin.DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel atualizaCrm = new MelveLin.DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel
                {
                    Empresa = request.EmpresaVendedor,
                    Revenda = request.RevendaVendedor,
                    Contato = request.Contato,
                    CodigoStatus = 9,
                    Usuario = 0,
                    CodigoMotivo = 0,
                    Providencia = 0,
                    FormaContato = 0,
                    Cliente = 0,
                    ProdutoComprado = "",
                    Chassi = "",
                    Descricao = "AGENDAMENTO CRIADO.",
                    Vendedor = "",
                    Agendador = request.DadosAtendimento.VendedorAgendado.ToString(),
                    DtaAgendamento = request.DadosAtendimento.DataAgendamento
                };
                lanreriaParametro.AtualizaCRMFCA(atualizaCrm);
            }

            // For this marca, a pending-repair contact tied to the current contact has its data
            // included. Its status is then updated using the pending contact's own number.
            if (marca == "VW")
            {
                long? contatoReparoPendente = contatoModulo.ObterContatoReparoPendente(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, transacao);
                if (contatoReparoPendente.HasValue)
                {
                    contatoModulo.IncluirDadosContatoReparoPend(request.EmpresaVendedor, request.RevendaVendedor, request.Contato, "", new AtendimentoOficinaModulo(null), null);
                    solicitacaoModulo.AtualizarStatusReparoPend(request.EmpresaVendedor, request.RevendaVendedor, contatoReparoPendente.Value, transacao);
                }
            }

            // Runs on each call for request.Cliente, including the first pass that ends in the 208
            // confirmation, because it comes before that branch.
            AvisoPassagemSelrozo(request.Empresa, request.Revenda, request.Cliente);

            // On the first pass the confirmation dialog carries the reply with Contato 0 and the
            // client's home e-mail. When the home e-mail is empty, the work e-mail is used
            // instead.
            if (marca == "RENNOTIA" && tipoMarca == "C")
            {
                string nomeCliente = clienteModulo.GetNomeCliente(request.Cliente, null).Nome;
                if (!perguntaSimNao.HasValue)
                {
                    base.DbContext.RollbackTransaction(transacao);
                    MelveLin.DTO.Models.Faturamento.FatClienteDadosContatoModel dadosContatoCliente = clienteModulo.ObterDadosContatoCliente(request.Cliente);
                    string emailCliente = dadosContatoCliente.EMailCasa;
                    if (string.IsNullOrEmpty(emailCliente))
                    {
                        emailCliente = dadosContatoCliente.EMailTrabalho;
                    }
                    retorno.Contato = 0L;
                    retorno.Email = emailCliente;
                    MelveLin.ExceptionManager.BeltaroDialogConfirmationModel confirmacao = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao("Enviar E-mail para confirmar o agendamento?", null, null, retorno, null, null, null);
                    throw new MelveLin.ExceptionManager.BeltaroException("Operação necessita de confirmação", "", (System.Diagnostics.StackTrace)null, 208, "", confirmacao);
                }
                // With true, request.EmailCliente is required; if it is missing, the call rolls
                // back and throws 412. The address is saved as the home e-mail, and the
                // confirmation is sent with the dealer phone and the model description. With
                // false, nothing more happens here.
                if (perguntaSimNao.Value)
                {
                    if (!string.IsNullOrEmpty(request.EmailCliente))
                    {
                        clienteModulo.AtualizaEmailCasa(request.EmailCliente, nomeCliente, transacao);
                    }
                    else
                    {
                        base.DbContext.RollbackTransaction(transacao);
                        throw new MelveLin.ExceptionManager.BeltaroException("E-mail não informado.", "", (System.Diagnostics.StackTrace)null, 412, "", null);
                    }
                    string telefoneRevenda = clienteModulo.RetornaTelefoneClienteRevenda(request.Empresa, request.Revenda, transacao);
                    MelveLin.DTO.Models.Geral.EnviaEmailRennotiaRequest emailRennotia = new MelveLin.DTO.Models.Geral.EnviaEmailRennotiaRequest
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        NomeCliente = nomeCliente,
                        Placa = request.DadosAtendimento.Placa,
                        DataAgendamento = request.DadosAtendimento.DataAgendamento,
                        Telefone = telefoneRevenda,
                        Email = request.EmailCliente,
                        DesModelo = modeloModulo.ObterDesModelo(new MelveLin.DTO.Models.Veiculo.VeiModeloBaseModel { Empresa = request.Empresa, Modelo = request.DadosAtendimento.Modelo }, transacao)
                    };
                    new MelveLin.Geral.Modulos.GerRevendaModulo(base.DbContext).EnviaEmailRennotia(emailRennotia, (MimeKit.ContentType)null, transacao);
                }
            }

            // The commit happens here, and the reply returns the final contact number, whether
            // generated or original.
            base.DbContext.CommitTransaction(transacao);
            retorno.Contato = request.Contato;
            return retorno;
        }
    }
}
