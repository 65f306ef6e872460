/*
 * Handles three proposal steps for shared vehicles: reserving the proposal's vehicle, sending a
 * negotiation for financing analysis, and undoing that send. ReservaVeiculo and EnvioAnalise both
 * start from the parameter set returned by VeiculoCompartilhadoModulo.LerParametro. EnvioAnalise
 * uses the IntegracaoFi overloads to pick a financing integration and then branches on it.
 * Reservation confirmation and the reservation screen are requested by throwing BeltaroException
 * with HTTP codes 208 and 209 carrying a dialog, and the answers are read back from
 * PerguntaReservarVeiculo and ReservaVeiculo on a later call. ResetFandi clears the analysis date
 * and integration markers on the negotiation and its integrated payments.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Veiculo.Modulo;
using System.Text.Json.Nodes;
using MelveLin.Infra.Interfaces;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using Newtonsoft.Json;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {

        #region Processos

        /// <summary>
        /// Returns a user-facing message rather than a status, and an empty string means nothing
        /// was reserved but no error applies. The checks run in a fixed order: parameters, brand
        /// flag, confirmation, negotiation mode, conflicting reservation, then reservation screen.
        /// Only after all of them does the UPDATE run, so every early exit leaves VEI_VEICULO
        /// untouched.
        /// </summary>
        public string ReservaVeiculo(ReservarVeiculoRequestModel request)
        {
            var paramVeiComp = new VeiculoCompartilhadoModulo().LerParametro(request.Empresa, request.Revenda);
            // Missing parameters end the call with a message instead of an exception.
            if (paramVeiComp is null)
            {
                return "Parâmetros não configurados.";
            }

            // Returns 'S' only when the dealer row exists and the parameter table for its brand
            // has the matching flag set. A dealer whose brand is not one of the four listed codes
            // yields no row, so the scalar is null and the fallback turns it into "N".
            var reservaSalesForce = DbContext.ExecuteScalar<string>(@"SELECT 'S' Reserva
                                                    FROM    GER_REVENDA GR
                                                    WHERE   GR.EMPRESA = :Empresa
                                                    AND     GR.REVENDA = :Revenda
                                                    AND     EXISTS(
                                                                    SELECT  1
                                                                    FROM    REN_PARAMETRO RP
                                                                    WHERE   GR.EMPRESA = RP.EMPRESA
                                                                    AND     GR.REVENDA = RP.REVENDA
                                                                    AND     GR.MARCA = 'RENA'
                                                                    AND     RP.UTILIZA_SALES_FORCE = 'S'
                                                                    UNION
                                                                    SELECT  1
                                                                    FROM    CHR_PARAMETROS CP
                                                                    WHERE   GR.EMPRESA = CP.EMPRESA
                                                                    AND     GR.REVENDA = CP.REVENDA
                                                                    AND     GR.MARCA IN ('CHRY', 'JEEP')
                                                                    AND     CP.UTILIZA_SALES_FORCE = 'S'
                                                                    UNION 
                                                                    SELECT  1
                                                                    FROM    PEU_PARAMETRO PP
                                                                    WHERE   GR.EMPRESA = PP.EMPRESA
                                                                    AND     GR.REVENDA = PP.REVENDA
                                                                    AND     GR.MARCA = 'PEUG'
                                                                    AND     PP.CADASTRAR_CLIENTE = 'S'
                                                                    )", request) ?? "N";

            // Dealers without that flag skip reservation silently, with an empty string and no
            // database write.
            if (reservaSalesForce.Equals("N"))
            {
                return "";
            }

            // Confirmation is asked only when neither ReservaProcessos nor
            // ReservaProcessosFinanceiro is 'S', and a null PerguntaReservarVeiculo counts as "N".
            // Throwing with code 208 stops the method here, and the yes/no dialog travels inside
            // the exception.
            if (paramVeiComp.ReservaProcessos != 'S' && paramVeiComp.ReservaProcessosFinanceiro != 'S' && !((request.PerguntaReservarVeiculo ?? "N").Equals("S")))
            {
                var msgPergunta = "Reservar Veículo?";
                var dialogoReserva = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msgPergunta);
                throw new BeltaroException("Operação necessita de confirmação", "", httpCode: 208,
                                        dialog: dialogoReserva);
            }

            // If the negotiation reservation mode is anything other than "A" and the user did not
            // confirm, an empty message is returned without any database change, so no reservation is
            // written in that case.
            if (!paramVeiComp.ReservaNegociacao.Equals("A") && !(request.PerguntaReservarVeiculo ?? "N").Equals("S"))
            {
                return "";
            }

            // Finds the seller name when the vehicle is already reserved by a seller whose USUARIO
            // differs from the requesting user. A reservation held by the same user does not
            // match, so the UPDATE below can overwrite it.
            var sql = @"   SELECT  FV.NOME
                                                                                FROM    VEI_VEICULO VV
                                                                                INNER   JOIN FAT_VENDEDOR FV
                                                                                ON      VV.EMPRESA = FV.EMPRESA
                                                                                AND     VV.VENDEDOR_RESERVA = FV.VENDEDOR
                                                                                WHERE   VV.EMPRESA = :Empresa
                                                                                AND     VV.VEICULO = :Veiculo
                                                                                AND     VV.RESERVADO = 'S'
                                                                                AND     FV.USUARIO <> :Usuario";
            var reservaBloqueada = DbContext.ExecuteScalar<string>(sql, request);
            // A non-blank name means another seller holds the vehicle. It is reported with 412 and
            // the seller's name before the reservation screen is ever offered.
            if (!string.IsNullOrWhiteSpace(reservaBloqueada))
            {
                throw new BeltaroException($"Este veículo já está reservado.\r\nVendedor [{reservaBloqueada}]", statusCode: (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            // With no ReservaVeiculo data yet, the method throws 209 carrying a proposed end date
            // instead of writing. Only a call that includes ReservaVeiculo reaches the UPDATE.
            if (request.ReservaVeiculo is null)
            {
                var dialogoReserva = ConfiguracoesComunsDeDialogo.DialogoOk("Reserva Veículo");
                dialogoReserva.InformacoesComplementares = new
                {
                    DtaFimReserva = GetDtaFimReserva(request).AddHours(paramVeiComp.TempoReservaEnvioFi ?? 0)
                };

                throw new BeltaroException("Abrir tela Reserva Veículo", "", httpCode: 209, dialog: dialogoReserva);
            }

            // Round-trips the request through JSON into an ExpandoObject. This lets the
            // reservation fields, which are not properties of the request model, be added and
            // bound as :DtaReserva, :DtaFimReserva and :ObservacaoReserva alongside the request's
            // own values.
            dynamic paramentros = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeObject(request));
            // Date only, so the reservation starts at midnight today, while the end keeps whatever
            // time the caller sent.
            paramentros.DtaReserva = DateTime.Now.Date;
            paramentros.DtaFimReserva = request.ReservaVeiculo.DtaFimReserva;
            paramentros.ObservacaoReserva = request.ReservaVeiculo.ObservacaoReserva;

            // Marks the vehicle reserved for the request's client. The seller comes from the
            // proposal rather than the request, while the seller company and dealer columns take
            // the request's Empresa and Revenda.
            DbContext.Execute(@"   UPDATE  VEI_VEICULO
                                            SET     CLIENTE_RESERVA = :Cliente,
                                                    EMPRESA_VENDEDOR_RESERVA = :Empresa,
                                                    REVENDA_VENDEDOR_RESERVA = :Revenda,
                                                    VENDEDOR_RESERVA = (SELECT  VENDEDOR
                                                                        FROM    VEI_PROPOSTA
                                                                        WHERE   EMPRESA = :Empresa
                                                                        AND     REVENDA = :Revenda
                                                                        AND     PROPOSTA = :Proposta),
                                                    DTA_RESERVA = :DtaReserva,
                                                    DTA_FIM_RESERVA = :DtaFimReserva,
                                                    OBSERVACAO_RESERVA = :ObservacaoReserva,
                                                    RESERVADO = 'S'
                                            WHERE   EMPRESA = :Empresa
                                            AND     VEICULO = :Veiculo", paramentros);

            // Reads the e-commerce flag only for dealers whose brand code is 'NISS'. Any other
            // brand or a missing parameter row gives null, which falls back to "N".
            var utilizaEcommerce = DbContext.ExecuteScalar<string>(@"SELECT  NP.UTILIZA_ECOMMERCE
                                                            FROM    NIS_PARAMETRO NP
                                                            INNER   JOIN GER_REVENDA GR
                                                            ON      NP.EMPRESA = GR.EMPRESA
                                                            AND     NP.REVENDA = GR.REVENDA
                                                            WHERE   NP.EMPRESA = :Empresa
                                                            AND     NP.REVENDA = :Revenda
                                                            AND     GR.MARCA = 'NISS'", request) ?? "N";

            // Only Drabetix dealers with e-commerce switched on record the reservation as an
            // e-commerce event as well.
            if (utilizaEcommerce.Equals("S"))
            {
                veiVeiculoModulo.InserirRegistroECommerce(request.Empresa, request.Revenda,
                                                                        request.Veiculo, MelveLin.DTO.Models.Fabrica.Drabetix.TipoRegistroECommerce.RESERVA_ECOMMERCE);
            }
            return "Veículo reservado.";
        }

        #endregion

        #region Duplicações/Necessidade de redirecionamento

        /// <summary>
        /// Builds the link that EnvioAnalise returns for the Avonale branch. It throws 412 rather
        /// than returning an empty URL.
        /// </summary>
        private string GeraUrlAvonale(EnvioAnaliseRequestModel request, 
                                      ParametroCompartilhado paramVeiComp, string cnpj)
        {
            string urlAvonale = "";
            // A null parameter set or an integration flag other than 'S' leaves the URL empty, and
            // the next check rejects that just like a blank URLAvonale.
            if (paramVeiComp is not null)
            {
                if (paramVeiComp.UsaIntegracaoAvonale.GetValueOrDefault('N').Equals('S'))
                    urlAvonale = paramVeiComp.URLAvonale;
            }

            if (string.IsNullOrEmpty(urlAvonale))
            {
                throw new ExceptionManager.BeltaroException("URL não informada. Verifique os parâmetros de veículos aba <F&&I Avonale>.", statusCode: (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
            // The CPF comes from the seller linked to the proposal, matched on both company and
            // dealer.
            var cpfvendedor = DbContext.ExecuteScalar<long>(@" SELECT  FV.CPF
                                                        FROM    FAT_VENDEDOR FV
                                                        INNER   JOIN VEI_PROPOSTA VP
                                                        ON      VP.EMPRESA = FV.EMPRESA
                                                        AND     VP.REVENDA = FV.REVENDA
                                                        AND     VP.VENDEDOR = FV.VENDEDOR
                                                        WHERE   FV.EMPRESA = :Empresa
                                                        AND     FV.REVENDA = :Revenda
                                                        AND     VP.PROPOSTA = :Proposta", request);
            // All three values go into the query string, so a non-positive CPF or proposal, or an
            // empty CNPJ, stops the call with 412.
            if (cpfvendedor <=0 || string.IsNullOrEmpty(cnpj) || request.Proposta <= 0)
            {
                throw new ExceptionManager.BeltaroException("Proposta, Cnpj da loja ou Cpf do vendedor não informado.", statusCode: (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            // The CPF is zero-padded to eleven digits, e.g. 1234567890 becomes 01234567890. This
            // gives a tail like Proposta=15,cpf=01234567890,CnpjLoja= followed by the CNPJ.
            return urlAvonale + $"/IntegracaoDMS.aspx?ReturnUrl=IntegracaoDMSInciarIntegracaoForm.aspx?" +
                string.Format("Proposta={0},cpf={1},CnpjLoja={2}", request.Proposta,
                                cpfvendedor.ToString("00000000000"), cnpj);
        }
        #endregion

        #region IntegracaoFi
        /// <summary>
        /// Picks the financing integration from the parameter set by fixed priority: Credere, then
        /// FiBr, then Avonale. Each one needs both its own configuration and its product key. A
        /// null parameter set, or nothing enabled, gives Nenhum.
        /// </summary>
        private int IntegracaoFi(ParametroCompartilhado paramVeiComp)
        {
            if (paramVeiComp is not null)
            {
                // HAVING without GROUP BY treats the whole VEI_CREDERE table as one group. It
                // yields one 'S' row when the latest VALIDADE_TOKEN is after now and no row
                // otherwise, which the fallback maps to "N".
                var hasToken = (DbContext.ExecuteScalar<string>(@"SELECT  'S' ValidadeToken
                                                        FROM    VEI_CREDERE
                                                        HAVING  MAX(VALIDADE_TOKEN) > :ValidadeToken",
                                                        new { ValidadeToken = DateTime.Now }) ?? "N").Equals("S");


                // The && short-circuits, so the CRE product key is checked only when a valid token
                // exists.
                bool liberadoCredere = hasToken && ChaveMelveLinModulo.ProdutoLiberado(paramVeiComp.Empresa, "CRE");
                
                if (hasToken && liberadoCredere)
                {
                    return (int)IntegracaoFandI.Credere;
                }

                // An empty ChaveFib skips the FIB key check and falls through to Avonale.
                bool liberadoFiBr = !string.IsNullOrEmpty(paramVeiComp.ChaveFib);
                if (liberadoFiBr)
                {
                    liberadoFiBr = ChaveMelveLinModulo.ProdutoLiberado(paramVeiComp.Empresa, "FIB");
                    if (liberadoFiBr)
                    {
                        return (int)IntegracaoFandI.FiBr;
                    }
                }
                

                // Same pattern as FiBr: the flag must be 'S' before the FIA key is checked.
                bool liberadoAvonale = paramVeiComp.UsaIntegracaoAvonale.GetValueOrDefault('N').Equals('S');
                if (liberadoAvonale)
                {
                    liberadoAvonale = ChaveMelveLinModulo.ProdutoLiberado(paramVeiComp.Empresa, "FIA");

                    if (liberadoAvonale)
                    {
                        return (int)IntegracaoFandI.Avonale;
                    }
                }

            }

            return (int)IntegracaoFandI.Nenhum;
        }

        /// <summary>
        /// Public entry point for choosing the integration. The FIP product key beats everything
        /// and is checked before any parameters are read. Otherwise the parameter set is loaded
        /// when none was passed, and the FI2 key yields Marina only as a fallback when the
        /// parameter-based choice is Nenhum.
        /// </summary>
        public int IntegracaoFi(int empresa, int revenda, ParametroCompartilhado paramVeiComp = null)
        {
            if (ChaveMelveLinModulo.ProdutoLiberado(empresa, "FIP"))
            {
                return (int)IntegracaoFandI.Porsche;
            }

            if (paramVeiComp is null)
            {
                paramVeiComp = new VeiculoCompartilhadoModulo().LerParametro(empresa, revenda);
            }

            var integracaoFi = IntegracaoFi(paramVeiComp);
            if (integracaoFi.Equals((int)IntegracaoFandI.Nenhum) && ChaveMelveLinModulo.ProdutoLiberado(empresa, "FI2"))
            {
                return (int)IntegracaoFandI.Marina;
            }

            return integracaoFi;

        }

        /// <summary>
        /// Sends a negotiation for financing analysis through whichever integration IntegracaoFi
        /// selects. It returns what the caller needs for that integration: a success text, the
        /// Avonale URL or a JSON string for Credere. Integration values without a case below, such
        /// as Nenhum or Marina, skip the switch and still reach the UPDATE.
        /// </summary>
        public RetornoIntegracaoModel EnvioAnalise(EnvioAnaliseRequestModel request)
        {
            string mensagem = "";
            var modulo = new VeiculoCompartilhadoModulo();
            var paramVeiComp = modulo.LerParametro(request.Empresa, request.Revenda);
            // When the parameter set just read is not null, IntegracaoFi reuses it instead of
            // reading it again.
            var retorno = new RetornoIntegracaoModel
            {
                Mensagem = "",
                IntegracaoFi = IntegracaoFi(request.Empresa, request.Revenda, paramVeiComp),
                Reserva = false
            };

            #region Regra de Reserva

            if (paramVeiComp is not null)
            {
                // Reserva is true only when ReservaProcessos is 'S', the negotiation mode is not
                // "N" and the user holds permission 53 in PermissaoFuncao; the permission is
                // checked only if the first two hold. With no parameters, Reserva stays false.
                retorno.Reserva = paramVeiComp.ReservaProcessos == 'S'
                              && !paramVeiComp.ReservaNegociacao.Equals("N")
                              && new FuncoesGerais().PermissaoFuncao(request.Usuario, 53);
            }
            #endregion

            switch (retorno.IntegracaoFi)
            {
                // mensagem doubles as the error holder here. Each FiBr step must answer exactly
                // "OK", and any other text, including the null fallbacks, breaks out and is thrown
                // after the switch.
                case (int)IntegracaoFandI.FiBr:
                    mensagem = modulo.StatusFib(new RequestBaseModel { Empresa = request.Empresa, Revenda = request.Revenda }) ?? "Chamada inválida.";
                    if (!mensagem.Equals("OK"))
                        break;
                    mensagem = modulo.IniciaVendaFib(new RequestVendaFibModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Proposta = request.Proposta,
                        Valor = request.Valor,
                        Veiculo = request.Veiculo
                    }) ?? "Proposta não encontrada.";
                    if (!mensagem.Equals("OK"))
                        break;
                    // Clearing mensagem is what lets the FiBr success path pass the error check
                    // after the switch.
                    mensagem = "";
                    retorno.Mensagem = "Proposta enviada com sucesso ao F&I System.";

                    break;
                case (int)IntegracaoFandI.Avonale:
                    // The CNPJ is fetched once and used both for the LGPD log and in the URL. The
                    // log is written before the URL checks, so it is recorded even if
                    // GeraUrlAvonale then throws.
                    var cnpjLoja = new GerRevendaModulo().ObterCnpj(request.Empresa, request.Revenda);
                    EnviaLogLgpd(request.Empresa, request.Revenda, request.Usuario, request.Cliente, cnpjLoja, "ANALISE CADASTRAL", "F&I/AVONALE");
                   
                    retorno.Mensagem = GeraUrlAvonale(request, paramVeiComp, cnpjLoja);
                    break;
                case (int)IntegracaoFandI.Credere:
                    // The contact is read from the proposal, and zero or less stops the Credere
                    // flow with 412 before any JSON is built.
                    var contato = DbContext.ExecuteScalar<long>(@" SELECT  CONTATO
                                                                            FROM    VEI_PROPOSTA
                                                                            WHERE   EMPRESA = :Empresa
                                                                            AND     REVENDA = :Revenda
                                                                            AND     PROPOSTA = :Proposta", request);

                    if (contato <= 0)
                    {
                        throw new BeltaroException("A simulação não será aberta, pois não existe informação do contato.", statusCode: (int)System.Net.HttpStatusCode.PreconditionFailed);
                    }

                    #region Credere

                    // The JSON carries a menu key plus the identifying keys, and it goes back to
                    // the caller as a string in Mensagem.
                    var jObject = new JsonObject
                    {
                        { "menu", "simulacao-credere" },
                        { "Empresa", request.Empresa },
                        { "Revenda", request.Revenda },
                        { "Contato", contato },
                        { "Proposta", request.Proposta },
                        { "Negociacao", request.Negociacao },
                    };

                    retorno.Mensagem = jObject.ToJsonString();

                    #endregion
                    break;
            }

            // Any leftover mensagem, which only the FiBr branch sets, aborts with 412 before the
            // analysis date is stored.
            if (!mensagem.IsNullOrEmpty())
                throw new ExceptionManager.BeltaroException(mensagem, statusCode: (int)System.Net.HttpStatusCode.PreconditionFailed);

            // Stamps the send time and resets approval to 'N' for this one negotiation; ResetFandi
            // later clears the same date.
            DbContext.Execute(@"   UPDATE  VEI_NEGOCIACAO
                                    SET     DTA_ENVIO_ANALISE = :DtaEnvioAnalise,
                                            APR_FINANCIAMENTO = 'N'
                                    WHERE   EMPRESA = :Empresa
                                    AND     REVENDA = :Revenda
                                    AND     PROPOSTA = :Proposta
                                    AND     NEGOCIACAO = :Negociacao", new
            {
                DtaEnvioAnalise = DateTime.Now,
                request.Empresa,
                request.Revenda,
                request.Proposta,
                request.Negociacao
            });

            return retorno;
        }

        /// <summary>
        /// Undoes a send for analysis on one negotiation and its integrated payments, then returns
        /// a fixed message.
        /// </summary>
        public string ResetFandi(EnvioAnaliseBaseModel request)
        {
            // The Credere id columns are cleared only when the current integration resolves to
            // Credere. The concatenated fragments are fixed literals, and the keys are still bound
            // from the request. IntegracaoFi is called here without a parameter set, so it reads
            // the parameters itself.
            DbContext.Execute(@"   UPDATE  VEI_NEGOCIACAO
                                    SET     DTA_ENVIO_ANALISE = NULL,
                                            APR_FINANCIAMENTO = 'N',
                                            DTA_APR_FINANCIAMENTO = NULL" +

                                           (IntegracaoFi(request.Empresa, request.Revenda).Equals((int)IntegracaoFandI.Credere) ?
                                        @",ID_CREDERE = NULL,
                                            ID_PROPOSTA_CREDERE = NULL" : "") +
                                         @",
                                            FIB_INTEGRADO = NULL
                                    WHERE   EMPRESA = :Empresa
                                    AND     REVENDA = :Revenda
                                    AND     PROPOSTA = :Proposta
                                    AND     NEGOCIACAO = :Negociacao", request);

            // Only payments flagged FI_INTEGRADO = 'S' are touched. Past due dates are moved up to
            // now and later ones are kept, e.g. a payment due two days ago becomes now while one
            // due next week is unchanged. Clearing the flag means a repeat call leaves these rows
            // alone.
            DbContext.Execute(@"   UPDATE  VEI_PAGAMENTO
                                    SET     DTA_VENCIMENTO = CASE
                                                                WHEN DTA_VENCIMENTO < :DtaVencimento THEN
                                                                    :DtaVencimento
                                                                ELSE
                                                                    DTA_VENCIMENTO
                                                             END,
                                            FI_INTEGRADO = NULL
                                    WHERE   EMPRESA = :Empresa
                                    AND     REVENDA = :Revenda
                                    AND     PROPOSTA = :Proposta
                                    AND     NEGOCIACAO = :Negociacao
                                    AND     FI_INTEGRADO = 'S'", new
            {
                DtaVencimento = DateTime.Now,
                request.Empresa,
                request.Revenda,
                request.Proposta,
                request.Negociacao
            });

            return "Proposta liberada para envio.";
        }

        #endregion

        #region Models

        /// <summary>
        /// The private nested models are visible only inside ManutencaoPropostaModulo, while
        /// ClienteCompletoModel is public and reachable as a nested type from outside.
        /// </summary>
        private class RevendaAtualModel
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public char UsaIntegracaoFinanItau { get; set; }
            public long? CpfCnpjAutorizadoCredline { get; set; }
            public int? RevendaIntegracaoContabil { get; set; }
        }
        public class ClienteCompletoModel
        {
            public int Cliente { get; set; }
            public string CgcCpf { get; set; }
            public string Nome { get; set; }
            public string FisJur { get; set; }
            public int? Cep { get; set; }
            public string Endereco { get; set; }
            public string Bairro { get; set; }
            public string Municipio { get; set; }
            public string UF { get; set; }
            public int? DDDTelefone { get; set; }
            public int? Telefone { get; set; }
            public int? DDDCelular { get; set; }
            public int? Celular { get; set; }
            public string EMailCasa { get; set; }
            public string AceitaContatado { get; set; }
            public string AceitaSms { get; set; }
        }
        private class DadosVeiculoModel
        {
            public string Veiculo { get; set; }
            public int Empresa { get; set; }
            public int RevendaOrigem { get; set; }
            public char Reservado { get; set; }
            /// <summary>
            /// DtaFimReserva is a non-nullable DateTime, so an absent end date cannot be held as
            /// null in this model.
            /// </summary>
            public DateTime DtaFimReserva { get; set; }
            public string Chassi { get; set; }
            public int Departamento { get; set; }
            public string Nome { get; set; }
            public int Usuario { get; set; }
            public string Situacao { get; set; }
            public string Localizacao { get; set; }
            public string DispVenda { get; set; }
            public string DesSituacao { get; set; }
            public char NovoUsado { get; set; }
        }
        private class NomeSituacaoModel
        {
            public string Nome { get; set; }
            public string Situacao { get; set; }
        }
        private class DadosPropostaModel
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Contato { get; set; }
            public int Proposta { get; set; }
            public string Situacao { get; set; }
            public string Veiculo { get; set; }
            public string FirmOrder { get; set; }
        }
        private partial class VeiParametrosModel
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public string TipoTransacaoVenda { get; set; }
            public string TipoTransacaoVendaUsado { get; set; }
            public char PropostaVeiReservado { get; set; }
            public char BloqVeiculoNegociacao { get; set; }
            public string AreaAtuacao { get; set; }
            public long TipoContato { get; set; }
        }
        #endregion
    }
}
