using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;

namespace MelveLin.Fabrica.Renault.Modulo
{
    /// <summary>
    /// Client of the Renew portal (Renault RDCS API): vehicles and their photos (assets). The calls
    /// use the RDCS settings of REN_PARAMETRO of the parametro set by SetParametroRdcs; each call is
    /// written to the SisLog under the process IntegracaoRenaultRenew.
    /// </summary>
    public class RenIntegracaoRenewVeihiclesModulo : BaseModulo
    {
        // paths made out: no file shows them; set after the portal's resources (vehicles, assets)
        private const string ROTA_VEICULOS = "vehicles";
        private const string ROTA_ASSETS = "vehicles/{0}/assets";

        private const string GARANTIA_RENEW = "RENEW";
        private const int GARANTIA_RENEW_KM_MAXIMO = 100000;
        private const int GARANTIA_RENEW_ANOS_MAXIMO = 5;
        private const int GARANTIA_RENEW_MESES = 12;

        private RenewIntegrationConfigModel parametroAtual;
        private string token;
        private DateTime validadeToken;
        private int enviosComSucesso;
        private int enviosComErro;

        /// <summary>
        /// Every empresa/revenda of REN_PARAMETRO with a dealer number.
        /// </summary>
        public List<RenewIntegrationConfigModel> Parametros { get; }

        /// <summary>
        /// True when the last vehicle send of the current parametro failed.
        /// </summary>
        public bool HouveErrosNaExecucaoAtual { get; private set; }

        /// <summary>
        /// The Renew switch of the current parametro ('S').
        /// </summary>
        public bool IntegracaoAtiva => parametroAtual != null && parametroAtual.IntegracaoRenewAtiva == "S";

        public RenIntegracaoRenewVeihiclesModulo()
        {
            Parametros = ObterParametros(null, null);
        }

        public RenIntegracaoRenewVeihiclesModulo(int empresa, int revenda)
        {
            Parametros = ObterParametros(empresa, revenda);
        }

        /// <summary>
        /// Settings of Renew/RDCS, for one empresa/revenda when given.
        /// </summary>
        private List<RenewIntegrationConfigModel> ObterParametros(int? empresa, int? revenda)
        {
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               NUMERO_DN NumeroDn,
                               COALESCE(INTEGRACAO_RENEW_ATIVA, 'N') IntegracaoRenewAtiva,
                               HABILITA_INTEGRACAO_RDCS HabilitaIntegracaoRdcs,
                               URL_TOKEN_RDCS UrlTokenRdcs,
                               URL_INTEGRACAO_RDCS UrlIntegracaoRdcs,
                               CLIENT_ID_RDCS ClientIdRdcs,
                               CERTIFICADO_KID_RDCS CertificadoKidRdcs,
                               PRIVATE_KEY_RDCS PrivateKeyRdcs,
                               SENHA_CERTIFICADO_RDCS SenhaCertificadoRdcs,
                               API_KEY_RDCS ApiKey
                          FROM REN_PARAMETRO
                         WHERE NUMERO_DN IS NOT NULL";

            if (empresa.HasValue && revenda.HasValue)
            {
                sql += " AND EMPRESA = :empresa AND REVENDA = :revenda";
            }

            return DbContext.ObterLista<RenewIntegrationConfigModel>(sql, new { empresa, revenda }) ?? new List<RenewIntegrationConfigModel>();
        }

        /// <summary>
        /// Sets the parametro the next calls use; the token and the counts of sends start again.
        /// </summary>
        public void SetParametroRdcs(RenewIntegrationConfigModel parametro)
        {
            parametroAtual = parametro;
            token = null;
            enviosComSucesso = 0;
            enviosComErro = 0;
            HouveErrosNaExecucaoAtual = false;
        }

        /// <summary>
        /// Sends the vehicle with its optionals to the portal (PUT on its identifier, so a vehicle
        /// already there is updated). HouveErrosNaExecucaoAtual tells the outcome.
        /// </summary>
        public void EnviarVeiculosRenew(EnumListaOperacoesIntegracaoRenew operacao, EstoqueDisponivelVendaModel veiculo, List<OpcionalModel> opcionais)
        {
            var modelo = MontaVeiculoRenew(veiculo, opcionais);
            try
            {
                var resposta = Executar(operacao, $"{ROTA_VEICULOS}/{modelo.Identifier}", Method.PUT, modelo, $"Envio do veículo {modelo.Identifier}");
                HouveErrosNaExecucaoAtual = !resposta.IsSuccessful;
            }
            catch (Exception)
            {
                HouveErrosNaExecucaoAtual = true;
            }

            if (HouveErrosNaExecucaoAtual)
            {
                enviosComErro++;
            }
            else
            {
                enviosComSucesso++;
            }
        }

        /// <summary>
        /// True when the portal has the vehicle.
        /// </summary>
        public bool BuscarVeiculosRenew(EnumListaOperacoesIntegracaoRenew operacao, string identificador)
        {
            return Executar(operacao, $"{ROTA_VEICULOS}/{identificador}", Method.GET, null, $"Consulta do veículo {identificador}").IsSuccessful;
        }

        /// <summary>
        /// Removes the vehicle from the portal; true when the portal accepted it.
        /// </summary>
        public bool ExcluirVeiculoRenew(EnumListaOperacoesIntegracaoRenew operacao, string identificador)
        {
            return Executar(operacao, $"{ROTA_VEICULOS}/{identificador}", Method.DELETE, null, $"Exclusão do veículo {identificador}").IsSuccessful;
        }

        /// <summary>
        /// Sends one photo of the vehicle at its position; true when the portal accepted it.
        /// </summary>
        public bool EnviarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew operacao, FotoRenewFiltroModel foto)
        {
            var corpo = new
            {
                assetType = "image",
                position = foto.Position.ToString(),
                originalPicture = foto.ArquivoBase64
            };

            return Executar(operacao, string.Format(ROTA_ASSETS, foto.Identificacao), Method.POST, corpo, $"Envio da foto {foto.Position} do veículo {foto.Identificacao}").IsSuccessful;
        }

        /// <summary>
        /// Removes one photo of the vehicle; true when the portal accepted it.
        /// </summary>
        public bool DeletarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew operacao, string identificador, string idFoto)
        {
            return Executar(operacao, $"{string.Format(ROTA_ASSETS, identificador)}/{idFoto}", Method.DELETE, null, $"Exclusão da foto {idFoto} do veículo {identificador}").IsSuccessful;
        }

        /// <summary>
        /// The vehicle as the portal holds it (with its assets) and the portal's answer; the vehicle
        /// is null when the portal did not answer with success.
        /// </summary>
        public (RenewVehicleModel veiculo, IRestResponse resposta) BuscarFotosVeiculosRenew(EnumListaOperacoesIntegracaoRenew operacao, string identificador)
        {
            var resposta = Executar(operacao, $"{ROTA_VEICULOS}/{identificador}", Method.GET, null, $"Consulta das fotos do veículo {identificador}");

            if (!resposta.IsSuccessful || string.IsNullOrEmpty(resposta.Content))
            {
                return (null, resposta);
            }

            var veiculo = JsonConvert.DeserializeObject<RenewVehicleModel>(resposta.Content);
            if (veiculo != null && veiculo.Assets == null)
            {
                veiculo.Assets = new List<RenewAtualizaAssetsModel>();
            }
            return (veiculo, resposta);
        }

        /// <summary>
        /// Writes how many vehicles of the current parametro went to the portal, then counts again.
        /// </summary>
        public void RegistraLogEnviosTotais()
        {
            SisLogSingleton.GravarLog(new SisLogBaseModel
            {
                Empresa = parametroAtual?.Empresa,
                Revenda = parametroAtual?.Revenda,
                Processo = EnumListaProcessos.IntegracaoRenaultRenew,
                Operacao = (int)EnumListaOperacoesIntegracaoRenew.VeihiclesQtdIntegration,
                Descricao = $"Veículos integrados: {enviosComSucesso}. Veículos com erro: {enviosComErro}."
            }, enviosComErro > 0 ? EnumListaSeveridades.Aviso : EnumListaSeveridades.Informacao);

            enviosComSucesso = 0;
            enviosComErro = 0;
        }

        /// <summary>
        /// The Renew warranty (type and months) for a vehicle of up to 5 years of use and
        /// 100,000 km; null for the others.
        /// </summary>
        public (string, int)? SelecionaTipoGarantia(int kmAtual, int tempoDeUsoAnos)
        {
            if (kmAtual <= GARANTIA_RENEW_KM_MAXIMO && tempoDeUsoAnos <= GARANTIA_RENEW_ANOS_MAXIMO)
            {
                return (GARANTIA_RENEW, GARANTIA_RENEW_MESES);
            }
            return null;
        }

        private RenewVehicleModel MontaVeiculoRenew(EstoqueDisponivelVendaModel veiculo, List<OpcionalModel> opcionais)
        {
            var garantia = SelecionaTipoGarantia(veiculo.KmAtual, veiculo.TempoDeUsoAnos);

            return new RenewVehicleModel
            {
                Identifier = veiculo.Empresa + "_" + veiculo.Veiculo,
                DealerId = parametroAtual?.NumeroDn ?? veiculo.NumeroDn,
                Country = "BR",
                VehicleStatus = "AVAILABLE",
                FirstRegistrationDate = veiculo.DtaPrimeiraVenda.ToString("yyyy-MM-dd"),
                LastRegistrationDate = veiculo.DtaVenda.ToString("yyyy-MM-dd"),
                Transmission = new TransmissionModel { Code = veiculo.TipoTransmissao, Label = new LabelModel { PtBR = veiculo.TipoTransmissao } },
                Mileage = veiculo.KmAtual,
                MileageUnit = "km",
                Brand = new BrandModel { Label = veiculo.NomeMarca },
                Model = new ModeloModel { Label = veiculo.DesModelo },
                Version = new VersionModel { Label = string.IsNullOrEmpty(veiculo.Versao) ? veiculo.DescricaoModelo : veiculo.Versao },
                Energy = new EnergyModel { Label = new LabelModel { PtBR = veiculo.DesCombustivel } },
                ColorMarketing = new ColorMarketingModel { Label = new LabelModel { PtBR = veiculo.DesCor } },
                Saddlery = new SaddleryModel { Color = new ColorModel { Label = new LabelModel { PtBR = veiculo.CorInterna } } },
                BodyType = new BodyTypeModel { Label = new LabelModel { PtBR = veiculo.DesCategoria ?? veiculo.CategoriaVeiculo } },
                TechnicalSpecifications = new List<TechnicalSpecificationModel>
                {
                    new TechnicalSpecificationModel { Code = "doors", Value = veiculo.Portas },
                    new TechnicalSpecificationModel { Code = "seats", Value = veiculo.QtdLugares }
                },
                Vin = veiculo.Chassi,
                RegistrationNumber = veiculo.Placa,
                ModelYear = veiculo.AnoModelo.ToString(),
                Prices = new PricesModel { PriceWithTaxes = veiculo.WebValComTaxas, PriceWithoutTaxes = veiculo.WebValSemTaxas },
                OriginalPrices = new List<OriginalPriceModel> { new OriginalPriceModel { PriceWithTaxes = veiculo.WebValOriginalComTaxas } },
                WarrantyInfo = garantia.HasValue
                    ? new WarrantyInfoModel { Label = new LabelModel { PtBR = garantia.Value.Item1 }, Duration = veiculo.QtdMesesGarantia > 0 ? veiculo.QtdMesesGarantia : garantia.Value.Item2 }
                    : null,
                Description = new DescriptionModel { PtBR = veiculo.VeiObs },
                ExternalIdentifiers = new List<ExternalIdentifierModel> { new ExternalIdentifierModel { Type = "DMS", Value = veiculo.Veiculo } },
                Options = (opcionais ?? new List<OpcionalModel>()).Select(opcional => new OptionModel
                {
                    Label = new LabelModel { PtBR = opcional.DesOpcional },
                    Description = new DescriptionModel { PtBR = opcional.DesOpcional }
                }).ToList()
            };
        }

        /// <summary>
        /// Calls the portal at UrlIntegracaoRdcs with the token and the api key of the current
        /// parametro, and writes the call to the SisLog.
        /// </summary>
        private IRestResponse Executar(EnumListaOperacoesIntegracaoRenew operacao, string rota, Method metodo, object corpo, string descricao)
        {
            var client = new RestClient(parametroAtual.UrlIntegracaoRdcs);
            var request = new RestRequest(rota, metodo);
            request.AddHeader("Authorization", "Bearer " + ObterToken());
            request.AddHeader("apikey", parametroAtual.ApiKey ?? "");

            string jsonBody = null;
            if (corpo != null)
            {
                jsonBody = JsonConvert.SerializeObject(corpo, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            }

            var resposta = client.Execute(request);

            SisLogSingleton.GravarLogRequisicao(NovoLog(operacao, descricao), metodo, (int)resposta.StatusCode, client.BuildUri(request).ToString(), jsonBody, resposta.Content);

            return resposta;
        }

        /// <summary>
        /// Access token of the RDCS (client credentials, the client authenticated by a JWT signed
        /// with the private key of its certificate); kept until a minute before it expires.
        /// </summary>
        private string ObterToken()
        {
            if (!string.IsNullOrEmpty(token) && DateTime.UtcNow < validadeToken)
            {
                return token;
            }

            var client = new RestClient(parametroAtual.UrlTokenRdcs);
            var request = new RestRequest(Method.POST);
            request.AddParameter("grant_type", "client_credentials");
            request.AddParameter("client_id", parametroAtual.ClientIdRdcs);
            request.AddParameter("client_assertion_type", "urn:ietf:params:oauth:client-assertion-type:jwt-bearer");
            request.AddParameter("client_assertion", MontaClientAssertion());

            var resposta = client.Execute(request);

            SisLogSingleton.GravarLogRequisicao(NovoLog(EnumListaOperacoesIntegracaoRenew.TokenGeneration, "Geração de token RDCS"), Method.POST, (int)resposta.StatusCode, parametroAtual.UrlTokenRdcs, null, resposta.IsSuccessful ? null : resposta.Content);

            var retorno = resposta.IsSuccessful ? JsonConvert.DeserializeObject<Dictionary<string, object>>(resposta.Content) : null;
            if (retorno == null || !retorno.ContainsKey("access_token"))
            {
                throw new BeltaroException($"Não foi possível obter o token do RDCS: {(int)resposta.StatusCode} {resposta.Content}");
            }

            token = retorno["access_token"].ToString();
            var expiraEm = retorno.ContainsKey("expires_in") ? Convert.ToInt32(retorno["expires_in"]) : 300;
            validadeToken = DateTime.UtcNow.AddSeconds(expiraEm - 60);
            return token;
        }

        private string MontaClientAssertion()
        {
            using var rsa = RSA.Create();
            if (string.IsNullOrEmpty(parametroAtual.SenhaCertificadoRdcs))
            {
                rsa.ImportFromPem(parametroAtual.PrivateKeyRdcs);
            }
            else
            {
                rsa.ImportFromEncryptedPem(parametroAtual.PrivateKeyRdcs, parametroAtual.SenhaCertificadoRdcs);
            }

            var chave = new RsaSecurityKey(rsa.ExportParameters(true)) { KeyId = parametroAtual.CertificadoKidRdcs };
            var agora = DateTime.UtcNow;
            var jwt = new JwtSecurityToken(
                issuer: parametroAtual.ClientIdRdcs,
                audience: parametroAtual.UrlTokenRdcs,
                claims: new[]
                {
                    new Claim(JwtRegisteredClaimNames.Sub, parametroAtual.ClientIdRdcs),
                    new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString())
                },
                notBefore: agora,
                expires: agora.AddMinutes(5),
                signingCredentials: new SigningCredentials(chave, SecurityAlgorithms.RsaSha256));

            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }

        private SisLogBaseModel NovoLog(EnumListaOperacoesIntegracaoRenew operacao, string descricao)
        {
            return new SisLogBaseModel
            {
                Empresa = parametroAtual?.Empresa,
                Revenda = parametroAtual?.Revenda,
                Processo = EnumListaProcessos.IntegracaoRenaultRenew,
                Operacao = (int)operacao,
                Descricao = descricao
            };
        }
    }
}
