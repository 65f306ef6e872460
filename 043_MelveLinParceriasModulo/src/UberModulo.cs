/*
 * Manages a dealership's Uber integration: the CAC_UBER registration row (manager contact,
 * coordinates, cost centre, installation key, encrypted organisation id and token) and the
 * CAC_UBER_TRIP rows of requested trips, plus a REST client for Uber's guest-trip API. UberModulo
 * decides for each dealership whether it must run in sandbox and signals that by returning the
 * CNPJ as "desenvolvimento", which UberIntegracaoModulo reads to pick the API host. A dealership
 * is first registered (row plus bus registration), then confirmed with the organisation id
 * returned by Uber's authorisation; trip suggestions require that id. Requested trips are inserted
 * with status "criado", refreshed from Uber's trip details on each update, and a completed trip's
 * fare is sent to the bus.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Seguranca.Modulo;
using BusBaseResponse = MelveLin.DTO.Models.Geral.BusBaseResponse;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using RestSharp;
using System.Diagnostics;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// Does its database work through the DbContext inherited from BaseModulo and holds no state
    /// besides the fixed CNPJ list, so a fresh instance can be created wherever needed, as
    /// UberIntegracaoModulo does.
    /// </summary>
    public class UberModulo : BaseModulo
    {
        /// <summary>
        /// CNPJs compared verbatim by CnpjDesenvolvimento. A dealership whose GER_REVENDA.CNPJ
        /// equals one of these three values character for character is sent to sandbox.
        /// </summary>
        private string[] cnpj_beltaro = { "54517628001593", "54517628000198", "54517628001755" };
        #region [METODOS REGISTRO CAC_UBER]

        /// <summary>
        /// Confirma que o cadastro em CAC_UBER
        /// 1. Contém os dados da instalação
        /// 2. Grava o código da organização informado pela Uber
        /// 3. cadastro contém o código da organização solicitado junto à Uber
        /// </summary>
        public string ConfirmaCadastro(string codigoFilial, string orgUuid)
        {
            // The organisation id arrives Base64-encoded and is decoded before anything else, so
            // the emptiness test below checks the decoded text.
            orgUuid = orgUuid.Base64Decode();
            // Parses "empresa.revenda" and throws unless the dealership exists in GER_REVENDA.
            // This runs before the orgUuid test, so a bad code is reported first.
            CacUberBaseModel id = TestaCodigoFilialValido(codigoFilial);

            // An empty or whitespace-only decoded id stops the confirmation before anything is
            // read or written.
            if (string.IsNullOrWhiteSpace(orgUuid))
            {
                throw new BeltaroParametrosRequestInvalidos("[Erro eubr0001] Configuração da Uber inválida para empresa [{0}] revenda [{1}]. \n" +
                    "Repita a configuração da Uber no menu [(15351) Configuração > Cadastros > Integração Uber > Cadastro Conta Uber da Revenda] e tente novamente.");
            }

            // Without a licence, LicencaUber is false and CadastroUber is an empty model rather
            // than null. The licence test therefore has to come before the registration test.
            var dadosCadastro = ObterRegistroCacUber(id);
            if (!dadosCadastro.LicencaUber)
            {
                throw new BeltaroParametrosRequestInvalidos($"{codigoFilial} não possui licença para uso do produto Uber. Entre em contato com nossa área comercial.");
            }
            // The registration must exist, belong to the same empresa and revenda, and carry a
            // manager mobile number. If any of these is missing, the form step is treated as not
            // completed.
            if (dadosCadastro.CadastroUber == null || dadosCadastro.CadastroUber.Empresa != id.Empresa || dadosCadastro.CadastroUber.Revenda != id.Revenda || string.IsNullOrEmpty(dadosCadastro.CadastroUber.Celular))
            {
                throw new BeltaroParametrosRequestInvalidos($"{codigoFilial} não possui cadastro na tabela CAC_UBER. Complete o cadastramento com os dados do gerente antes de solicitar a Autorização junto à Uber.");
            }

            // Returns an empty string on success; every failure reaches the caller as an
            // exception.
            return AtualizaOrgUuid(id, orgUuid);
        }

        /// <summary>
        /// Writes the encrypted organisation id into CAC_UBER. Zero rows updated is treated as a
        /// missing registration. That exception, like any database error, is caught by the
        /// surrounding handler and rethrown as BeltaroParametrosRequestInvalidos with the inner
        /// exception's full text appended.
        /// </summary>
        private string AtualizaOrgUuid(CacUberBaseModel id, String uuid)
        {
            // The id is stored only in the two-part encrypted form built by CriptografaOrgUuid,
            // which ObtemOrgUuid reverses when reading.
            uuid = CriptografaOrgUuid(uuid, id.Empresa, id.Revenda);
            string sqlUpdate = "UPDATE CAC_UBER SET ORG_UUID = :orgUuid WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            try
            {
                // Only ORG_UUID is written; the row is located by the empresa and revenda parsed
                // from the filial code.
                int nregs = DbContext.Execute(sqlUpdate, new { empresa = id.Empresa, revenda = id.Revenda, orgUuid = uuid });
                if (nregs > 0)
                {
                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                    {
                        Descricao = $"Atualização do cadastro Uber da revenda {id.Empresa}.{id.Revenda} - Org UUID atualizado com sucesso",
                        Empresa = id.Empresa,
                        Revenda = id.Revenda,
                        Processo = EnumListaProcessos.INTEGRACAO_UBER,
                        Operacao = EnumListaOperacoes.INCLUSAO
                    }, EnumListaSeveridades.INFO);

                    return "";
                }
                else
                {
                    throw new BeltaroParametrosRequestInvalidos($"Não foi possível localizar o cadastro da filial {id.Empresa}.{id.Revenda} para atualizar o código da organização");
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroParametrosRequestInvalidos("Erro ao atualizar ORG_UUID na tabela 'CAC_UBER'" + ex.ToString());
            }
        }

        /// <summary>
        /// Splits the id at character 20 and encrypts each half separately. Each half is prefixed
        /// with a marker built from the last digit of empresa and revenda plus the part number. For
        /// empresa 12 and revenda 305 the markers are "ORG_UUID[2.5].1:" and "_ORG_UUID[2.5].2:".
        /// The id needs at least 20 characters, otherwise Substring throws. The two ciphertexts are
        /// concatenated with no separator.
        /// </summary>
        private string CriptografaOrgUuid(string orgUuid, int empresa, int revenda)
        {
            // Only the last digit is kept, so dealerships 2.5 and 12.15 produce the same marker.
            // The marker checks consistency when reading; it does not identify the dealership
            // uniquely.
            empresa %= 10;
            revenda %= 10;
            string identificador = "ORG_UUID[" + empresa + "." + revenda + "].";
            string original1 = identificador + "1:" + orgUuid.Substring(0, 20);
            string original2 = "_" + identificador + "2:" + orgUuid.Substring(20);

            // ObtemOrgUuid splits the stored value at character 255, so this first ciphertext must
            // come out exactly 255 characters long for the read to find the boundary.
            string critpto1 = CNPUtilsInfra.Criptografa(original1);
            string criptog2 = CNPUtilsInfra.Criptografa(original2);
            return critpto1 + criptog2;
        }

        /// <summary>
        /// Reads and decrypts the organisation id stored by AtualizaOrgUuid. Returns an empty
        /// string when the column is empty, or when a decrypted half lacks the marker expected for
        /// this empresa and revenda; the marker failures are also logged at ERRO. Callers treat the
        /// empty string as not authorised: Envia omits the organisation header and
        /// ExcluiRegistroCacUber skips the revocation at Uber.
        /// </summary>
        internal string ObtemOrgUuid(int empresa, int revenda)
        {
            string sqlCnpj = "SELECT ORG_UUID FROM CAC_UBER WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            var orgUuid = this.DbContext.ObterScalar<string>(sqlCnpj, new { empresa, revenda });
            if (!string.IsNullOrEmpty(orgUuid))
            {
                // Same last-digit reduction as CriptografaOrgUuid; the markers only match when
                // both sides apply it.
                int e = empresa % 10;
                int r = revenda % 10;
                // Fixed split point: the first 255 characters are the first ciphertext and the
                // rest is the second. A stored value shorter than 255 characters makes Substring
                // throw.
                string criptog1 = orgUuid.Substring(0, 255);
                string criptog2 = orgUuid.Substring(255);

                string decriptog1 = CNPUtilsInfra.Decriptografa(criptog1);
                string decriptog2 = CNPUtilsInfra.Decriptografa(criptog2);
                // The first half's marker is tested before the second's. A failure in either
                // produces the same log text and an empty result.
                if (decriptog1.StartsWith($"ORG_UUID[{e}.{r}].1:"))
                {
                    if (decriptog2.StartsWith($"_ORG_UUID[{e}.{r}].2:"))
                    {
                        // Split(':')[1] keeps only the text between the marker's colon and the
                        // next colon, so neither half may contain a colon of its own. The rejoined
                        // halves then go through BeltaroUtilsComponentes.DeCript before being
                        // returned.
                        return BeltaroUtilsComponentes.DeCript(decriptog1.Split(':')[1] + decriptog2.Split(':')[1]);
                    }
                    else
                    {
                        SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                        {
                            Descricao = "OrgUuid criptografado sem a chave de validação",
                            Empresa = empresa,
                            Revenda = revenda,
                            Processo = EnumListaProcessos.INTEGRACAO_UBER,
                            Operacao = EnumListaOperacoes.INCLUSAO
                        }, EnumListaSeveridades.ERRO);
                    }
                }
                else
                {
                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                    {
                        Descricao = "OrgUuid criptografado sem a chave de validação",
                        Empresa = empresa,
                        Revenda = revenda,
                        Processo = EnumListaProcessos.INTEGRACAO_UBER,
                        Operacao = EnumListaOperacoes.INCLUSAO
                    }, EnumListaSeveridades.ERRO);
                }
            }
            // Reached when nothing is stored or a marker test failed.
            return "";
        }

        /// <summary>
        /// Refreshes a stored trip from Uber after a trip update. The row is found by EventoUuid,
        /// current details are fetched from Uber with the row's RunUuid, the row's fields are
        /// overwritten and saved, and a completed trip with a fare has its final value sent to the
        /// bus. On success ErrorCode is "200Ok" and ErrorMessage holds the update message. Any
        /// exception is logged and returned as ErrorCode "Not Found" with its message, so the
        /// caller never receives a throw.
        /// </summary>
        public BusBaseResponse AtualizarCorrida(UberWebhookTripUpdateModel registro)
        {
            try
            {
                var feRegistroOriginal = ObterRegistroCacUberTrip(registro.EventoUuid);

                // Built for each call from the update's empresa and revenda. Its
                // SandBoxEnvironment later chooses the bus environment.
                var s3Controller = new UberIntegracaoModulo(registro.Empresa, registro.Revenda);

                // The filial code is rebuilt as "empresa.revenda" from the update. The stored
                // RunUuid is "PRD" for trips requested without a run, and Envia only sends the run
                // header in sandbox. The public and private URLs take part in choosing the
                // environment.
                UberGuestTripDetailsResponseModel registroAtualizado = s3Controller.ConsultaCorrida(registro.EventoUuid, $"{registro.Empresa}.{registro.Revenda}", feRegistroOriginal.RunUuid, registro.UrlPublica, registro.UrlPrivada);

                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Atualizando dados da viagem {registro.EventoUuid}: status original = {feRegistroOriginal.Status} / novo status = {registro.Status}/{registroAtualizado.status} ",
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.ALTERACAO
                }, EnumListaSeveridades.INFO);

                // With make "A" and model "B" the car becomes "A B"; with no vehicle the
                // concatenation yields a single space.
                feRegistroOriginal.Carro = registroAtualizado.vehicle?.make + " " + registroAtualizado.vehicle?.model;
                feRegistroOriginal.Cor = registroAtualizado.vehicle?.vehicle_color_name;
                feRegistroOriginal.Detalhes = JsonConvert.SerializeObject(registroAtualizado);
                // DtaConfirmaSolicitacao is set on the first refresh only; later refreshes keep
                // that timestamp.
                if (!feRegistroOriginal.DtaConfirmaSolicitacao.HasValue)
                {
                    feRegistroOriginal.DtaConfirmaSolicitacao = DateTime.Now;
                }
                // Start and end are stamped with the server's current time the first time the
                // update carries them, and are not moved afterwards. The update's own timestamps
                // act only as presence flags.
                if (!feRegistroOriginal.DtaInicioCorrida.HasValue)
                {
                    if (registro.DtaInicioCorrida.HasValue)
                    {
                        feRegistroOriginal.DtaInicioCorrida = DateTime.Now;
                    }
                }
                if (!feRegistroOriginal.DtaFimCorrida.HasValue)
                {
                    if (registro.DtaFimCorrida.HasValue)
                    {
                        feRegistroOriginal.DtaFimCorrida = DateTime.Now;
                    }
                }
                // destination and pickup are cast to UberLocalizacaoModel before their coordinates
                // are read; a null value gives null coordinates through ?..
                feRegistroOriginal.LatitudeDestinoPrevisto = ((UberLocalizacaoModel)registroAtualizado.destination)?.latitude;
                feRegistroOriginal.LatitudeDestinoRealizado = registroAtualizado.trip_end_location?.latitude;
                feRegistroOriginal.LatitudeOrigem = ((UberLocalizacaoModel)registroAtualizado.pickup)?.latitude;
                feRegistroOriginal.LongitudeDestinoPrevisto = ((UberLocalizacaoModel)registroAtualizado.destination)?.longitude;
                feRegistroOriginal.LongitudeDestinoRealizado = registroAtualizado.trip_end_location?.longitude;
                feRegistroOriginal.LongitudeOrigem = ((UberLocalizacaoModel)registroAtualizado.pickup)?.longitude;
                feRegistroOriginal.Motorista = registroAtualizado.driver?.name;
                feRegistroOriginal.Placa = registroAtualizado.vehicle?.license_plate;
                feRegistroOriginal.Produto = registroAtualizado.product?.display_name;
                // Status and fare come from Uber's details. The update's own Status appears only
                // in the log entry above.
                feRegistroOriginal.Status = registroAtualizado.status;
                feRegistroOriginal.ValorRealizado = registroAtualizado.client_fare_numeric;

                var sqlResposta = new BusBaseResponse();
                sqlResposta.ErrorCode = "200Ok";
                // The loaded row is passed both as the new values and as the identifier, so the
                // WHERE clause matches its own empresa, revenda, contato and corrida.
                sqlResposta.ErrorMessage = AlteraRegistroCacUberTrip(feRegistroOriginal, feRegistroOriginal);
                // Only the exact lowercase status "completed" with a non-null fare triggers the
                // bus call. The row has already been saved by that point.
                if (feRegistroOriginal.Status == "completed")
                {
                    if (feRegistroOriginal.ValorRealizado != null)
                    {
                        new RegistraNoBarramentoModulo(s3Controller.SandBoxEnvironment).AtualizaValorFinalDaCorrida(feRegistroOriginal.EventoUuid, feRegistroOriginal.ValorRealizado.Value);
                    }
                }

                return sqlResposta;
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                {
                    Descricao = "Falha ao atualizar dados da viagem " + registro.EventoUuid,
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.ALTERACAO
                }, ex);
                return new BusBaseResponse()
                {
                    ErrorCode = "Not Found",
                    ErrorMessage = ex.Message
                };
            }
        }
        /// <summary>
        /// Builds the licence and configuration status of a dealership. The licence comes from
        /// ConsultaChaveModulo. With a licence, the CAC_UBER row is loaded and the sandbox message
        /// from ObtemMensagemParaCnpjRevenda is classified into AmbienteConfiguravel and
        /// AmbienteSandbox. The result is never null. Without a licence, CadastroUber is an empty
        /// model and the environment flags are not set here.
        /// </summary>
        public CacUberTestaLicencaModel ObterRegistroCacUber(CacUberBaseModel identificadorRegistro)
        {
            // ConfiguracaoConcluida starts false and becomes true only on the
            // complete-registration branch, that is, when the row exists and has an ORG_UUID.
            CacUberTestaLicencaModel result = new() { ConfiguracaoConcluida = false };
            ConsultaChaveModulo chavemodulo = new ConsultaChaveModulo();
            //1. Verifica se existe licença
            result.LicencaUber = chavemodulo.ChaveProdutoValida(identificadorRegistro.Empresa, "U4B").ErrorCode.ToLower().Contains("ok");
            // The licence counts as valid when the product-key check's ErrorCode contains "ok" in
            // any case.
            if (result.LicencaUber)
            {
                // Read before the row. This message decides the environment flags and later
                // replaces ChaveInstalacao in the returned model.
                var mensagemFilial = ObtemMensagemParaCnpjRevenda(identificadorRegistro.Empresa, identificadorRegistro.Revenda);
                string query = @"SELECT EMPRESA Empresa,
				REVENDA Revenda,
				GERENTE Gerente,
				EMAIL Email,
				CELULAR Celular,
				LATITUDE Latitude,
				LONGITUDE Longitude,
				ORG_UUID OrgUuid,
				CHAVE_INSTALACAO ChaveInstalacao,
				CENTRO_CUSTO CentroCusto,
				CONFIGURACAO Configuracao FROM CAC_UBER WHERE EMPRESA = :Empresa
				AND REVENDA = :Revenda";
                result.CadastroUber = base.DbContext.Obter<CacUberModel>(query, identificadorRegistro);
                // An empty message means production and configurable. The SandBox-option or
                // different-key message means configurable but in sandbox. The unconfigured
                // message means configurable with no environment chosen (null). Any other message
                // (debug build, development CNPJ, development build or directory) means forced
                // sandbox that cannot be configured.
                if (string.IsNullOrEmpty(mensagemFilial))
                {
                    result.AmbienteConfiguravel = true;
                    result.AmbienteSandbox = false;
                }
                else if (mensagemFilial.Contains(" MelveLin instalado com a opção SandBox") || mensagemFilial.Contains("a chave de instalação é diferente da chave atualmente cadastrada"))
                {
                    result.AmbienteConfiguravel = true;
                    result.AmbienteSandbox = true;
                }
                else if (mensagemFilial.Contains("Conta Uber ainda não configurada"))
                {
                    result.AmbienteConfiguravel = true;
                    result.AmbienteSandbox = null;
                }
                else
                {
                    result.AmbienteConfiguravel = false;
                    result.AmbienteSandbox = true;
                }
                string resposta = "Revenda possui licença válida - ";
                // The status text is built as "licence - registration state - sandbox message",
                // for example "Revenda possui licença válida - Revenda possui cadastro completo"
                // for a dealership in production, whose message is empty.
                if (result.CadastroUber == null)
                {
                    resposta += "Revenda não possui cadastro Uber";
                }
                else if (string.IsNullOrEmpty(result.CadastroUber.OrgUuid))
                {
                    resposta += "Revenda possui cadastro sem autorização junto à Uber";
                }
                else
                {
                    resposta += "Revenda possui cadastro completo";
                    result.ConfiguracaoConcluida = true;
                }


                if (!string.IsNullOrWhiteSpace(mensagemFilial))
                {
                    resposta = resposta + " - " + mensagemFilial;
                }
                // The returned ChaveInstalacao holds the environment message, not the stored key,
                // so the hash cannot be read back through this method.
                if (result.CadastroUber != null)
                {
                    result.CadastroUber.ChaveInstalacao = mensagemFilial;
                }

                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Consulta ao cadastro Uber da revenda {identificadorRegistro.Empresa}.{identificadorRegistro.Revenda} - " + resposta,
                    Empresa = identificadorRegistro.Empresa,
                    Revenda = identificadorRegistro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.CONSULTA
                }, EnumListaSeveridades.DEBUG);
                result.MensagemPendenciaConfiguracao = resposta;

            }
            else
            {
                // Unlicensed dealerships get an empty CacUberModel instead of null, so a caller
                // that tests CadastroUber for null must test LicencaUber first, as
                // ObtemSugestaoCorrida does.
                result.CadastroUber = new CacUberModel();
                string resposta = "Revenda não possui licença para o produto Uber";

                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Consulta ao cadastro Uber da revenda {identificadorRegistro.Empresa}.{identificadorRegistro.Revenda} - " + resposta,
                    Empresa = identificadorRegistro.Empresa,
                    Revenda = identificadorRegistro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.CONSULTA
                }, EnumListaSeveridades.DEBUG);
                result.MensagemPendenciaConfiguracao = resposta;
            }

            return result;
        }

        /// <summary>
        /// True for a null or empty CNPJ, for one starting with "dev" or "desenv" in any case, or
        /// for one listed in cnpj_beltaro.
        /// </summary>
        private bool CnpjDesenvolvimento(string company)
        {
            return String.IsNullOrEmpty(company) || company.ToLower().StartsWith("dev") || company.ToLower().StartsWith("desenv") || cnpj_beltaro.Contains(company);
        }
        /// <summary>
        /// Returns the dealership's CNPJ, or the literal "desenvolvimento" when it must run in
        /// sandbox. UberIntegracaoModulo.UsaSandbox and MontaChaveInstalacao both look for that
        /// literal. logaMensagem raises the log entry for the sandbox reason from TRACE to INFO.
        /// </summary>
        internal string ObtemCnpjRevenda(int empresa, int revenda, bool logaMensagem = false, string urlPublica = "", string urlPrivada = "")
        {
            string sqlCnpj = "SELECT CNPJ FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            var cnpj = DbContext.ObterScalar<string>(sqlCnpj, new { empresa, revenda });
            if (FilialPrecisaUsarAmbienteSandbox(empresa, revenda, cnpj, logaMensagem, urlPublica, urlPrivada))
                return "desenvolvimento";

            return cnpj;
        }
        /// <summary>
        /// Same CNPJ lookup, but returns the sandbox reason text instead of a decision. No URLs are
        /// passed, so the production key is compared with empty public and private URLs.
        /// </summary>
        internal string ObtemMensagemParaCnpjRevenda(int empresa, int revenda)
        {
            string sqlCnpj = "SELECT CNPJ FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            var cnpj = DbContext.ObterScalar<string>(sqlCnpj, new { empresa, revenda });
            var resposta = MensagemFilialPrecisaUsarAmbienteSandbox(empresa, revenda, cnpj);
            return resposta;
        }
        /// <summary>
        /// An empty reason means production, and so does "Conta Uber ainda não configurada", so an
        /// unconfigured dealership is not forced into sandbox. Every other reason is logged and
        /// means sandbox.
        /// </summary>
        private bool FilialPrecisaUsarAmbienteSandbox(int empresa, int revenda, string cnpj, bool logaMensagem = false, string urlPublica = "", string urlPrivada = "")
        {
            string n = MensagemFilialPrecisaUsarAmbienteSandbox(empresa, revenda, cnpj, urlPublica, urlPrivada);

            if (string.IsNullOrEmpty(n) || n == "Conta Uber ainda não configurada")
                return false;

            SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
            {
                Descricao = n,
                Empresa = empresa,
                Revenda = revenda,
                Processo = EnumListaProcessos.INTEGRACAO_UBER,
                Operacao = EnumListaOperacoes.INCLUSAO
            }, logaMensagem ? EnumListaSeveridades.INFO : EnumListaSeveridades.TRACE);
            return true;
        }

        /// <summary>
        /// Returns the reason a dealership must use sandbox. The checks run in order and the first
        /// match wins: debug build, development CNPJ, unreplaced client id, development directory,
        /// then the installation key. An empty string means production; the unconfigured message
        /// means no key is stored yet.
        /// </summary>
        private string MensagemFilialPrecisaUsarAmbienteSandbox(int empresa, int revenda, string cnpj, string urlPublica = "", string urlPrivada = "")
        {
            // Release on InfoAplicacaoModulo reflects how the application was built; a build that
            // is not Release sends every dealership to sandbox.
            bool debugApp = !new InfoAplicacaoModulo().Release;
            string resposta = "";
            if (debugApp)
            {
                resposta = $"Filial {empresa}.{revenda} executando em SandBox pois MelveLin compilado em modo Debug";
            }
            else if (CnpjDesenvolvimento(cnpj))
            {
                resposta = $"Filial {empresa}.{revenda} executando em SandBox pois MelveLin operando com o CNPJ ({cnpj}) de desenvolvimento";
            }
            else if (DadosSecretosModel.UberClientId == "@UBER_CLIENT_ID@")
            {
                // Reached when the configured client id still equals the literal
                // "@UBER_CLIENT_ID@".
                resposta = $"Filial {empresa}.{revenda} executando em SandBox pois MelveLin compilado em ambiente de desenvolvimento";
            }
            else
            {
                // The comparison is in lowercase. A path containing "dev-back", or not containing
                // "inetpub" anywhere, counts as a development deployment.
                string diretorio = new InfoAplicacaoModulo().ObterInfoAplicacao().diretorioAplicacao.ToLower();
                if (diretorio.Contains("dev-back") || !diretorio.Contains("inetpub"))
                {
                    resposta = $"Filial {empresa}.{revenda} executando em SandBox pois MelveLin operando em ambiente de desenvolvimento ({diretorio})";
                }
                else
                {
                    // Only a deployment that passed every earlier check gets as far as the stored
                    // key.
                    var chave = ObtemChaveInstalacao(empresa, revenda);
                    if (string.IsNullOrEmpty(chave))
                    {
                        resposta = "Conta Uber ainda não configurada";
                    }
                    else
                    {
                        // Both candidate keys are rebuilt from the current CNPJ, directory and
                        // URL. The sandbox key is tested first; a key equal to the production key
                        // leaves the reason empty, which means production.
                        var chaveSandbox = MontaChaveInstalacao(cnpj, true);
                        var chaveProduction = MontaChaveInstalacao(cnpj, false, urlPublica, urlPrivada);
                        if (chave == chaveSandbox)
                        {
                            resposta = $"Filial {empresa}.{revenda} executando em SandBox pois MelveLin instalado com a opção SandBox";
                        }
                        else if (chave != chaveProduction)
                        {
                            // The production key depends on the CNPJ, the application directory
                            // and the server URL. If any of them changes, an existing registration
                            // falls into sandbox until its stored key is rewritten.
                            resposta = $"Filial {empresa}.{revenda} executando em SandBox pois a chave de instalação é diferente da chave atualmente cadastrada";
                        }
                    }
                }
            }
            return resposta;
        }
        /// <summary>
        /// A null or empty value means the registration has no key, which the caller reports as not
        /// configured.
        /// </summary>
        private string ObtemChaveInstalacao(int empresa, int revenda)
        {
            string sqlCnpj = "SELECT CHAVE_INSTALACAO FROM CAC_UBER WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            return DbContext.ObterScalar<string>(sqlCnpj, new { empresa, revenda });
        }
        /// <summary>
        /// Inserts the CAC_UBER row and registers the dealership on the bus under process "uber",
        /// in one transaction that is committed only after the bus registration returns. Any
        /// failure rolls back the insert, is logged at ERRO and is rethrown. ORG_UUID is not
        /// written here; ConfirmaCadastro fills it later.
        /// </summary>
        public string CriaRegistroCacUber(CacUberCriaModel registro, bool ambienteSandbox)
        {
            // When the dealership must run in sandbox the CNPJ comes back as "desenvolvimento",
            // which makes MontaChaveInstalacao produce the sandbox key regardless of
            // ambienteSandbox.
            string cnpj = ObtemCnpjRevenda(registro.Empresa, registro.Revenda, true);
            registro.ChaveInstalacao = MontaChaveInstalacao(cnpj, ambienteSandbox);
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                string resultado = "Nenhum registro foi gravado";
                string query = @"INSERT INTO CAC_UBER (EMPRESA,
					REVENDA,
					GERENTE,
					EMAIL,
					CELULAR,
					LATITUDE,
					LONGITUDE,
					CHAVE_INSTALACAO,
					CENTRO_CUSTO,
					CONFIGURACAO) VALUES (:Empresa,
					:Revenda,
					:Gerente,
					:Email,
					:Celular,
					:Latitude,
					:Longitude,
					:ChaveInstalacao,
					:CentroCusto,
					:Configuracao)";
                if (base.DbContext.Execute(query, registro, transaction) > 0)
                {
                    // The bus environment follows SandBoxEnvironment of a new
                    // UberIntegracaoModulo, which reads the dealership's state through its own
                    // queries outside this transaction.
                    var registraNoBarramento = new RegistraNoBarramentoModulo(new UberIntegracaoModulo(registro.Empresa, registro.Revenda).SandBoxEnvironment);
                    resultado = "Registro gravado com sucesso\r\n" + registraNoBarramento.SolicitaRegistro(new BusConnectorModel()
                    {
                        Empresa = registro.Empresa,
                        Revenda = registro.Revenda,
                        Usuario = registro.Usuario,
                        NomeProcesso = "uber",
                    });
                }
                // The commit also runs when no row was inserted; resultado then keeps its default
                // message.
                DbContext.CommitTransaction(transaction);

                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Criado cadastro Uber para a revenda {registro.Empresa}.{registro.Revenda}",
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.INCLUSAO,
                    Usuario = registro.Usuario
                }, EnumListaSeveridades.INFO);
                return resultado;
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Falha ao criar cadastro Uber para a revenda {registro.Empresa}.{registro.Revenda}: {ex.Message}",
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.INCLUSAO,
                    Usuario = registro.Usuario
                }, EnumListaSeveridades.ERRO);
                throw;
            }

        }
        /// <summary>
        /// Builds the installation key as a SHA-256 hash. In sandbox, or with the "desenvolvimento"
        /// CNPJ, a fixed text is hashed, so every sandbox key is the same across dealerships. In
        /// production the hash covers the CNPJ followed by CombinarTextosParaGerarAssinatura of the
        /// application directory and the application URL plus "Parcerias/Uber", which ties the key
        /// to that deployment.
        /// </summary>
        private string MontaChaveInstalacao(string cnpj, bool ambienteSandbox, string urlPublica = "", string urlPrivada = "")
        {
            string txtCriptografadoBase = "DeSeNV0LV1MeNT0";
            if (!ambienteSandbox && cnpj != "desenvolvimento")
            {
                string urlApp = ContextRequest.GetServerPath();
                // When the server path equals the public URL, ignoring case, the private URL is
                // used instead. With both URLs passed, the key is therefore the same whether the
                // request came through the public or the private address.
                if (urlApp.ToLower() == urlPublica.ToLower())
                {
                    urlApp = urlPrivada;
                }
                urlApp += "Parcerias/Uber";
                var diretorioApp = new InfoAplicacaoModulo().ObterInfoAplicacao().diretorioAplicacao;
                txtCriptografadoBase = cnpj + CNPUtilsInfra.CombinarTextosParaGerarAssinatura(diretorioApp, urlApp);
            }

            string resultado = CNPUtilsInfra.CalcularHashSha256(txtCriptografadoBase);

            // Keeps at most 256 characters of the hash text.
            if (resultado.Length > 256)
            {
                resultado = resultado.Substring(0, 256);
            }
            return resultado;
        }
        /// <summary>
        /// Updates the CAC_UBER row found by identificadorRegistro's original empresa and revenda;
        /// the update may also change the row's own empresa and revenda. A null ambienteSandbox
        /// leaves CHAVE_INSTALACAO unchanged, and a value recomputes it. ORG_UUID and TOKEN are not
        /// touched. Zero rows updated is not an error. Database errors are logged and rethrown as
        /// BeltaroException with code 412.
        /// </summary>
        public string AlteraRegistroCacUber(CacUberModel registro, CacUberBaseModel identificadorRegistro, bool? ambienteSandbox)
        {
            // The CNPJ is read for the new empresa and revenda in registro. A forced sandbox turns
            // it into "desenvolvimento", which yields the sandbox key.
            string cnpj = ObtemCnpjRevenda(registro.Empresa, registro.Revenda, true);
            // The fragment ends with a comma because it is inserted before CONFIGURACAO, the last
            // assignment in the SET list.
            var complement = ambienteSandbox == null ? "" : "CHAVE_INSTALACAO = :ChaveInstalacao,";
            if (ambienteSandbox != null)
            {
                registro.ChaveInstalacao = MontaChaveInstalacao(cnpj, ambienteSandbox.Value);
            }
            string query = @"UPDATE CAC_UBER SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					GERENTE = :Gerente,
					EMAIL = :Email,
					CELULAR = :Celular,
					LATITUDE = :Latitude,
					LONGITUDE = :Longitude,
					CENTRO_CUSTO = :CentroCusto,
					" + complement + @"
					CONFIGURACAO = :Configuracao WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";
            try
            {
                string resultado = "";
                if (base.DbContext.Execute(query, new CacUberUpdateModel(registro, identificadorRegistro)) > 0)
                {
                    resultado = "Registro atualizado com sucesso";
                }
                else
                {
                    resultado = "Nenhum registro foi atualizado";
                }
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Alterado cadastro Uber para a revenda {registro.Empresa}.{registro.Revenda}: {resultado}",
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.INCLUSAO
                }, EnumListaSeveridades.INFO);
                return resultado;
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Falha ao alterar o cadastro Uber para a revenda {registro.Empresa}.{registro.Revenda}: {ex.Message}",
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.INCLUSAO
                }, EnumListaSeveridades.ERRO);
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_UBER'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }
        /// <summary>
        /// Deletes the dealership's CAC_UBER row, revokes its bus registration and, when an
        /// organisation id was stored, its authorisation at Uber, all before the commit. A failure
        /// at any of these steps rolls back the delete, is logged at ERRO and is rethrown as
        /// BeltaroException with code 412.
        /// </summary>
        public string ExcluiRegistroCacUber(int empresa, int revenda, int usuario)
        {
            // Read before the delete because the id lives in the row that is about to be removed.
            string orgUuid = ObtemOrgUuid(empresa, revenda);
            IDbTransaction transaction = DbContext.IniciaTransacao();
            string resultado = "Nenhum registro foi excluído.";
            string query = @"DELETE FROM CAC_UBER WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda";
            try
            {
                int linhasExcluidas = base.DbContext.Execute(query, new CacUberBaseModel()
                {
                    Empresa = empresa,
                    Revenda = revenda
                }, transaction);
                // When no row is deleted, neither revocation runs and the transaction commits with
                // the default message.
                if (linhasExcluidas > 0)
                {
                    var registraNoBarramento = new RegistraNoBarramentoModulo(new UberIntegracaoModulo(empresa, revenda).SandBoxEnvironment);
                    string resultadoBarramento = registraNoBarramento.RevogaRegistro(new BusConnectorModel()
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Usuario = usuario,
                        NomeProcesso = "uber"
                    });

                    if (!string.IsNullOrEmpty(orgUuid))
                    {
                        // A separate UberIntegracaoModulo instance, so the revocation obtains its
                        // own access token.
                        new UberIntegracaoModulo(empresa, revenda).RevogaAutorizacao(orgUuid);
                        resultadoBarramento += "\r\n Autorização na Uber revogada com sucesso!";
                    }

                    resultado = linhasExcluidas.ToString() + " registro(s) excluído(s) com sucesso. \r\n" + resultadoBarramento;
                }
                DbContext.CommitTransaction(transaction);

                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Cadastro Uber para a revenda {empresa}.{revenda} foi excluído: {resultado}",
                    Empresa = empresa,
                    Revenda = revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.INCLUSAO
                }, EnumListaSeveridades.INFO);
                return resultado;
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Falha ao excluir cadastro Uber para a revenda {empresa}.{revenda}: {ex.Message}",
                    Empresa = empresa,
                    Revenda = revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.INCLUSAO
                }, EnumListaSeveridades.ERRO);
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_UBER'." + ex.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Returns the status text of the trip with that Uber request id, as last written by
        /// SolicitarCorrida or AtualizarCorrida.
        /// </summary>
        public string ConsultaStatusCorrida(string evento)
        {
            string querSelect = @"SELECT STATUS FROM CAC_UBER_TRIP WHERE  EVENTO_UUID = :evento";
            var result = base.DbContext.ObterScalar<string>(querSelect, new { evento });
            return result;
        }

        /// <summary>
        /// Prepares a trip suggestion for a service contact: passenger data from the client record
        /// and a list of candidate addresses. Licence, registration and ORG_UUID are checked in
        /// that order. The first missing item becomes the message of the thrown exception, after an
        /// ERRO log entry. A contact that cannot be found is reported the same way.
        /// </summary>
        public UberModel ObtemSugestaoCorrida(int empresa, int revenda, long contato)
        {
            UberConsultaSugestaoModel contatoDados = null;
            string massageResult;
            var cadastroDados = ObterRegistroCacUber(new CacUberBaseModel() { Empresa = empresa, Revenda = revenda });
            if (cadastroDados == null)
            {
                massageResult = $"A revenda {empresa}.{revenda} não possui cadastro de conta Uber para executar essa operação.";
            }
            else if (!cadastroDados.LicencaUber)
            {
                massageResult = $"A revenda {empresa}.{revenda} não possui licença para uso do produto Uber.";
            }
            else if (cadastroDados.CadastroUber == null)
            {
                massageResult = $"A revenda {empresa}.{revenda} não possui cadastro de conta Uber para executar essa operação.";
            }
            else if (string.IsNullOrEmpty(cadastroDados.CadastroUber.OrgUuid))
            {
                massageResult = $"A revenda {empresa}.{revenda} não concluiu o cadastro de conta Uber para executar essa operação.";
            }
            else
            {
                contatoDados = AchaDadosContatoParaSugestaoUber(empresa, revenda, contato);
                // Set before the null test below so that a missing contact reports this text; when
                // the contact is found, the message goes unused.
                massageResult = $"Não foi possível localizar os dados do atendimento {empresa}.{revenda}.{contato}.";
            }
            if (contatoDados == null)
            {
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = "Falha ao pesquisar sugestão de corrida: " + massageResult,
                    Empresa = empresa,
                    Revenda = revenda,
                    Processo = EnumListaProcessos.INTEGRACAO_UBER,
                    Operacao = EnumListaOperacoes.ALTERACAO
                }, EnumListaSeveridades.ERRO);
                throw new BeltaroParametrosRequestInvalidos(massageResult);
            }
            UberModel resultado = new()
            {
                Cliente = contatoDados.Cliente,
                Contato = contatoDados.Contato,
                Empresa = contatoDados.Empresa,
                NomeCliente = contatoDados.NomeCliente,
                Revenda = contatoDados.Revenda,
                ParametrosRequisicao = MontaRequisicaoSugeridaUber(contatoDados),
                EnderecosSugeridos = MontaListaEnderecosCliente(contatoDados, cadastroDados)
            };
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
            {
                Descricao = $"Elaborada sugestão de corrida para o atendimento: {empresa}.{revenda}.{contato}.",
                Empresa = empresa,
                Revenda = revenda,
                Processo = EnumListaProcessos.INTEGRACAO_UBER,
                Operacao = EnumListaOperacoes.ALTERACAO
            }, EnumListaSeveridades.DEBUG);
            return resultado;
        }

        /// <summary>
        /// Builds the request with the passenger's contact data. Origin and destination are left as
        /// empty models for the caller to fill in.
        /// </summary>
        private UberRequestModel MontaRequisicaoSugeridaUber(UberConsultaSugestaoModel dadosContato)
        {

            // A CodigoPais of 1058, or null, maps to 55; any other value becomes 0.
            int codigoPais = (dadosContato.CodigoPais ?? 1058) == 1058 ? 55 : 0;
            string email;
            // With both e-mails, an EmailPreferencial of null or 1 picks the work address and any
            // other value picks the home one. With only one e-mail, that one is used. With
            // neither, the home value is passed on, possibly null or empty.
            if (!string.IsNullOrEmpty(dadosContato.EmailCasa) && !string.IsNullOrEmpty(dadosContato.EmailTrabalho))
            {
                if ((dadosContato.EmailPreferencial ?? 1) == 1)
                {
                    email = dadosContato.EmailTrabalho;
                }
                else
                {
                    email = dadosContato.EmailCasa;
                }
            }
            else if (!string.IsNullOrEmpty(dadosContato.EmailTrabalho))
            {
                email = dadosContato.EmailTrabalho;
            }
            else
            {
                email = dadosContato.EmailCasa;
            }
            UberRequestModel resultado = new()
            {
                Celular = dadosContato.Celular ?? 0,
                CodigoDdd = dadosContato.CodigoDdd ?? 0,
                CodigoPais = codigoPais,
                CodigoLinguagem = "pt-BR",
                Email = email,
                EnderecoDestino = new UberLocalizacaoRequestModel(),
                EnderecoOrigem = new UberLocalizacaoRequestModel(),
                NomePassageiro = dadosContato.NomeCliente,
            };
            return resultado;
        }
        /// <summary>
        /// Gathers candidate addresses in a fixed order: every coordinate pair from the client's
        /// earlier trips, then the dealership's own coordinates flagged EnderecoRevenda, then the
        /// billing and delivery addresses as text. Duplicates are kept. Past trips are matched by
        /// empresa and client only, so trips made at other dealerships of the same company are
        /// included.
        /// </summary>
        private List<UberLocalizacaoResponseModel> MontaListaEnderecosCliente(UberConsultaSugestaoModel dadosContato, CacUberTestaLicencaModel dadosRevenda)
        {
            //Cria a lista com os endereço de destino e origem
            List<UberLocalizacaoResponseModel> result;
            var resultQuery = base.DbContext.ObterLista<UberLocalizacaoHistoricoModel>(@"SELECT LATITUDE_ORIGEM Latitude1,
								LONGITUDE_ORIGEM Longitude1,
								LATITUDE_DESTINO_PREVISTO Latitude2,
								LONGITUDE_DESTINO_PREVISTO Longitude2,
								LATITUDE_DESTINO_REALIZADO Latitude3,
								LONGITUDE_DESTINO_REALIZADO Longitude3
								FROM CAC_UBER_TRIP WHERE EMPRESA = :Empresa AND CLIENTE = :Cliente", dadosContato);
            result = new();
            foreach (var regPrevio in resultQuery)
            {
                // Each past trip adds up to three points (origin, planned destination, actual
                // destination), each only when both its latitude and longitude are present.
                if (regPrevio.Latitude1 != null && regPrevio.Longitude1 != null)
                {
                    result.Add(new UberLocalizacaoResponseModel() { Latitude = regPrevio.Latitude1, Longitude = regPrevio.Longitude1 });
                }
                if (regPrevio.Latitude2 != null && regPrevio.Longitude2 != null)
                {
                    result.Add(new UberLocalizacaoResponseModel() { Latitude = regPrevio.Latitude2, Longitude = regPrevio.Longitude2 });
                }
                if (regPrevio.Latitude3 != null && regPrevio.Longitude3 != null)
                {
                    result.Add(new UberLocalizacaoResponseModel() { Latitude = regPrevio.Latitude3, Longitude = regPrevio.Longitude3 });
                }
            }

            // CadastroUber is not null here, because ObtemSugestaoCorrida checked it before
            // calling.
            if (dadosRevenda.CadastroUber.Latitude != null && dadosRevenda.CadastroUber.Longitude != null)
            {
                result.Add(new UberLocalizacaoResponseModel() { Latitude = dadosRevenda.CadastroUber.Latitude, Longitude = dadosRevenda.CadastroUber.Longitude, EnderecoRevenda = true });
            }

            if (!string.IsNullOrEmpty(dadosContato.LogradouroCobranca))
            {
                // The number is optional: street "Rua A", number 10 and city "C" give "Rua A, 10,
                // C"; without a number the result is "Rua A, C".
                string enderecoCobranca = dadosContato.LogradouroCobranca + ", " + (dadosContato.NumeroCobranca.HasValue ? $"{dadosContato.NumeroCobranca.Value}, " : "") + dadosContato.MunicipioCobranca;
                result.Add(new UberLocalizacaoResponseModel() { Endereco = enderecoCobranca, EnderecoRevenda = false });
            }
            if (!string.IsNullOrEmpty(dadosContato.LogradouroEntrega))
            {
                string enderecoEntrega = dadosContato.LogradouroEntrega + ", " + (dadosContato.NumeroEntrega.HasValue ? $"{dadosContato.NumeroEntrega.Value}, " : "") + dadosContato.MunicipioEntrega;
                result.Add(new UberLocalizacaoResponseModel() { Endereco = enderecoEntrega, EnderecoRevenda = false });
            }

            return result;
        }
        /// <summary>
        /// Joins the contact with its client to get name, e-mails, phone and addresses. The contact
        /// is located by empresa, revenda and contato together.
        /// </summary>
        private UberConsultaSugestaoModel AchaDadosContatoParaSugestaoUber(int empresa, int revenda, long contato)
        {
            string querySelect = @"SELECT
						CC.EMPRESA as Empresa,
						CC.REVENDA as Revenda,
						CC.CONTATO as Contato,
						CC.CLIENTE as Cliente,
						FC.NOME as NomeCliente,
						FC.E_MAIL_CASA as EmailCasa,
						FC.E_MAIL_TRABALHO as EmailTrabalho,
						FC.E_MAIL_PREFERENCIAL as EmailPreferencial,
						FC.CODIGO_PAIS as CodigoPais,
						FC.DDD_CELULAR as CodigoDdd,
						FC.CELULAR as Celular,
						FC.LOGRADOURO_ENTREGA as LogradouroEntrega, 
						FC.LOGRADOURO_COBRANCA as LogradouroCobranca,
						FC.NUMERO_ENTREGA as NumeroEntrega, 
						FC.NUMERO_COBRANCA as NumeroCobranca,
						FC.MUNICIPIO_ENTREGA as MunicipioEntrega,
						FC.MUNICIPIO_COBRANCA as MunicipioCobranca
					FROM CAC_CONTATO CC
					INNER JOIN FAT_CLIENTE FC ON (CC.CLIENTE = FC.CLIENTE)
					WHERE CC.EMPRESA = :empresa AND CC.REVENDA = :revenda AND CC.CONTATO = :contato";
            return DbContext.Obter<UberConsultaSugestaoModel>(querySelect, new { empresa, revenda, contato = (long)contato });
        }
        /// <summary>
        /// Requires product key "CRE" to be released for the company, then the user's permission on
        /// menu 15352; if either is missing the answer is false.
        /// </summary>
        public bool PermiteChamarCorridaUber(int empresa, int revenda, int usuario)
        {
            FuncoesGerais funGerais = new FuncoesGerais();
            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "CRE", true))
            {
                return false;
            }
            return funGerais.PermissaoMenu(15352, empresa, revenda, usuario);
        }

        /// <summary>
        /// Requests a trip at Uber and, once Uber returns a request id, records it on the bus and
        /// in CAC_UBER_TRIP. If recording fails, the trip is cancelled at Uber and the error is
        /// thrown. If Uber returns no request id, nothing is recorded and the response is returned
        /// as it came. When the contact argument is null, the contact comes from the last
        /// dot-separated part of expense_memo.
        /// </summary>
        public UberGuestTripResponseModel SolicitarCorrida(UberIntegracaoModulo uberApiModulo, UberGuestTripRequestModel runObject, string codigoFilial, int usuario, long? contato, decimal? valorEstimado, string runId)
        {
            if (contato == null)
            {
                // This must run before the cost-centre description is appended to expense_memo;
                // otherwise the last segment would be that description instead of the contact
                // number.
                contato = ObterContatoDoExpenseMemo(runObject.expense_memo);
            }

            CacUberBaseModel identificadorRegistro = TestaCodigoFilialValido(codigoFilial);

            //Inclui na descrição das viagens Uber a descrição do Centro de Custo da Empresa.Revenda
            string centroCustoDesc = ObterCentroCusto(identificadorRegistro.Empresa, identificadorRegistro.Revenda)?.Descricao;
            if (!string.IsNullOrEmpty(centroCustoDesc))
            {
                // For example, memo "ATD.4521" with cost centre "Vendas" becomes
                // "ATD.4521.Vendas". Uber receives this memo and Detalhes stores it.
                runObject.expense_memo = runObject.expense_memo + "." + centroCustoDesc;
            }
            // Trip number and client are read before the Uber call, so a database failure here
            // stops the request before any trip exists at Uber.
            int corrida = BrirazoCorrida(identificadorRegistro.Empresa, identificadorRegistro.Revenda, contato.Value);
            int cliente = ObtemClienteDaCorrida(identificadorRegistro.Empresa, identificadorRegistro.Revenda, contato.Value);
            var resoursceResult = uberApiModulo.SolicitarCorrida(runObject, codigoFilial, runId);
            if (!string.IsNullOrEmpty(resoursceResult?.request_id))
            {
                try
                {
                    var registraNoBarramento = new RegistraNoBarramentoModulo(uberApiModulo.SandBoxEnvironment);
                    // InfoAdicional is "revenda.contato.corrida"; revenda 3, contact 4521 and trip
                    // 2 give "3.4521.2".
                    registraNoBarramento.SolicitaRegistro(new BusConnectorModel()
                    {
                        Empresa = identificadorRegistro.Empresa,
                        Revenda = identificadorRegistro.Revenda,
                        Usuario = usuario,
                        EventoUuid = resoursceResult.request_id,
                        NomeProcesso = "uber",
                        InfoAdicional = identificadorRegistro.Revenda + "." + contato + "." + corrida
                    });

                    // RunUuid is "PRD" when no sandbox run id was given, and AtualizarCorrida
                    // reads it back. Status starts as "criado", one of the not-started statuses
                    // that ObterListaCacUberTrip filters on.
                    CacUberTripModel registroParaIncluir = new CacUberTripModel
                    {
                        Contato = contato.Value,
                        Corrida = corrida,
                        DtaSolicitacao = DateTime.Now,
                        Empresa = identificadorRegistro.Empresa,
                        EventoUuid = resoursceResult.request_id,
                        LatitudeDestinoPrevisto = runObject.end_latitude,
                        LatitudeOrigem = runObject.start_latitude,
                        LongitudeDestinoPrevisto = runObject.end_longitude,
                        LongitudeOrigem = runObject.start_longitude,
                        Celular = runObject.guest.phone_number,
                        ValorPrevisto = valorEstimado,
                        Cliente = cliente,
                        Email = runObject.guest.email,
                        Nome = runObject.guest.first_name + " " + runObject.guest.last_name,
                        Revenda = identificadorRegistro.Revenda,
                        RunUuid = string.IsNullOrEmpty(runId) ? "PRD" : runId,
                        Status = "criado",
                        Detalhes = runObject.expense_memo
                    };
                    CriaRegistroCacUberTrip(registroParaIncluir);
                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                    {
                        Descricao = "Registrado no barramento a solicitação de corrida " + resoursceResult.request_id + ".",
                        Empresa = identificadorRegistro.Empresa,
                        Revenda = identificadorRegistro.Revenda,
                        Processo = EnumListaProcessos.INTEGRACAO_UBER,
                        Operacao = EnumListaOperacoes.ALTERACAO,
                        Usuario = usuario
                    }, EnumListaSeveridades.DEBUG);
                }
                catch (Exception ex)
                {
                    // The cancellation uses the same filial and run as the request. If the
                    // cancellation itself throws, that exception replaces the one below.
                    uberApiModulo.CancelaCorrida(resoursceResult.request_id, codigoFilial, runId);
                    throw new BeltaroParametrosRequestInvalidos("Corrida cancelada por: " + ex.Message);
                }

            }
            return resoursceResult;
        }
        private int ObtemClienteDaCorrida(int empresa, int revenda, long contato)
        {
            string querySelect = @"SELECT CLIENTE FROM CAC_CONTATO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato";
            return DbContext.ObterScalar<int>(querySelect, new { empresa, revenda, contato });
        }
        /// <summary>
        /// Next trip number for the contact, computed as MAX(CORRIDA)+1 per empresa, revenda and
        /// contato. A contact with no trips gets 1; one whose highest trip is 3 gets 4.
        /// </summary>
        private int BrirazoCorrida(int empresa, int revenda, long contato)
        {
            string querySelect = @"SELECT MAX(CORRIDA) FROM CAC_UBER_TRIP WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato";
            var corridaSugerida = DbContext.ObterScalar<int?>(querySelect, new { empresa, revenda, contato });
            return (corridaSugerida ?? 0) + 1;
        }
        /// <summary>
        /// Takes the text after the last dot as the contact: "ATD.4521" gives 4521. A memo with no
        /// dot is parsed whole, and anything that is not a whole number gives 1. A null memo makes
        /// Split throw.
        /// </summary>
        private long ObterContatoDoExpenseMemo(string expense_memo)
        {
            var txt = expense_memo.Split('.');
            long retorno;
            if (long.TryParse(txt[txt.Length - 1], out retorno))
            {
                return retorno;
            }
            return 1;
        }
        /// <summary>
        /// Parses "empresa.revenda" into a CacUberBaseModel and requires the dealership to have a
        /// non-empty CNPJ in GER_REVENDA. "12.3" gives empresa 12 and revenda 3; "12", "12.3.4" and
        /// "12.x" are rejected with the same message. UberIntegracaoModulo calls it before every
        /// API request.
        /// </summary>
        internal CacUberBaseModel TestaCodigoFilialValido(string codigoFilial)
        {
            var txt = codigoFilial.Split('.');
            if (txt.Length != 2)
            {
                throw new BeltaroParametrosRequestInvalidos(codigoFilial + " não é um código válido para Empresa.Revenda");
            }
            int empresa;
            if (!int.TryParse(txt[0], out empresa))
            {
                throw new BeltaroParametrosRequestInvalidos(codigoFilial + " não é um código válido para Empresa.Revenda");
            }
            int revenda;
            if (!int.TryParse(txt[1], out revenda))
            {
                throw new BeltaroParametrosRequestInvalidos(codigoFilial + " não é um código válido para Empresa.Revenda");
            }

            var resultado = new CacUberBaseModel
            {
                Empresa = empresa,
                Revenda = revenda
            };

            string query = @"SELECT CNPJ FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            // A dealership that exists but has an empty CNPJ is rejected the same way as a missing
            // one.
            if (string.IsNullOrEmpty(base.DbContext.ObterScalar<string>(query, resultado)))
            {
                throw new BeltaroParametrosRequestInvalidos(codigoFilial + " é um código válido para Empresa.Revenda, mas essa filial não possui cadastro na base utilizada");

            }

            return resultado;
        }
        #endregion

        #region [MÉTODOS REGISTRO CAC_UBER_TRIP]

        /// <summary>
        /// Lists the trips of one dealership with optional filters. Each filter is appended only
        /// when its field is set, and its value is bound by name from tripRequest. Only the status
        /// lists are written into the SQL text, and they come from fixed literals, never from the
        /// request. With no status flag set, trips of every status are returned.
        /// </summary>
        public List<CacUberTripResponse> ObterListaCacUberTrip(CacUberTripRequest tripRequest)
        {
            string query = @"SELECT CUT.EMPRESA Empresa,
						CUT.REVENDA Revenda,
						CUT.CONTATO Contato,
						CUT.CORRIDA Corrida,
						CUT.EVENTO_UUID EventoUuid,
						CUT.CLIENTE Cliente,
						CUT.NOME NomePassageiro,
						CUT.CELULAR Celular,
						CUT.LATITUDE_ORIGEM LatitudeOrigem,
						CUT.LONGITUDE_ORIGEM LongitudeOrigem,
						CUT.LATITUDE_DESTINO_PREVISTO LatitudeDestinoPrevisto,
						CUT.LONGITUDE_DESTINO_PREVISTO LongitudeDestinoPrevisto,
						CUT.DTA_SOLICITACAO DtaSolicitacao,
						CUT.DTA_INICIO_CORRIDA DtaInicioCorrida,
						CUT.DTA_FIM_CORRIDA DtaFimCorrida,
						CUT.VALOR_PREVISTO ValorPrevisto,
						CUT.VALOR_REALIZADO ValorRealizado,
						CUT.STATUS Status
					FROM CAC_UBER_TRIP  CUT
					WHERE CUT.EMPRESA = :Empresa AND CUT.REVENDA = :Revenda ";
            if (tripRequest.Contato != null)
            {
                query += "AND CUT.CONTATO = :Contato ";
            }
            if (tripRequest.SomenteMultiplasCorridas)
            {
                // Keeps only trips whose contact has more than one trip at this dealership.
                query += "AND (SELECT COUNT(CUT2.CORRIDA) FROM CAC_UBER_TRIP CUT2 WHERE CUT2.EMPRESA = CUT.EMPRESA AND CUT2.REVENDA = CUT.REVENDA AND CUT2.CONTATO = CUT.CONTATO) > 1 ";
            }
            if (tripRequest.Cliente != null)
            {
                query += "AND CUT.CLIENTE = :Cliente ";
            }
            if (!String.IsNullOrEmpty(tripRequest.NomePassageiro))
            {
                query += "AND CUT.NOME like CONCAT(CONCAT('%', :NomePassageiro), '%') ";
            }
            if (!String.IsNullOrEmpty(tripRequest.Celular))
            {
                query += "AND CUT.CELULAR like CONCAT(CONCAT('%', :Celular), '%') ";
            }
            // The minimum date is inclusive and the maximum exclusive, so passing the day after
            // the last wanted day includes all of that day.
            if (tripRequest.DtaSolicitacaoMinima != null)
            {
                query += "AND CUT.DTA_SOLICITACAO >= :DtaSolicitacaoMinima ";
            }
            if (tripRequest.DtaSolicitacaoMaxima != null)
            {
                query += "AND CUT.DTA_SOLICITACAO < :DtaSolicitacaoMaxima ";
            }
            if (tripRequest.ValorPrevistoMinimo != null)
            {
                query += "AND COALESCE(CUT.VALOR_PREVISTO, 0) >= :ValorPrevistoMinimo ";
            }
            // Missing values count as 0. Planned 30 and actual 42 give 12, which is included for
            // DiferencaValor 10; a trip with no actual value gives -30.
            if (tripRequest.DiferencaValor != null)
            {
                query += "AND (COALESCE(CUT.VALOR_REALIZADO, 0) - COALESCE(CUT.VALOR_PREVISTO, 0)) >= :DiferencaValor ";
            }
            List<string> listaStatus = new List<string>();
            if (tripRequest.StatusNaoIniciada)
            {
                listaStatus.Add("'criado', 'processing', 'accepted', 'arriving', 'driver_redispatched', 'scheduled', 'offered'");
            }
            if (tripRequest.StatusEmAndamento)
            {
                listaStatus.Add("'in_progress'");
            }
            if (tripRequest.StatusFinalizada)
            {
                listaStatus.Add("'completed'");
            }
            if (tripRequest.StatusCancelada)
            {
                listaStatus.Add("'no_drivers_available', 'driver_canceled', 'rider_canceled', 'failed', 'expired'");
            }
            // The groups are joined with commas into a single IN list; in-progress plus finished
            // gives STATUS IN ('in_progress','completed').
            if (listaStatus.Count > 0)
            {
                query += "AND STATUS IN (" + string.Join(',', listaStatus) + ") ";
            }

            return DbContext.ObterLista<CacUberTripResponse>(query, tripRequest);
        }
        /// <summary>
        /// Reads a trip by its four-part key. The optional transaction lets the read take part in a
        /// transaction that is already open.
        /// </summary>
        public CacUberTripModel ObterRegistroCacUberTrip(CacUberTripBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					CORRIDA Corrida,
					EVENTO_UUID EventoUuid,
					CLIENTE Cliente,
					NOME Nome,
					EMAIL Email,
					CELULAR Celular,
					LATITUDE_ORIGEM LatitudeOrigem,
					LONGITUDE_ORIGEM LongitudeOrigem,
					LATITUDE_DESTINO_PREVISTO LatitudeDestinoPrevisto,
					LONGITUDE_DESTINO_PREVISTO LongitudeDestinoPrevisto,
					LATITUDE_DESTINO_REALIZADO LatitudeDestinoRealizado,
					LONGITUDE_DESTINO_REALIZADO LongitudeDestinoRealizado,
					DTA_SOLICITACAO DtaSolicitacao,
					DTA_INICIO_CORRIDA DtaInicioCorrida,
					DTA_FIM_CORRIDA DtaFimCorrida,
					MOTORISTA Motorista,
					CARRO Carro,
					COR Cor,
					PLACA Placa,
					PRODUTO Produto,
					VALOR_PREVISTO ValorPrevisto,
					VALOR_REALIZADO ValorRealizado,
					STATUS Status,
					DETALHES Detalhes,
					RUN_UUID RunUuid,
					DTA_CONFIRMA_SOLICITACAO DtaConfirmaSolicitacao FROM CAC_UBER_TRIP WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND CORRIDA = :Corrida";
            return base.DbContext.Obter<CacUberTripModel>(query, identificadorRegistro, transaction);
        }
        /// <summary>
        /// Reads a trip by its Uber request id; AtualizarCorrida loads trips this way.
        /// </summary>
        public CacUberTripModel ObterRegistroCacUberTrip(string evento, IDbTransaction transaction = null)
        {
            var query = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					CORRIDA Corrida,
					EVENTO_UUID EventoUuid,
					CLIENTE Cliente,
					NOME Nome,
					EMAIL Email,
					CELULAR Celular,
					LATITUDE_ORIGEM LatitudeOrigem,
					LONGITUDE_ORIGEM LongitudeOrigem,
					LATITUDE_DESTINO_PREVISTO LatitudeDestinoPrevisto,
					LONGITUDE_DESTINO_PREVISTO LongitudeDestinoPrevisto,
					LATITUDE_DESTINO_REALIZADO LatitudeDestinoRealizado,
					LONGITUDE_DESTINO_REALIZADO LongitudeDestinoRealizado,
					DTA_SOLICITACAO DtaSolicitacao,
					DTA_INICIO_CORRIDA DtaInicioCorrida,
					DTA_FIM_CORRIDA DtaFimCorrida,
					MOTORISTA Motorista,
					CARRO Carro,
					COR Cor,
					PLACA Placa,
					PRODUTO Produto,
					VALOR_PREVISTO ValorPrevisto,
					VALOR_REALIZADO ValorRealizado,
					STATUS Status,
					DETALHES Detalhes,
					RUN_UUID RunUuid,
					DTA_CONFIRMA_SOLICITACAO DtaConfirmaSolicitacao FROM CAC_UBER_TRIP WHERE EVENTO_UUID = :evento";
            return base.DbContext.Obter<CacUberTripModel>(query, new { evento }, transaction);
        }
        /// <summary>
        /// Inserts every column from the model, and nullable columns take their nulls from it.
        /// Database errors are not caught here; in SolicitarCorrida such an error leads to the
        /// cancellation at Uber.
        /// </summary>
        public string CriaRegistroCacUberTrip(CacUberTripModel registro, IDbTransaction transaction = null)
        {

            string query = @"INSERT INTO CAC_UBER_TRIP (EMPRESA,
					REVENDA,
					CONTATO,
					CORRIDA,
					EVENTO_UUID,
					CLIENTE,
					NOME,
					EMAIL,
					CELULAR,
					LATITUDE_ORIGEM,
					LONGITUDE_ORIGEM,
					LATITUDE_DESTINO_PREVISTO,
					LONGITUDE_DESTINO_PREVISTO,
					LATITUDE_DESTINO_REALIZADO,
					LONGITUDE_DESTINO_REALIZADO,
					DTA_SOLICITACAO,
					DTA_INICIO_CORRIDA,
					DTA_FIM_CORRIDA,
					MOTORISTA,
					CARRO,
					COR,
					PLACA,
					PRODUTO,
					VALOR_PREVISTO,
					VALOR_REALIZADO,
					STATUS,
					DETALHES,
					RUN_UUID,
					DTA_CONFIRMA_SOLICITACAO) VALUES (:Empresa,
					:Revenda,
					:Contato,
					:Corrida,
					:EventoUuid,
					:Cliente,
					:Nome,
					:Email,
					:Celular,
					:LatitudeOrigem,
					:LongitudeOrigem,
					:LatitudeDestinoPrevisto,
					:LongitudeDestinoPrevisto,
					:LatitudeDestinoRealizado,
					:LongitudeDestinoRealizado,
					:DtaSolicitacao,
					:DtaInicioCorrida,
					:DtaFimCorrida,
					:Motorista,
					:Carro,
					:Cor,
					:Placa,
					:Produto,
					:ValorPrevisto,
					:ValorRealizado,
					:Status,
					:Detalhes,
					:RunUuid,
					:DtaConfirmaSolicitacao)";
            if (base.DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }
        /// <summary>
        /// Updates by the original key held in identificadorRegistro, passed through
        /// CacUberTripUpdateModel, so the key columns themselves can change. Zero rows returns a
        /// message instead of failing. Database errors become BeltaroException with code 412.
        /// </summary>
        public string AlteraRegistroCacUberTrip(CacUberTripModel registro, CacUberTripBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"UPDATE CAC_UBER_TRIP SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					CONTATO = :Contato,
					CORRIDA = :Corrida,
					EVENTO_UUID = :EventoUuid,
					CLIENTE = :Cliente,
					NOME = :Nome,
					EMAIL = :Email,
					CELULAR = :Celular,
					LATITUDE_ORIGEM = :LatitudeOrigem,
					LONGITUDE_ORIGEM = :LongitudeOrigem,
					LATITUDE_DESTINO_PREVISTO = :LatitudeDestinoPrevisto,
					LONGITUDE_DESTINO_PREVISTO = :LongitudeDestinoPrevisto,
					LATITUDE_DESTINO_REALIZADO = :LatitudeDestinoRealizado,
					LONGITUDE_DESTINO_REALIZADO = :LongitudeDestinoRealizado,
					DTA_SOLICITACAO = :DtaSolicitacao,
					DTA_INICIO_CORRIDA = :DtaInicioCorrida,
					DTA_FIM_CORRIDA = :DtaFimCorrida,
					MOTORISTA = :Motorista,
					CARRO = :Carro,
					COR = :Cor,
					PLACA = :Placa,
					PRODUTO = :Produto,
					VALOR_PREVISTO = :ValorPrevisto,
					VALOR_REALIZADO = :ValorRealizado,
					STATUS = :Status,
					DETALHES = :Detalhes,
					RUN_UUID = :RunUuid,
					DTA_CONFIRMA_SOLICITACAO = :DtaConfirmaSolicitacao WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato
					AND CORRIDA = :OriginalCorrida";
            try
            {
                if (base.DbContext.Execute(query, new CacUberTripUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_UBER_TRIP'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }
        /// <summary>
        /// Deletes one trip by its four-part key and reports the number of rows removed. Errors
        /// become BeltaroException with code 412.
        /// </summary>
        public string ExcluiRegistroCacUberTrip(int Empresa, int Revenda, long Contato, int Corrida, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM CAC_UBER_TRIP WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND CORRIDA = :Corrida";
            try
            {
                int linhasExcluidas = base.DbContext.Execute(query, new CacUberTripModel()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = Contato,
                    Corrida = Corrida
                }, transaction);
                if (linhasExcluidas > 0)
                {
                    return linhasExcluidas.ToString() + "registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_UBER_TRIP'." + ex.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Cost-centre code and description for the dealership. Because of the inner join there is
        /// no row when CAC_UBER has no cost centre or the code has no match in CTB_CENTRO_CUSTO for
        /// the same empresa and revenda.
        /// </summary>
        public TipoGenericoModel ObterCentroCusto(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var query = @"
						SELECT 
							CB.CENTRO_CUSTO		 Codigo,
							CCC.DES_CENTRO_CUSTO Descricao
						FROM CAC_UBER CB
						INNER JOIN CTB_CENTRO_CUSTO CCC ON
								CB.CENTRO_CUSTO = CCC.CENTRO_CUSTO
							AND CB.EMPRESA		= CCC.EMPRESA
							AND CB.REVENDA		= CCC.REVENDA
						WHERE CB.EMPRESA = :Empresa
						AND   CB.REVENDA = :Revenda
						";
            return base.DbContext.Obter<TipoGenericoModel>(query, new { Empresa = empresa, Revenda = revenda }, transaction);
        }
        /// <summary>
        /// Reads the TOKEN column that AtualizaToken writes. UberIntegracaoModulo keeps its access
        /// token in memory and does not use this column.
        /// </summary>
        public string ObterToken(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var query = @"SELECT TOKEN FROM CAC_UBER WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            return base.DbContext.Obter<string>(query, new { Empresa = empresa, Revenda = revenda }, transaction);
        }
        public void AtualizaToken(int empresa, int revenda, string token, IDbTransaction transaction = null)
        {
            var query = @"UPDATE CAC_UBER SET TOKEN = :Token WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            base.DbContext.Execute(query, new { Empresa = empresa, Revenda = revenda, Token = token }, transaction);
        }
        #endregion
    }

    /// <summary>
    /// Client of the Uber guest rides API for the dealerships registered in CAC_UBER. The API is
    /// reached with the product's client credentials (OAuth client_credentials) on behalf of the
    /// organisation the dealership authorised (ORG_UUID). A dealership that must run in sandbox
    /// (UberModulo's rules on its CNPJ and installation key) talks to Uber's sandbox host, where
    /// a run (runId) with simulated drivers stands in for real ones.
    /// </summary>
    public class UberIntegracaoModulo : BaseModulo
    {
        /// <summary>
        /// OAuth host: ObterToken appends "token", RevogaAutorizacao "revoke" and
        /// ObtemUrlAutenticacao "authorize".
        /// </summary>
        private const string UrlAutenticacao = "https://auth.uber.com/oauth/v2/";
        /// <summary>
        /// Production API base; the resource paths given by Envia's callers are relative to it.
        /// </summary>
        private const string UrlApiProducao = "https://api.uber.com/v1/guests/";
        private const string UrlApiSandbox = "https://sandbox-api.uber.com/v1/guests/";
        /// <summary>
        /// OAuth scope requested for the token and included in the authorisation address.
        /// </summary>
        private const string Escopo = "guests.trips";
        /// <summary>
        /// Header carrying the decrypted organisation id; Envia adds it only when ObtemOrgUuid
        /// returns a value.
        /// </summary>
        private const string CabecalhoOrganizacao = "x-uber-organizationid";
        /// <summary>
        /// Header carrying the sandbox run id; Envia adds it only in sandbox.
        /// </summary>
        private const string CabecalhoSandboxRun = "x-uber-sandbox-runuuid";

        private readonly int _empresa;
        private readonly int _revenda;
        /// <summary>
        /// Provides the dealership data this client needs (CNPJ decision, organisation id,
        /// filial-code parsing).
        /// </summary>
        private readonly UberModulo _uberModulo = new UberModulo();
        /// <summary>
        /// Cache behind SandBoxEnvironment; null until the first read.
        /// </summary>
        private bool? _sandBoxEnvironment;
        /// <summary>
        /// Access token cached for the lifetime of this instance; each new instance requests its
        /// own.
        /// </summary>
        private string _token;

        /// <summary>
        /// Fixes the dealership that SandBoxEnvironment reports on. The API methods take their
        /// dealership from the codigoFilial argument instead.
        /// </summary>
        public UberIntegracaoModulo(int empresa, int revenda) : base()
        {
            _empresa = empresa;
            _revenda = revenda;
        }

        /// <summary>
        /// Whether the dealership given at construction runs against the sandbox; read once, on first use.
        /// </summary>
        public bool SandBoxEnvironment
        {
            get
            {
                if (_sandBoxEnvironment == null)
                {
                    // Called with empty URLs, so the production key comparison uses no public or
                    // private URL.
                    _sandBoxEnvironment = UsaSandbox(_empresa, _revenda);
                }
                return _sandBoxEnvironment.Value;
            }
        }

        /// <summary>
        /// Sandbox when UberModulo reports the CNPJ as "desenvolvimento". Null URLs are replaced
        /// with empty strings before the call.
        /// </summary>
        private bool UsaSandbox(int empresa, int revenda, string urlPublica = "", string urlPrivada = "")
        {
            return _uberModulo.ObtemCnpjRevenda(empresa, revenda, false, urlPublica ?? "", urlPrivada ?? "") == "desenvolvimento";
        }

        #region Comunicação

        /// <summary>
        /// Requests an access token on the first call and returns the cached one afterwards. An
        /// unsuccessful call, or a response without access_token, throws with code 412, using the
        /// transport error message or, when there is none, the response body.
        /// </summary>
        private string ObterToken()
        {
            if (_token != null)
            {
                return _token;
            }

            // The same authentication host serves both sandbox and production.
            var client = new RestClient(UrlAutenticacao + "token");
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("client_id", DadosSecretosModel.UberClientId);
            request.AddParameter("client_secret", DadosSecretosModel.UberClientSecret);
            request.AddParameter("grant_type", "client_credentials");
            request.AddParameter("scope", Escopo);

            IRestResponse response = client.Execute(request);
            TokenUber token = response.IsSuccessful ? JsonConvert.DeserializeObject<TokenUber>(response.Content) : null;

            if (token == null || string.IsNullOrEmpty(token.access_token))
            {
                throw new BeltaroException($"Falha na autenticação com a Uber: {response.ErrorMessage ?? response.Content}", new StackTrace(true), 412);
            }

            _token = token.access_token;
            return _token;
        }

        /// <summary>
        /// Sends one request for the dealership of codigoFilial ("empresa.revenda") with its organisation
        /// and, in sandbox, the run; an unsuccessful answer throws with Uber's message (412).
        /// </summary>
        private IRestResponse Envia(string codigoFilial, string recurso, Method metodo, object corpo, string runId, string urlPublica = "", string urlPrivada = "")
        {
            // The filial code is parsed and checked against GER_REVENDA on every call, and the
            // environment is decided afresh each time instead of through SandBoxEnvironment.
            CacUberBaseModel filial = _uberModulo.TestaCodigoFilialValido(codigoFilial);
            bool sandbox = UsaSandbox(filial.Empresa, filial.Revenda, urlPublica, urlPrivada);

            var client = new RestClient(sandbox ? UrlApiSandbox : UrlApiProducao);
            var request = new RestRequest(recurso, metodo);
            // ObterToken may send the authentication request first, before this request is built
            // further.
            request.AddHeader("Authorization", "Bearer " + ObterToken());
            request.AddHeader("Content-Type", "application/json");

            string orgUuid = _uberModulo.ObtemOrgUuid(filial.Empresa, filial.Revenda);
            if (!string.IsNullOrEmpty(orgUuid))
            {
                request.AddHeader(CabecalhoOrganizacao, orgUuid);
            }
            // Outside sandbox the run id is ignored.
            if (sandbox && !string.IsNullOrEmpty(runId))
            {
                request.AddHeader(CabecalhoSandboxRun, runId);
            }
            if (corpo != null)
            {
                // The body is serialised with Json.NET and sent as raw JSON.
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);
            }

            IRestResponse response = client.Execute(request);
            // Any answer outside 2xx, or a transport failure, throws BeltaroException 412 with the
            // HTTP status number and the message.
            if (!response.IsSuccessful)
            {
                throw new BeltaroException($"Uber: falha em {recurso} ({(int)response.StatusCode}) {response.ErrorMessage ?? response.Content}", new StackTrace(true), 412);
            }

            return response;
        }

        private T Envia<T>(string codigoFilial, string recurso, Method metodo, object corpo, string runId, string urlPublica = "", string urlPrivada = "")
        {
            IRestResponse response = Envia(codigoFilial, recurso, metodo, corpo, runId, urlPublica, urlPrivada);
            // An empty body yields default(T), which is null for these models, so callers use ?.
            // on the result.
            return string.IsNullOrEmpty(response.Content) ? default : JsonConvert.DeserializeObject<T>(response.Content);
        }

        /// <summary>
        /// Throws unless the dealership runs in sandbox; the simulated-driver endpoints call this
        /// first.
        /// </summary>
        private void ValidaSandbox(string codigoFilial)
        {
            CacUberBaseModel filial = _uberModulo.TestaCodigoFilialValido(codigoFilial);
            if (!UsaSandbox(filial.Empresa, filial.Revenda))
            {
                throw new BeltaroParametrosRequestInvalidos($"{codigoFilial} não está executando em SandBox; motoristas simulados só existem nesse ambiente.");
            }
        }

        private class TokenUber
        {
            public string access_token { get; set; }
        }

        #endregion

        /// <summary>
        /// Address where the dealership's Uber organisation administrator authorises the product; Uber
        /// then confirms the organisation through Parcerias/Uber/Cadastro/{empresa.revenda}/{orgUuid}.
        /// </summary>
        public string ObtemUrlAutenticacao(int empresa, int revenda)
        {
            // Redirect back to this application. For empresa 12 and revenda 3 it ends in
            // "Parcerias/Uber/Cadastro/12.3", and state is "12.3".
            string retorno = ContextRequest.GetServerPath() + $"Parcerias/Uber/Cadastro/{empresa}.{revenda}";
            // Every query value is escaped with Uri.EscapeDataString.
            return $"{UrlAutenticacao}authorize?client_id={Uri.EscapeDataString(DadosSecretosModel.UberClientId)}" +
                   $"&response_type=code&scope={Uri.EscapeDataString(Escopo)}" +
                   $"&redirect_uri={Uri.EscapeDataString(retorno)}&state={Uri.EscapeDataString($"{empresa}.{revenda}")}";
        }

        /// <summary>
        /// Withdraws the product's access to the organisation.
        /// </summary>
        public void RevogaAutorizacao(string orgUuid)
        {
            var client = new RestClient(UrlAutenticacao + "revoke");
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("client_id", DadosSecretosModel.UberClientId);
            request.AddParameter("client_secret", DadosSecretosModel.UberClientSecret);
            // The revoke call sends this instance's access token together with the organisation
            // id, so it first obtains a token if the instance has none.
            request.AddParameter("token", ObterToken());
            request.AddParameter("organization_id", orgUuid);

            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                throw new BeltaroException($"Uber: falha ao revogar a autorização ({(int)response.StatusCode}) {response.ErrorMessage ?? response.Content}", new StackTrace(true), 412);
            }
        }

        /// <summary>
        /// Products, prices and pickup times for the trip between the two points.
        /// </summary>
        public UberProductEstimateResponseModel ObtemEstimativa(UberSolicitarEstimativaModel enderecosCorrida, string codigoFilial, string runId)
        {
            return Envia<UberProductEstimateResponseModel>(codigoFilial, "trips/estimates", Method.POST, enderecosCorrida, runId);
        }

        /// <summary>
        /// Sandbox only: creates a run with one simulated driver of the product type at the pickup
        /// point, and returns the run's id to be sent as runId on the next calls.
        /// </summary>
        public string CriaMotoristaSandbox(UberSolicitarEstimativaModel enderecosCorrida, string codigoFilial, UberParentProductType tipoProduto)
        {
            ValidaSandbox(codigoFilial);

            // The single simulated driver starts at the pickup point; the product type is sent as
            // its ObterDescricao text.
            var corpo = new UberCriaMockModel
            {
                driver_locations = new System.Collections.Generic.List<UberLocalizacaoModel> { enderecosCorrida.pickup },
                pickup_location = enderecosCorrida.pickup,
                dropoff_location = enderecosCorrida.dropoff,
                parent_product_type_id = tipoProduto.ObterDescricao()
            };

            // No run header is sent when the run is created; an empty answer gives a null id.
            return Envia<UberMockModel>(codigoFilial, "sandbox/run", Method.POST, corpo, null)?.run_id;
        }

        /// <summary>
        /// Sandbox only: moves the run's driver to the new state (accept, arrive, begin, drop off...).
        /// </summary>
        public UberStateChangeResponseModel MudaStatusMotorista(string runId, string codigoFilial, UberDriverState novoStatus)
        {
            ValidaSandbox(codigoFilial);

            // Reads the run to find its drivers and takes the first driver id.
            UberMockDriversModel run = Envia<UberMockDriversModel>(codigoFilial, $"sandbox/run/{runId}", Method.GET, null, runId);
            string motorista = run?.driver_ids?.FirstOrDefault();
            if (motorista == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"Nenhum motorista simulado na execução {runId}.");
            }

            // The new state is sent as the enum's ObterDescricao text.
            var corpo = new UberMockDriverStateModel { run_id = runId, driver_id = motorista, driver_state = novoStatus.ObterDescricao() };
            return Envia<UberStateChangeResponseModel>(codigoFilial, $"sandbox/run/{runId}/driver/{motorista}/state", Method.POST, corpo, runId);
        }

        /// <summary>
        /// Only posts the trip request; UberModulo.SolicitarCorrida records the trip locally
        /// afterwards.
        /// </summary>
        public UberGuestTripResponseModel SolicitarCorrida(UberGuestTripRequestModel runObject, string codigoFilial, string runId)
        {
            return Envia<UberGuestTripResponseModel>(codigoFilial, "trips", Method.POST, runObject, runId);
        }

        /// <summary>
        /// Current details of a trip; the public and private URLs, when given, take part in choosing
        /// the environment as in UberModulo.
        /// </summary>
        public UberGuestTripDetailsResponseModel ConsultaCorrida(string eventId, string codigoFilial, string runId, string urlPublica = "", string urlPrivada = "")
        {
            return Envia<UberGuestTripDetailsResponseModel>(codigoFilial, $"trips/{eventId}", Method.GET, null, runId, urlPublica, urlPrivada);
        }

        /// <summary>
        /// Cancels the trip; returns Uber's answer.
        /// </summary>
        public string CancelaCorrida(string eventId, string codigoFilial, string runId)
        {
            IRestResponse response = Envia(codigoFilial, $"trips/{eventId}", Method.DELETE, null, runId);
            // An empty body is replaced with a confirmation text; otherwise Uber's body is
            // returned unchanged.
            return string.IsNullOrEmpty(response.Content) ? $"Corrida {eventId} cancelada." : response.Content;
        }

        /// <summary>
        /// Addresses Uber suggests for the text typed.
        /// </summary>
        public UberAddressAutocompleteListModel ObterEnderecoAutocomplete(string codigoFilial, string endereco)
        {
            // A null text is sent as an empty query, and no run id is used.
            return Envia<UberAddressAutocompleteListModel>(codigoFilial, $"locations/autocomplete?query={Uri.EscapeDataString(endereco ?? "")}", Method.GET, null, null);
        }
    }
}
