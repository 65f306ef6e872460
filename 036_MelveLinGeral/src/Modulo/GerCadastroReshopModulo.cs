/*
 * Reads and writes the GER_CADASTRO_RESHOP row for one Empresa and Revenda pair, with SQL aliases
 * mapping columns onto GerCadastroReshopModel properties. Insert and update each first await
 * ReshopModuloUtils().AtualizaInformacoesTenant on the payload and only then run their statement
 * with that same payload, so whatever that call sets on the payload is what gets stored.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveLin.Geral.Modulo
{
    public class GerCadastroReshopModulo : BaseModulo
    {
        public GerCadastroReshopModel ObterCadastroReshop(int Empresa, int Revenda)
        {
            var sql = @"SELECT EMPRESA AS Empresa, REVENDA AS Revenda, LOGIN AS Email, SENHA AS Senha, CLIENT_ID AS ClientId, DTA_SINCRONIZACAO AS DateLastSync, DTA_ENVIO_CARGA AS DateLastPayload, TOKEN AS Token, DTA_VALIDADE_TOKEN AS TokenExpirationDate, TENANT_ID AS TenantId, UTILIZA_INTEGRACAO as UtilizaReshop, STATUS_ENVIO as StatusUltimoEnvio,AMBIENTE as Ambiente FROM GER_CADASTRO_RESHOP WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            return this.DbContext.QueryFirst<GerCadastroReshopModel>(sql, new
            {
                Empresa,
                Revenda
            });
        }

        public List<GerCadastroReshopModel> ObterListaTenants()
        {
            // Only rows that have a tenant and have UTILIZA_INTEGRACAO set to 'S' are returned,
            // ordered by Empresa and then Revenda.
            var sql = @"SELECT TENANT_ID AS TenantId, EMPRESA AS Empresa, REVENDA AS Revenda FROM GER_CADASTRO_RESHOP WHERE TENANT_ID IS NOT NULL AND UTILIZA_INTEGRACAO = 'S' ORDER BY EMPRESA, REVENDA";
            return this.DbContext.ObterLista<GerCadastroReshopModel>(sql);
        }

        public async Task<bool> RealizaCadastroReshop(GerCadastroReshopModel Payload)
        {
            var Query = @"INSERT INTO GER_CADASTRO_RESHOP (EMPRESA, REVENDA, LOGIN, SENHA, TENANT_ID, UTILIZA_INTEGRACAO, CLIENT_ID, AMBIENTE) VALUES (:Empresa, :Revenda, :Email, :Senha, :TenantId, :UtilizaReshop, :ClientId, :Ambiente)";

            // Awaited before the insert so the stored row carries the tenant data as left on
            // Payload by this call.
            await new ReshopModuloUtils().AtualizaInformacoesTenant(Payload);

            this.DbContext.Execute(Query, Payload);

            // True is returned once Execute returns, without looking at how many rows it affected.
            return true;
        }

        public async Task<bool> AtualizaCadastroReshop(GerCadastroReshopModel Payload)
        {
            // Empresa and Revenda appear only in the WHERE clause, so they pick the row and are
            // never changed by this update.
            var Query = @"UPDATE GER_CADASTRO_RESHOP SET LOGIN = :Email, SENHA = :Senha, UTILIZA_INTEGRACAO = :UtilizaReshop, AMBIENTE = :Ambiente, TENANT_ID = :TenantId, CLIENT_ID = :ClientId WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            await new ReshopModuloUtils().AtualizaInformacoesTenant(Payload);

            this.DbContext.Execute(Query, Payload);

            return true;
        }
    }
}
