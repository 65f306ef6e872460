/*
 * Keeps Reshop integration records up to date. GetAuth posts the stored login and password to the
 * tenant's /Token endpoint and returns the parsed response. AtualizaInformacoesTenant uses that
 * response to set the tenant id and then reloads the client id from GER_CADASTRO_RESHOP. Both of
 * these change only the model in memory. AtribuiTenantId and AtualizaToken write the model's
 * values back with UPDATE statements whose parameters are bound by name from the model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using MelveLin.Utils;

namespace MelveLin.Geral.Modulos
{
    public class ReshopModuloUtils : BaseModulo
    {
        /// <summary>
        /// When the token response reports a different tenant, the old client id is cleared and the
        /// tenant replaced. In every case the client id is then reloaded for the current tenant.
        /// </summary>
        public async Task AtualizaInformacoesTenant(GerCadastroReshopModel Cadastro)
        {
            GerReshopAuthModelResponse? response = await GetAuth(Cadastro);

            if (Cadastro.TenantId.HasValue)
            {
                if (Cadastro.TenantId.Value != response.TenantId)
                {
                    Cadastro.ClientId = string.Empty;
                    Cadastro.TenantId = response.TenantId;
                }
            }
            else
                Cadastro.TenantId = response.TenantId;

            string clientId = BuscaClientId(Cadastro.TenantId);

            Cadastro.ClientId = clientId;
        }

        /// <summary>
        /// Sends a password grant as form-encoded fields. A non-success status throws
        /// BeltaroException with the reason phrase and code 500.
        /// </summary>
        public async Task<GerReshopAuthModelResponse> GetAuth(GerCadastroReshopModel Cadastro)
        {
            string url = Cadastro.GetUrlReshop();

            HttpClient? _request = new HttpClient();

            HttpRequestMessage? request = new HttpRequestMessage(HttpMethod.Post, url + "/Token");
            request.Content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", Cadastro.Email },
                { "password", Cadastro.Senha }
            });

            HttpResponseMessage response = await _request.SendAsync(request);
            _request.Dispose();

            if (response.IsSuccessStatusCode)
            {
                string? result = await response.Content.ReadAsStringAsync();
                GerReshopAuthModelResponse? obj = JsonConvert.DeserializeObject<GerReshopAuthModelResponse>(result);
                return obj;
            }
            else
            {
                throw new BeltaroException(response.ReasonPhrase, new StackTrace(true), 500);
            }
        }

        public void AtribuiTenantId(GerCadastroReshopModel Cadastro)
        {
            string sql = @"UPDATE GER_CADASTRO_RESHOP SET TENANT_ID = :TenantId WHERE LOGIN = :Email AND EMPRESA = :Empresa AND REVENDA = :Revenda";
            DbContext.Execute(sql, Cadastro);
        }

        public void AtualizaToken(GerCadastroReshopModel Cadastro, bool AtualizaTodos = false)
        {
            string sql = @"UPDATE GER_CADASTRO_RESHOP SET TOKEN = :Token, DTA_VALIDADE_TOKEN = :TokenExpirationDate WHERE TENANT_ID = :TenantId AND LOGIN = :Email ";

            // With AtualizaTodos true, the token is written to every row for this tenant and
            // login, whatever their company and dealer.
            if (!AtualizaTodos)
                sql += @"AND EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Execute(sql, Cadastro);
        }

        private string BuscaClientId(int? TenantId)
        {
            if (!TenantId.HasValue)
                return string.Empty;

            // Rows are ordered by newest sync first, and the first row's client id is used; no row
            // or no tenant gives an empty string.
            string sql = @"SELECT CLIENT_ID AS ClientId FROM GER_CADASTRO_RESHOP WHERE TENANT_ID = :TenantId ORDER BY DTA_SINCRONIZACAO DESC";
            List<GerCadastroReshopModel>? response = DbContext.Query<GerCadastroReshopModel>(sql, new { TenantId });

            if (response != null)
            {
                if (response.Count > 0)
                    return response[0].ClientId;
                else
                    return string.Empty;
            }

            return string.Empty;
        }
    }
}
