/*
 * Pulls three Drabetix Dealer feeds for the empresa/revenda fixed at construction and writes their
 * items into CRM contacts, contact test drives and the vehicle delivery agenda. Each public method
 * follows the same path: ObterParametrosDdt loads URLs and credentials, ConsultaDealer posts the
 * period filter and logs the exchange, and fault/error blocks are turned into 412 exceptions.
 * Items are then written one by one, skipping those already recorded or unmatched. Each method
 * ends with a summary that is written to the system log and returned.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Fabrica.Drabetix
{
    /// <summary>
    /// Drabetix Dealer (DDT) of one empresa/revenda: reads from the factory the customer leads
    /// (DDT003), the test drives (DDT004) and the vehicle deliveries (DDT005) of a period, with the
    /// DDT user and password of NIS_PARAMETRO, and writes them in the CRM contacts, the contact test
    /// drives and the vehicle delivery agenda.
    /// </summary>
    public class NisDealerModulo : BaseModulo
    {
        /// <summary>
        /// _empresa and _revenda scope every lookup and write. They are fixed for the life of the
        /// instance.
        /// </summary>
        private readonly int _empresa;
        private readonly int _revenda;
        /// <summary>
        /// Shared by ConsultaDealer and GravaLog to register the HTTP exchange and to build the log
        /// entries.
        /// </summary>
        private readonly GerFabricasModulo _gerFabricasModulo = new GerFabricasModulo();

        public NisDealerModulo(int empresa, int revenda)
        {
            _empresa = empresa;
            _revenda = revenda;
        }

        /// <summary>
        /// Leads of the period: a lead already tied to a contact (by DDT attendance or lead id)
        /// updates that contact; a new one opens a contact for the customer found by document,
        /// name, e-mail or phone.
        /// </summary>
        public BaseRetornoModel ConsultaLeadsClientes(ParametrosDealerModel parametros)
        {
            var parametrosDdt = ObterParametrosDdt();
            // The fault block is checked before the error block. When both are present, only the
            // fault is reported.
            var retorno = ConsultaDealer<CustomerLeadsResponseBaseModel>(parametrosDdt, parametrosDdt.UrlLeadsCliente, parametros, EnumListaOperacoesIntegracaoDrabetix.Leads, "Leads Clientes");

            if (retorno?.fault != null)
                throw new BeltaroException($"Leads Clientes: {retorno.fault.code} - {retorno.fault.message} {retorno.fault.description}", 412);
            if (retorno?.error != null)
                throw new BeltaroException($"Leads Clientes: {retorno.error.code} - {retorno.error.message}", 412);

            // The lead list is read from the top level first and from the response wrapper second.
            // If neither has it, an empty list is used.
            var leads = retorno?.LIST_CUSTOMER_LEADS ?? retorno?.response?.LIST_CUSTOMER_LEADS ?? new List<CustomerLeadItemModel>();

            var cacContatoModulo = new CacContatoModulo(DbContext);
            var nisParametro = new NisParametroModulo(DbContext).ObterNisParametro(_empresa, _revenda);
            // With no message user configured, the value is 0, and that 0 is used as the author,
            // the forwarded-to user and the department key of new contacts.
            var usuario = parametrosDdt.UsuarioMensagem.GetValueOrDefault();
            var mensagens = new List<string>();
            var gravados = 0;

            foreach (var lead in leads)
            {
                // An active contact matching either the DDT attendance id or the lead id counts as
                // existing, so a lead that is sent again updates its contact instead of
                // duplicating it.
                var existente = cacContatoModulo.ExisteRegistroDdtAtivo(_empresa, _revenda, lead.DDT_ATTENDANCE_ID, lead.ID_LEAD);

                if (existente != null)
                {
                    // Blank lead notes keep the contact's current notes. The contact's
                    // active/passive flag is passed back unchanged.
                    cacContatoModulo.AtualizaRegistroDrabetixDealer(_empresa, _revenda, existente.Contato, existente.AtivoPassivo.ToString(),
                        string.IsNullOrWhiteSpace(lead.NOTES) ? existente.Observacoes : lead.NOTES, usuario, lead.VISIT_DATE, lead.DDT_ATTENDANCE_ID, lead.ID_LEAD);
                    gravados++;
                    continue;
                }

                var cliente = ObterCliente(lead);
                // 0 means ObterCliente found nobody. The lead is skipped with a message, and it
                // still counts in the total but not in gravados.
                if (cliente == 0)
                {
                    mensagens.Add($"Lead {lead.ID_LEAD}: cliente {lead.ID_DOCUMENT} {lead.NAME} não cadastrado.");
                    continue;
                }

                // Type, subtype and form fall back to 0 when NIS_PARAMETRO has no row. The
                // department is looked up again for every new lead.
                cacContatoModulo.NovoContatoDrabetixDealer(new ParametroNovoContato
                {
                    Situacao = "A",
                    DesContato = lead.NOTES,
                    AtivoPassivo = "P",
                    Origem = "V",
                    Departamento = new FatVendedorModulo().ObterDepartamento(_empresa, _revenda, usuario),
                    Tipo = nisParametro?.TipoContatoSip ?? 0,
                    SubTipo = nisParametro?.SubTipoContatoSip ?? 0,
                    Usuario = usuario,
                    Encaminhado = usuario,
                    Cliente = cliente,
                    Forma = nisParametro?.FormaContatoSip ?? 0,
                    OrigemTrafego = parametrosDdt.OrigemTrafego,
                    Empresa = _empresa,
                    Revenda = _revenda
                }, lead, lead.DDT_ATTENDANCE_ID);
                gravados++;
            }

            // For example, three leads with one unknown customer give "... 2 de 3 gravado(s). Lead
            // …". With no messages, the text ends in a space: the log keeps it, and the returned
            // copy is trimmed.
            var mensagem = $"Leads Clientes de {parametros.DataInicio:dd/MM/yyyy HH:mm} a {parametros.DataFim:dd/MM/yyyy HH:mm}: {gravados} de {leads.Count} gravado(s). " + string.Join(" ", mensagens);
            GravaLog(EnumListaOperacoesIntegracaoDrabetix.Leads, mensagem);

            // The protocol id is read only from the response wrapper, so it is null when the leads
            // came at the top level without a header.
            return new BaseRetornoModel
            {
                Mensagem = mensagem.Trim(),
                IdProtocolo = retorno?.response?.HEADER?.ID_PROTOCOL
            };
        }

        /// <summary>
        /// Test drives of the period: each one is returned and, when its contact is found by DDT
        /// attendance or lead id, written in CAC_CONTATO_TESTDRIVE unless that date is already there.
        /// </summary>
        public RetornoTestDriveModel ConsultaTestDrive(ParametrosDealerModel parametros)
        {
            var parametrosDdt = ObterParametrosDdt();
            var retorno = ConsultaDealer<TestDriveResponseBaseModel>(parametrosDdt, parametrosDdt.UrlTestDrive, parametros, EnumListaOperacoesIntegracaoDrabetix.TestDrive, "Test Drive");

            if (retorno?.fault != null)
                throw new BeltaroException($"Test Drive: {retorno.fault.code} - {retorno.fault.message} {retorno.fault.description}", 412);
            if (retorno?.error != null)
                throw new BeltaroException($"Test Drive: {retorno.error.code} - {retorno.error.message}", 412);

            // Unlike leads, test drives are read only from the response wrapper.
            var testDrives = retorno?.response?.LIST_TEST_DRIVE ?? new List<TestDriveItemModel>();

            var cacContatoModulo = new CacContatoModulo(DbContext);
            var cacContatoTestDriveModulo = new CacContatoTestDriveModulo();
            var resultado = new RetornoTestDriveModel { IdProtocolo = retorno?.response?.HEADER?.ID_PROTOCOL };
            var gravados = 0;

            foreach (var testDrive in testDrives)
            {
                // A missing date becomes DateTime's default value in the returned item. Such items
                // are never written, because of the HasValue check below.
                var dataTestDrive = testDrive.TEST_DRIVE_DATE.GetValueOrDefault();

                // Every received test drive is added to the result before the write checks, so the
                // returned list can hold items that were skipped.
                resultado.Itens.Add(new ItemRetornoTestDriveModel
                {
                    IdDocumento = testDrive.ID_DOCUMENT,
                    NomeModelo = testDrive.MODEL_NAME,
                    DescricaoModelo = testDrive.VERSION_NAME,
                    EIM = testDrive.EIM,
                    DataTestDrive = dataTestDrive,
                    Observacao = testDrive.NOTES,
                    NroAtendimentoDdt = testDrive.DDT_ATTENDANCE_ID,
                    Chassi = testDrive.CHASSI
                });

                // A value of 0 or less means no contact matches the attendance id or the lead id.
                var contato = cacContatoModulo.ObterContatoDrabetixDealer(_empresa, _revenda, testDrive.DDT_ATTENDANCE_ID, testDrive.ID_LEAD);
                if (contato <= 0 || !testDrive.TEST_DRIVE_DATE.HasValue)
                    continue;

                var existentes = cacContatoTestDriveModulo.BuscaDadosDrabetixDealer(_empresa, _revenda, testDrive.DDT_ATTENDANCE_ID, testDrive.ID_LEAD);
                // Duplicates are detected by exact equality of date and time among the contact's
                // existing test drives. The same test drive at a different minute is written
                // again.
                if (existentes.Any(e => e.DataTestDrive == dataTestDrive))
                    continue;

                // TryParse leaves idDdt at 0 when the attendance id is not numeric.
                int.TryParse(testDrive.DDT_ATTENDANCE_ID, out var idDdt);

                var cacContatoTestDrive = new CacContatoTestDriveModel
                {
                    Empresa = _empresa,
                    Revenda = _revenda,
                    Contato = contato,
                    DtaHora = dataTestDrive,
                    Modelo = testDrive.EIM,
                    NovoUsado = "N",
                    IdDdt = idDdt,
                    DescricaoContato = string.IsNullOrWhiteSpace(testDrive.NOTES)
                        ? cacContatoModulo.ObterDesContatoDrabetixDealer(_empresa, _revenda, testDrive.DDT_ATTENDANCE_ID)
                        : testDrive.NOTES
                };

                // The test drive row is inserted first and the contact is updated from it next. A
                // failure between the two leaves the row without the contact update.
                cacContatoTestDriveModulo.IncluirRegistroCacContatoDrabetixDealer(cacContatoTestDrive);
                cacContatoModulo.AtualizaRegistroDrabetixDealerTestDrive(cacContatoTestDrive);
                gravados++;
            }

            // The message counts received against written items, so unmatched, undated and
            // duplicate test drives show up only as the gap between the two numbers.
            resultado.Mensagem = $"Test Drive de {parametros.DataInicio:dd/MM/yyyy HH:mm} a {parametros.DataFim:dd/MM/yyyy HH:mm}: {testDrives.Count} recebido(s), {gravados} gravado(s).";
            GravaLog(EnumListaOperacoesIntegracaoDrabetix.TestDrive, resultado.Mensagem);

            return resultado;
        }

        /// <summary>
        /// Deliveries of the period: each one not yet in VEI_AGENDA_ENTREGA (by DDT attendance) is
        /// written as delivered for the vehicle of the chassi and its last proposal.
        /// </summary>
        public BaseRetornoModel ConsultaEntregaVeiculo(ParametrosDealerModel parametros)
        {
            var parametrosDdt = ObterParametrosDdt();
            var retorno = ConsultaDealer<DeliveryResponseBaseModel>(parametrosDdt, parametrosDdt.UrlEntregaVeiculo, parametros, EnumListaOperacoesIntegracaoDrabetix.EntregaVeiculo, "Entrega Veículo");

            if (retorno?.fault != null)
                throw new BeltaroException($"Entrega Veículo: {retorno.fault.code} - {retorno.fault.message} {retorno.fault.description}", 412);
            if (retorno?.error != null)
                throw new BeltaroException($"Entrega Veículo: {retorno.error.code} - {retorno.error.message}", 412);

            var entregas = retorno?.response?.LIST_DELIVERY ?? new List<DeliveryItemModel>();

            var veiAgendaEntregaModulo = new VeiAgendaEntregaModulo(DbContext);
            var usuario = parametrosDdt.UsuarioMensagem.GetValueOrDefault();
            var mensagens = new List<string>();
            var gravados = 0;

            foreach (var entrega in entregas)
            {
                // Deliveries are deduplicated by DDT attendance id alone. Skipped ones count in
                // the total but not in gravados.
                if (veiAgendaEntregaModulo.ExisteEntregaVeiculo(_empresa, _revenda, entrega.DDT_ATTENDANCE_ID))
                    continue;

                // Takes the highest proposal number of the vehicle with this chassi in the
                // company, counting only this store's proposals whose SITUACAO is not '8'. No row
                // gives null, which is handled below.
                var veiculoProposta = DbContext.Obter<VeiculoPropostaDdt>(@"SELECT V.VEICULO Veiculo,
                                                                                   MAX(P.PROPOSTA) Proposta
                                                                              FROM VEI_VEICULO V
                                                                              JOIN VEI_PROPOSTA P ON (P.EMPRESA = V.EMPRESA AND P.VEICULO = V.VEICULO)
                                                                             WHERE V.EMPRESA = :Empresa
                                                                               AND P.REVENDA = :Revenda
                                                                               AND V.CHASSI = :Chassi
                                                                               AND P.SITUACAO <> '8'
                                                                             GROUP BY V.VEICULO",
                    new { Empresa = _empresa, Revenda = _revenda, Chassi = entrega.CHASSI });

                if (veiculoProposta == null)
                {
                    mensagens.Add($"Chassi {entrega.CHASSI}: veículo ou proposta não encontrados.");
                    continue;
                }

                // A missing delivery date is replaced by the current time. The vehicle id is
                // passed as text, and the note names the delivery person's document.
                veiAgendaEntregaModulo.IncluirEntregaVeiculoDrabetixDdt(_empresa, _revenda, entrega.DELIVERED_DATE ?? DateTime.Now, usuario, 'E', 'N',
                    veiculoProposta.Veiculo.ToString(), veiculoProposta.Proposta, entrega.DDT_ATTENDANCE_ID,
                    $"Entrega Drabetix Dealer - entregador {entrega.DELIVERYMAN_DOCUMENT}");
                gravados++;
            }

            // Unmatched chassis are appended as messages. The total includes deliveries that were
            // skipped as already present.
            var mensagem = $"Entrega de Veículo de {parametros.DataInicio:dd/MM/yyyy HH:mm} a {parametros.DataFim:dd/MM/yyyy HH:mm}: {gravados} de {entregas.Count} gravada(s). " + string.Join(" ", mensagens);
            GravaLog(EnumListaOperacoesIntegracaoDrabetix.EntregaVeiculo, mensagem);

            return new BaseRetornoModel
            {
                Mensagem = mensagem.Trim(),
                IdProtocolo = retorno?.response?.HEADER?.ID_PROTOCOL
            };
        }

        private ParametrosIntegracaoNisModel ObterParametrosDdt()
        {
            // Every public method starts here, so without DDT parameters no request is sent.
            return new NisParametroModulo(DbContext).ObterParametrosDdt(_empresa, _revenda)
                   ?? throw new BeltaroException($"Não há parâmetros do DDT para a empresa {_empresa} e revenda {_revenda}.", 412);
        }

        /// <summary>
        /// Customer of the lead: by CPF (11 digits) or CNPJ, else by name with e-mail or mobile.
        /// </summary>
        private int ObterCliente(CustomerLeadItemModel lead)
        {
            // Only digits are kept. For example, "123.456.789-01" becomes 11 digits and is
            // searched as CPF, 14 digits are searched as CNPJ, and any other length goes straight
            // to the name search.
            var documento = new string((lead.ID_DOCUMENT ?? string.Empty).Where(char.IsDigit).ToArray());
            var cliente = 0;

            if (documento.Length == 11)
                cliente = new FatPessoaFisicaModulo().ObterCliente(documento);
            else if (documento.Length == 14)
                cliente = new FatPessoaJuridicaModulo().ObterCliente(documento);

            // The name search runs only when the document lookup found nobody and a name exists.
            // Otherwise the result stays 0.
            if (cliente == 0 && !string.IsNullOrWhiteSpace(lead.NAME))
                cliente = new FatClienteModulo().ObterCliente(lead.NAME, lead.EMAIL, lead.MOBILE);

            return cliente;
        }

        /// <summary>
        /// POST of the period filter (dealer number, start and end date) to the DDT endpoint with
        /// the basic authentication of the DDT user; the call is written in the factory log.
        /// </summary>
        private T ConsultaDealer<T>(ParametrosIntegracaoNisModel parametrosDdt, string url, ParametrosDealerModel parametros, EnumListaOperacoesIntegracaoDrabetix operacao, string descricao) where T : class
        {
            var corpo = new DealerBaseRequestModel();
            corpo.request.FILTER.DEALER = new NisParametroModulo(DbContext).ObterNumeroDN(_empresa, _revenda);
            // Both period limits are sent as text in the yyyy-MM-dd HH:mm:ss pattern, built from
            // the caller's DateInicio and DataFim.
            corpo.request.FILTER.START_DATE = parametros.DataInicio.ToString("yyyy-MM-dd HH:mm:ss");
            corpo.request.FILTER.END_DATE = parametros.DataFim.ToString("yyyy-MM-dd HH:mm:ss");

            var json = JsonConvert.SerializeObject(corpo);
            // The stored password is passed through DeCript, then "user:password" is encoded in
            // UTF-8 and Base64 for the Basic scheme.
            var credencial = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(parametrosDdt.Usuario + ":" + BeltaroUtilsComponentes.DeCript(parametrosDdt.Senha)));

            var client = new RestClient(url);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Authorization", "Basic " + credencial);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            var response = client.Execute(request);

            // The exchange is logged before any status check, so failed calls are recorded as
            // well.
            _gerFabricasModulo.RegistrarLog(new MelveLin.DTO.Models.Fabrica.Drabetix.GerFabricaModel
            {
                Empresa = _empresa,
                Revenda = _revenda,
                EndPoint = url,
                JsonBody = json,
                Response = response,
                SisLogModel = _gerFabricasModulo.ParseToSisLogBaseModel(_empresa, _revenda, EnumListaProcessos.IntegracaoDrabetix, (int)operacao, descricao)
            });

            // Only a failure with an empty body throws here. An error status that carries a body
            // is deserialized, so the caller can report its fault or error block.
            if (!response.IsSuccessful && string.IsNullOrWhiteSpace(response.Content))
                throw new BeltaroException($"{descricao}: a fábrica respondeu {(int)response.StatusCode} - {response.ErrorMessage ?? response.StatusDescription}.", 412);

            // Null content is replaced by an empty string before deserializing. Callers read the
            // result only through ?., so an empty or null result yields empty lists.
            return JsonConvert.DeserializeObject<T>(response.Content ?? "");
        }

        private void GravaLog(EnumListaOperacoesIntegracaoDrabetix operacao, string mensagem)
        {
            // Summaries are always written with Informacao severity, including runs where items
            // were left out.
            SisLogSingleton.GravarLog(_gerFabricasModulo.ParseToSisLogBaseModel(_empresa, _revenda, EnumListaProcessos.IntegracaoDrabetix, (int)operacao, mensagem), EnumListaSeveridades.Informacao);
        }

        /// <summary>
        /// Receives the single row of the delivery query. The column aliases Veiculo and Proposta
        /// must match these property names.
        /// </summary>
        private class VeiculoPropostaDdt
        {
            public long Veiculo { get; set; }
            public int Proposta { get; set; }
        }
    }
}
