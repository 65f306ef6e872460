/*
 * Finds vehicle sale proposals whose invoice and financing state calls for a sale ticket to be
 * sent to or withdrawn from an integration bus, posts each one to the matching HTTP endpoint, and
 * records the outcome on the proposal. BilhategemCredere runs the query, picks a call per row and
 * writes 'CE' after a successful send or 'CR' after a successful withdrawal into
 * VEI_PROPOSTA.BARRAMENTO_INTEGRACAO. That column feeds back into the query, so each run only sees
 * proposals whose state still needs action. Both HTTP methods fetch a fresh token per call and
 * turn any failure into false, which leaves the row for the next run.
 */
using Dapper;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Linq;
using System.Net;

namespace MelveLin.Veiculo.Modulo
{
    public class BilhetagemIntegracaoCredereModulo : BaseModulo
    {
        public void BilhategemCredere()
        {
            // Rows come from two branches. Sends need a partner proposal id, an issued invoice
            // ('F') and approved financing ('A'), and skip proposals already marked 'CE', so a
            // reported deal is not sent again. Withdrawals
            // need the proposal to be marked 'CE' plus either rejected financing ('R') or a
            // cancelled invoice ('C'). Only sale transactions of subtype 'N' are considered.
            string ConsultaSQL = @"select VP.EMPRESA Empresa,
								VP.REVENDA Revenda, 
								VP.PROPOSTA Proposta,
								VP.CONTATO Contato,
								GR.CNPJ Cnpj,
								GR.RAZAO_SOCIAL RazaoSocial,
								VN.ID_CREDERE IdCredere,
								VN.ID_PROPOSTA_CREDERE IdPropostaCredere,

								VV.CHASSI Chassi,
								VN.VAL_VEICULO ValVeiculo,
								VN.VAL_FINANCIADO ValFinanciado,
								VP.DTA_EMISSAO DataProposta,
								VP.SITUACAO SituacaoProposta,

								FMC.TOT_NOTA_FISCAL TotNotaFiscal,
								FMC.NFE_CHAVE_ACESSO NfeChaveAcesso,

								FMC.STATUS StatusNotaFiscal,
								VN.APR_FINANCIAMENTO AprFinanciamento
							from VEI_PROPOSTA VP
							INNER JOIN (SELECT EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, VAL_VEICULO, VAL_FINANCIADO, ID_PROPOSTA_CREDERE, ID_CREDERE, APR_FINANCIAMENTO FROM VEI_NEGOCIACAO) VN
							ON (VN.EMPRESA = VP.EMPRESA AND
								VN.REVENDA = VP.REVENDA AND
								VN.PROPOSTA = VP.PROPOSTA AND
								VN.NEGOCIACAO = VP.NEGOCIACAO_FINAL)

							INNER JOIN (SELECT EMPRESA, REVENDA, CNPJ, RAZAO_SOCIAL FROM GER_REVENDA) GR
							ON (GR.EMPRESA = VP.EMPRESA AND
								GR.REVENDA = VP.REVENDA)

							INNER JOIN (SELECT EMPRESA, REVENDA, CONTATO, TOT_NOTA_FISCAL, NFE_CHAVE_ACESSO, STATUS, TIPO_TRANSACAO, CONTADOR, SERIE_NOTA_FISCAL, NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_CAPA) FMC 
							ON (FMC.EMPRESA = VP.EMPRESA AND
								FMC.REVENDA = VP.REVENDA AND
								FMC.CONTATO = VP.CONTATO)

							INNER JOIN (SELECT EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, CONTADOR, TIPO_TRANSACAO, VEICULO FROM FAT_MOVIMENTO_VEICULO) FMV 
							ON (FMV.EMPRESA = FMC.EMPRESA AND
								FMV.REVENDA = FMC.REVENDA AND
								FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND
								FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL AND
								FMV.CONTADOR = FMC.CONTADOR AND
								FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND
								FMV.VEICULO = VP.VEICULO)

							INNER JOIN (SELECT EMPRESA, VEICULO, CHASSI FROM VEI_VEICULO) VV 
							ON (VV.EMPRESA = FMV.EMPRESA AND
								VV.VEICULO = FMV.VEICULO)  WHERE FMC.STATUS IN ('F', 'C')  and VN.APR_FINANCIAMENTO IN ('A', 'R')  and FMC.TIPO_TRANSACAO IN (SELECT TIPO_TRANSACAO FROM FAT_TIPO_TRANSACAO WHERE TIPO = 'S' AND SUBTIPO_TRANSACAO = 'N')  and ((VN.ID_PROPOSTA_CREDERE IS NOT NULL AND (FMC.STATUS = 'F' AND  VN.APR_FINANCIAMENTO = 'A') AND (VP.BARRAMENTO_INTEGRACAO IS NULL OR VP.BARRAMENTO_INTEGRACAO <> 'CE')) 
									OR (VP.BARRAMENTO_INTEGRACAO = 'CE' AND (VN.APR_FINANCIAMENTO = 'R' OR FMC.STATUS = 'C'))) ";

            // Rows are handled one by one with no transaction around the loop. A failed call only
            // skips that row's update, so the other rows are still processed.
            foreach (BilhetagemCredereIntegracaoConsulta item in DbContext.ObterLista<BilhetagemCredereIntegracaoConsulta>(ConsultaSQL, new { }))
            {
                // Stays empty when the chosen call fails, so no update is written and the same row
                // matches the query again next run.
                string statusBilhetagem = "";

                // Repeats the send branch of the query. Every other returned row can only have
                // come from the withdrawal branch. For example, a 'CE' proposal whose invoice is
                // now cancelled ('C') fails the StatusNotaFiscal test and goes to removal.
                if (!string.IsNullOrEmpty(item.IdPropostaCredere) && item.AprFinanciamento == 'A' && item.StatusNotaFiscal == 'F')
                {
                    if (MandaBilhetagemBarramento(item))
                    {
                        statusBilhetagem = "CE";
                    }
                }
                else if (RemoveBilhetagemBarramento(item))
                {
                    // A 'CR' mark takes the row out of the withdrawal branch. The send branch only
                    // picks it up again if it later has an issued invoice and approved financing.
                    statusBilhetagem = "CR";
                }

                if (!string.IsNullOrEmpty(statusBilhetagem))
                {
                    // The query text variable is reused for the update. The key is company, store
                    // and proposal, and the values are bound by name from the anonymous object
                    // below.
                    ConsultaSQL = @"UPDATE VEI_PROPOSTA SET BARRAMENTO_INTEGRACAO = :status 
								WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND PROPOSTA = :Proposta ";
                    DbContext.Execute(ConsultaSQL, new { item.Empresa, item.Revenda, item.Proposta, status = statusBilhetagem });
                }
            }
        }

        /// <summary>
        /// Gets a bearer token, posts the model as JSON and reports success only when the reply is
        /// HTTP 200 and its body contains "Sucess". Any exception, including one from fetching the
        /// token, yields false instead of stopping the caller's loop.
        /// </summary>
        public bool MandaBilhetagemBarramento(BilhetagemCredereIntegracaoModel model)
        {
            try
            {
                VeiModeloIntegracaoModulo integracaoModulo = new VeiModeloIntegracaoModulo();

                ObterTokenResult tokenCredere = integracaoModulo.ObterToken();

                var client = new RestClient("http://barramento-integracao.example:8082/api/BilhetagemCredereIntegracao/SalvarBilheteVenda");

                client.Timeout = -1;
                var request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + tokenCredere.AccessToken);
                request.AddParameter("application/json", JsonConvert.SerializeObject(model), ParameterType.RequestBody);

                IRestResponse response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The match is a case-sensitive substring test on that exact spelling, so a
                    // 200 reply without it counts as failure.
                    return response.Content.Contains("Sucess");
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors the send method but posts to the removal endpoint with a key model. The same 200
        /// plus "Sucess" rule and catch-all false apply, and a true result makes the caller mark
        /// the proposal 'CR'.
        /// </summary>
        public bool RemoveBilhetagemBarramento(ChaveBilhetagemCredere model)
        {
            try
            {
                VeiModeloIntegracaoModulo integracaoModulo = new VeiModeloIntegracaoModulo();

                ObterTokenResult tokenCredere = integracaoModulo.ObterToken();

                var client = new RestClient("http://barramento-integracao.example:8082/api/BilhetagemCredereIntegracao/RemoveBilheteVenda");

                client.Timeout = -1;
                var request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + tokenCredere.AccessToken);
                request.AddParameter("application/json", JsonConvert.SerializeObject(model), ParameterType.RequestBody);

                IRestResponse response = client.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response.Content.Contains("Sucess");
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
