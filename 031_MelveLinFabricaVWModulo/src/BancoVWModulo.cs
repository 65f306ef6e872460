/*
 * Sends vehicle financing simulations to the Banco VW HTTP service and keeps the local financing
 * records in step with it. GravarSimulacao reads either a VEI_FORMACAO row (by sequence) or a
 * proposal's VEI_NEGOCIACAO row. It fills the request from that row, posts it to
 * gravarSimulacaoCompleto, stores the simulation id back on the same row and returns the response
 * with an encoded key. CarregarSimulacao posts to carregarSimulacao and copies the returned rate,
 * term, installment, financing value and plus value into the table chosen by the proposta flag.
 * Both methods build their endpoint from UrlBancoVW. Exceptions raised inside their try blocks
 * come back as error 7059 in the response instead of being rethrown.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RestSharp;
using Newtonsoft.Json;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;




namespace MelveLin.Fabrica.VW.Modulo
{
    public class BancoVWModulo : BaseModulo
    {
        /// <summary>
        /// Base address of the service. Each call appends an endpoint name to it, so it must end
        /// with a slash.
        /// </summary>
        public String UrlBancoVW = "http://bancovw.example:8080/BancoVW/IsapiBancoVW.dll/";


        /// <summary>
        /// With proposta false the row is found by requisicao.Sequencia in VEI_FORMACAO. With
        /// proposta true, requisicao.Filial.CodigoFilial must hold "empresa.revenda", and Proposta,
        /// Negociacao and cliente must be set. valorVeiculo, novoUsado and anoModelo replace the
        /// database values only when given as positive, non-empty or non-zero.
        /// </summary>
        public GravarSimulacaoResposta GravarSimulacao(int usuario, GravarSimulacaoCompletoModel requisicao, double valorVeiculo = 0, string novoUsado = null, int anoModelo = 0, bool proposta = false, string cliente = "")
        {
            GravarSimulacaoResposta resposta = new GravarSimulacaoResposta();

            // empresa and revenda stay empty in the formação path. They are filled, and bound by
            // the SQL, only when proposta is true.
            var empresa = "";
            var revenda = "";
            var sql = "";

            if (!proposta)
            {
                // Formação query. The client's FISJUR decides whether a CPF or a CNPJ is fetched.
                // The left joins let vehicle, model and parameter columns come back null when
                // those rows are absent. It selects Sequencia and PerEntrada but not Proposta or
                // Negociacao.
                sql = @"select VF.EMPRESA Empresa, 
                            VF.REVENDA Revenda, 
                            VF.SEQUENCIA Sequencia, 
                            (case 
                               when FC.FISJUR = 'F' then 'FISICA'
                               when FC.FISJUR = 'J' then 'JURIDICA'
                               else 'OUTRAS'
                             end) Fisjur, 
                            (case 
                               when FC.FISJUR = 'F' then 
                               (select cast(CPF as varchar(12)) from FAT_PESSOA_FISICA where CLIENTE = VF.CLIENTE) 
                               when FC.FISJUR = 'J' then 
                               (select CGC from FAT_PESSOA_JURIDICA where CLIENTE = VF.CLIENTE) 
                                else ''
                             end) ClienteCpfCnpj, 
                            (case 
                               when VV.NOVO_USADO = 'N' then 'NOVO'
                               when VV.NOVO_USADO = 'U' then 'USADO'
                               else ''
                             end) NovoUsado, 
                            OFS.ANO_MODELO AnoModelo, 
                            OFS.ANO_FABRICACAO AnoFabricacao, 
                            VF.MODELO Modelo, 
                            VM.DES_MODELO DesModelo, 
                            VF.SALDO_FINANCIAR SaldoFinanciar, 
                            VF.VAL_ENTRADA ValEntrada, 
                            VF.PER_ENTRADA PerEntrada, 
                            VF.TAXA_FINANC TaxaFinanc, 
                            VF.PRAZO Prazo, 
                            VF.VAL_PARCELAS ValParcelas, 
                            VF.DTA_FORMACAO DtaSimulacao, 
                            VF.ID_BANCOVW IdBancovw,
                            VP.COD_FINANCEIRA_BANCOVW CodFinanceiraBancovw,
                            VP.COD_REGIONAL_BANCOVW CodRegionalBancovw,
                            VWB.NUMERO_DN NumeroDn
                       from VEI_FORMACAO VF 
                      inner join FAT_CLIENTE FC on (VF.CLIENTE = FC.CLIENTE) 
                       left join VEI_PARAMETRO VP on (VP.EMPRESA = VF.EMPRESA and VP.REVENDA = VF.REVENDA) 
                       left join VWB_PARAMETRO VWB on (VWB.EMPRESA = VF.EMPRESA and VWB.REVENDA = VF.REVENDA) 
                       left join VEI_VEICULO VV on (VF.EMPRESA = VV.EMPRESA and 
                                                    VF.VEICULO = VV.VEICULO) 
                       left join OFI_FICHA_SEGUIMENTO OFS on (VV.CHASSI = OFS.CHASSI) 
                       left join VEI_MODELO VM on (VF.EMPRESA = VM.EMPRESA and VF.MODELO = VM.MODELO) 
                      where VF.SEQUENCIA = :sequencia ";
            }
            else
            {
                // CodigoFilial is split at its first dot: the text before becomes empresa and the
                // text after becomes revenda. This is the same format rebuilt from the row further
                // down.
                empresa = MelveLin.Utils.CNPComponentes.CNPUtils.Copy(requisicao.Filial.CodigoFilial, 0, (requisicao.Filial.CodigoFilial.IndexOf(".")));
                revenda = MelveLin.Utils.CNPComponentes.CNPUtils.Copy(requisicao.Filial.CodigoFilial, (requisicao.Filial.CodigoFilial.IndexOf(".") + 1), requisicao.Filial.CodigoFilial.Length);

                // Proposal query. Its inner joins require contact, vehicle, service record and
                // negotiation rows to exist. The CPF/CNPJ subqueries filter on the cliente
                // argument, not on the contact's client. It selects Proposta and Negociacao but
                // neither Sequencia nor PerEntrada.
                sql = @"select VP.EMPRESA Empresa, 
                            VP.REVENDA Revenda, 
                            VP.PROPOSTA Proposta, 
                            VN.NEGOCIACAO Negociacao, 
                            (case 
                               when FC.FISJUR = 'F' then 'FISICA'
                               when FC.FISJUR = 'J' then 'JURIDICA'
                               else 'OUTRAS'
                             end) Fisjur, 
                            (case 
                               when FC.FISJUR = 'F' then 
                               (select cast(CPF as varchar(12)) from FAT_PESSOA_FISICA where CLIENTE = :cliente) 
                               when FC.FISJUR = 'J' then 
                               (select CGC from FAT_PESSOA_JURIDICA where CLIENTE = :cliente) 
                                else ''
                             end) ClienteCpfCnpj,
                            (case 
                               when VV.NOVO_USADO = 'N' then 'NOVO'
                               when VV.NOVO_USADO = 'U' then 'USADO'
                               else ''
                             end) NovoUsado, 
                            OFS.ANO_MODELO AnoModelo, 
                            OFS.ANO_FABRICACAO AnoFabricacao, 
                            OFS.MODELO Modelo, 
                            VM.DES_MODELO DesModelo, 
                            VN.VAL_FINANCIADO SaldoFinanciar, 
                            VN.TAXA_FINANC TaxaFinanc, 
                            VN.QTD_PARCELAS Prazo, 
                            VN.VAL_PARCELAS ValParcelas, 
                            VN.DTA_NEGOCIACAO DtaSimulacao, 
                            VN.ID_BANCOVW IdBancovw,
                            VPA.COD_FINANCEIRA_BANCOVW CodFinanceiraBancovw,
                            VPA.COD_REGIONAL_BANCOVW CodRegionalBancovw,
                            VWB.NUMERO_DN NumeroDn
                       from VEI_PROPOSTA VP 
                      inner join (select EMPRESA, REVENDA, CONTATO, CLIENTE from CAC_CONTATO) CC on (VP.EMPRESA = CC.EMPRESA and 
                                                  VP.REVENDA = CC.REVENDA and 
                                                  VP.CONTATO = CC.CONTATO) 
                      inner join VEI_VEICULO VV on (VP.EMPRESA = VV.EMPRESA and  
                                                  VP.VEICULO = VV.VEICULO) 
                      inner join (select CHASSI, ANO_MODELO, ANO_FABRICACAO, MODELO from OFI_FICHA_SEGUIMENTO) OFS on (VV.CHASSI = OFS.CHASSI) 
                      inner join VEI_NEGOCIACAO VN on (VP.EMPRESA = VN.EMPRESA and 
                                                     VP.REVENDA = VN.REVENDA and 
                                                     VP.PROPOSTA = VN.PROPOSTA) 
                      inner join (select CLIENTE, FISJUR from FAT_CLIENTE) FC on (CC.CLIENTE = FC.CLIENTE) 
                       left join (select EMPRESA, MODELO, DES_MODELO from VEI_MODELO) VM on (VP.EMPRESA = VM.EMPRESA and OFS.MODELO = VM.MODELO) 
                       left join (select EMPRESA, REVENDA, COD_FINANCEIRA_BANCOVW, COD_REGIONAL_BANCOVW from VEI_PARAMETRO) VPA on (VP.EMPRESA = VPA.EMPRESA and VP.REVENDA = VPA.REVENDA) 
                       left join (select EMPRESA, REVENDA, NUMERO_DN from VWB_PARAMETRO) VWB on (VWB.EMPRESA = VP.EMPRESA and VWB.REVENDA = VP.REVENDA) 
                      where VN.EMPRESA = :empresa
                        and VN.REVENDA = :revenda
                        and VN.PROPOSTA = :proposta
                        and VN.NEGOCIACAO = :negociacao ";
            }

            // One anonymous object carries the parameters for both queries, and each query binds
            // only the names it uses.
            var sqlCab = DbContext.Obter<GravarSimulacaoConsulta>(sql, new { empresa, revenda, cliente, requisicao.Proposta, requisicao.Negociacao, requisicao.Sequencia });

            // With no stored ID_BANCOVW the request sends "0"; otherwise the stored id is sent
            // again.
            if (string.IsNullOrEmpty(sqlCab.IdBancovw))
            {
                requisicao.IdSimulacao = "0";
            }
            else
            {
                requisicao.IdSimulacao = sqlCab.IdBancovw;
            }

            // Filial is rebuilt from the row. The store's brand and CNPJ are then read from
            // GER_REVENDA, with sqlCab supplying :Empresa and :Revenda.
            requisicao.Filial.CodigoFilial = sqlCab.Empresa + "." + sqlCab.Revenda;
            requisicao.Filial.Bandeira = DbContext.ExecuteScalar<string>(@"SELECT MARCA FROM GER_REVENDA WHERE EMPRESA = :Empresa and REVENDA = :Revenda", sqlCab);
            requisicao.Cnpj = DbContext.ExecuteScalar<string>(@"SELECT CNPJ FROM GER_REVENDA WHERE EMPRESA = :Empresa and REVENDA = :Revenda", sqlCab);
            requisicao.ClienteCpfCnpj = sqlCab.ClienteCpfCnpj;
            requisicao.TipoPessoa = sqlCab.Fisjur;


            // Caller values win over the row. For example, anoModelo 0 falls back to the row's
            // AnoModelo, and a null there becomes 0.
            if (!string.IsNullOrEmpty(novoUsado))
            {
                requisicao.NovoUsado = novoUsado;
            }
            else
            {
                requisicao.NovoUsado = sqlCab.NovoUsado;
            }
            if (anoModelo != 0)
            {
                requisicao.AnoModelo = anoModelo;
            }
            else
            {
                requisicao.AnoModelo = sqlCab.AnoModelo ?? 0;
            }
            requisicao.Modelo = sqlCab.Modelo;
            requisicao.DescricaoModelo = sqlCab.DesModelo;
            requisicao.TaxaFinanciamento = sqlCab.TaxaFinanc ?? 0;
            requisicao.Prazo = sqlCab.Prazo ?? 0;
            requisicao.DataInclusao = sqlCab.DtaSimulacao.ToString("dd/MM/yyyy");

            FuncoesGerais func = new FuncoesGerais();
            // Other plans are enabled only if FuncoesGerais grants the user permission 412.
            requisicao.HabilitaOutrosPlanos = func.PermissaoFuncao(usuario, 412);

            // With valorVeiculo 0 (the default) the request gets the row's SALDO_FINANCIAR or
            // VAL_FINANCIADO; with 45000 it gets 45000.
            if (valorVeiculo > 0)
            {
                requisicao.ValorFinanciamento = valorVeiculo;
            }
            else
            {
                requisicao.ValorFinanciamento = sqlCab.SaldoFinanciar ?? 0;
            }
            requisicao.ValorParcela = sqlCab.ValParcelas ?? 0;
            // Five-digit random key. GetInt32 excludes its upper bound, so values run from 10000
            // to 99998. It is later joined to the returned simulation id in resposta.Chave.
            requisicao.Chave = RandomNumberGenerator.GetInt32(10000, 99999).ToString();    
            // A missing dealer number is sent as "0".
            if (!string.IsNullOrEmpty(sqlCab.NumeroDn))
            {
                requisicao.Dealer = sqlCab.NumeroDn;
            }
            else
            {
                requisicao.Dealer = "0";
            }
            requisicao.TipoBem = "AUTOMOVEIS";
            requisicao.CodigoRegional = sqlCab.CodRegionalBancovw.ToString();
            requisicao.PesoTabela = 0;
            // Each query returns only some of these keys. The null checks keep the request's own
            // Proposta, Negociacao or Sequencia when the selected row lacks that column.
            if (sqlCab.Proposta != null)
            {
                requisicao.Proposta = (int)sqlCab.Proposta;
            }
            if (sqlCab.Negociacao != null)
            {
                requisicao.Negociacao = (int)sqlCab.Negociacao;
            }
            if (sqlCab.Sequencia != null)
            {
                requisicao.Sequencia = (int)sqlCab.Sequencia;
            }

            if (sqlCab.Sequencia != null)
            {
                requisicao.Sequencia = (int)sqlCab.Sequencia;
            }

            // The proposal query has no PerEntrada, so that path computes the percentage from the
            // request's ValorEntrada and the financing value. For example, 20000 / 80000 * 100 =
            // 25, then rounded through RoundToCNP with -2.
            if (sqlCab.PerEntrada != null)
            {
                requisicao.PorcentagemEntrada = (double)sqlCab.PerEntrada;
            }
            else
            {
                requisicao.PorcentagemEntrada = CNPUtils.RoundToCNP((((double)requisicao.ValorEntrada / (double)requisicao.ValorFinanciamento) * 100), -2);
            }

            try
            {
                // Timeout -1 leaves the call without a client-side time limit, so a stalled
                // service blocks this method.
                var clientBancoVW = new RestClient(UrlBancoVW + "gravarSimulacaoCompleto");
                clientBancoVW.Timeout = -1;
                RestRequest requestBancoVW = new RestRequest(Method.POST);
                requestBancoVW.AddHeader("Content-Type", "application/json");
                // The whole prepared request is serialized as the JSON body, including Chave and
                // IdSimulacao.
                var bodyBancoVW = JsonConvert.SerializeObject(requisicao);
                requestBancoVW.AddParameter("application/json", bodyBancoVW, ParameterType.RequestBody);
                IRestResponse respBancoVW = clientBancoVW.Execute(requestBancoVW);

                // The response body becomes the returned object. A deserialization failure jumps
                // to the catch and skips the database update.
                resposta = JsonConvert.DeserializeObject<GravarSimulacaoResposta>(respBancoVW.Content);

                // The id written is requisicao.IdSimulacao, the value that was sent. It goes to
                // the same row the first query read.
                if (!proposta)
                {
                    sql = @"update VEI_FORMACAO set ID_BANCOVW = :IdSimulacao
                       where SEQUENCIA = :Sequencia";
                }
                else
                {
                    sql = @" update VEI_NEGOCIACAO set ID_BANCOVW = :IdSimulacao
                        where EMPRESA = :empresa
                          and REVENDA = :revenda
                          and PROPOSTA = :Proposta
                          and NEGOCIACAO = :Negociacao";
                }

                DbContext.Execute(sql, new { empresa, revenda, requisicao.IdSimulacao, requisicao.Sequencia, requisicao.Proposta, requisicao.Negociacao });

                // The key joins the service's simulation id and the random key as "id/key",
                // encodes it as UTF-8, then as Base64. For example, id 123 with key 45678 gives
                // "MTIzLzQ1Njc4".
                byte[] idSimulacaoBytes = System.Text.Encoding.UTF8.GetBytes(resposta.IdSimulacao + "/" + requisicao.Chave);
                resposta.Chave = System.Convert.ToBase64String(idSimulacaoBytes);
            }
            catch (Exception ex)
            {
                // A failure in the call, the parsing or the update is reported as error 7059 with
                // the exception message, replacing any earlier messages.
                resposta.Resposta.Erro = 7059;
                resposta.Resposta.Mensagens = new List<string>();
                resposta.Resposta.Mensagens.Add("[Erro 7059] " + ex.Message);
            }

            return resposta;
        }
        /// <summary>
        /// Posts the load request, then writes the returned values into VEI_FORMACAO (proposta
        /// false) or VEI_NEGOCIACAO (proposta true). financeira is both the lender stored on the
        /// row and the FAT_FINANCEIRA client whose plus rule is read. Only the HTTP part is inside
        /// the try; the database steps run afterwards with whatever resposta holds.
        /// </summary>
        public CarregarSimulacaoResposta CarregarSimulacao(CarregarSimulacao requisicao, string financeira, bool proposta = false)
        {
            CarregarSimulacaoResposta resposta = new CarregarSimulacaoResposta();
            try
            {
                var clientBancoVW = new RestClient(UrlBancoVW + "carregarSimulacao");
                clientBancoVW.Timeout = -1;
                RestRequest requestBancoVW = new RestRequest(Method.POST);
                requestBancoVW.AddHeader("Content-Type", "application/json");
                var bodyBancoVW = JsonConvert.SerializeObject(requisicao);
                requestBancoVW.AddParameter("application/json", bodyBancoVW, ParameterType.RequestBody);
                IRestResponse respBancoVW = clientBancoVW.Execute(requestBancoVW);

                resposta = JsonConvert.DeserializeObject<CarregarSimulacaoResposta>(respBancoVW.Content);

            }
            catch (Exception ex)
            {
                resposta.Resposta.Erro = 7059;
                resposta.Resposta.Mensagens = new List<string>();
                resposta.Resposta.Mensagens.Add("[Erro 7059] " + ex.Message);
            }

            // The row keys come from the response: CodigoFilial, split at its first dot, gives
            // empresa and revenda.
            string empresa, revenda;

            empresa = MelveLin.Utils.CNPComponentes.CNPUtils.Copy(resposta.Filial.CodigoFilial, 0, (resposta.Filial.CodigoFilial.IndexOf(".")));
            revenda = MelveLin.Utils.CNPComponentes.CNPUtils.Copy(resposta.Filial.CodigoFilial, (resposta.Filial.CodigoFilial.IndexOf(".") + 1), resposta.Filial.CodigoFilial.Length);

            if (!proposta)
            {
                string sql = @"select VF.EMPRESA Empresa, 
                            VF.REVENDA Revenda, 
                            VF.SEQUENCIA Sequencia, 
                            VF.MODELO Modelo, 
                            VF.SALDO_FINANCIAR SaldoFinanciar, 
                            VF.VAL_ENTRADA ValEntrada,  
                            VF.PER_ENTRADA PerEntrada, 
                            VF.TAXA_FINANC TaxaFinanc, 
                            VF.PRAZO Prazo, 
                            VF.VAL_PARCELAS ValParcelas, 
                            VF.FINANCEIRA Financeira, 
                            VF.VAL_PLUS_FIN ValPlusFin 
                       from VEI_FORMACAO VF 
                      where SEQUENCIA = :Sequencia";

                // resposta itself is the parameter source, so :Sequencia binds the response's
                // Sequencia.
                var auxVeiFormacao = DbContext.Obter<VeiFormacaoModel>(sql, resposta);

                // Entry and financing values are replaced only when the row already had a value,
                // so null columns stay null.
                if (auxVeiFormacao.ValEntrada != null)
                {
                    auxVeiFormacao.ValEntrada = resposta.ValorEntrada.ToString().ToDecimal();
                }
                if (auxVeiFormacao.SaldoFinanciar != null)
                {
                    auxVeiFormacao.SaldoFinanciar = resposta.ValorFinanciamento.ToString().ToDecimal();
                }

                // Rate, term, installment and lender are always overwritten with the response
                // values and the financeira argument.
                auxVeiFormacao.TaxaFinanc = resposta.TaxaFinanciamento;
                auxVeiFormacao.Prazo = resposta.Prazo;
                auxVeiFormacao.ValParcelas = resposta.ValorParcela.ToString().ToDecimal();
                auxVeiFormacao.Financeira = financeira.ToInt();

                // The plus value is recomputed only when the response has a positive installment;
                // otherwise ValPlusFin keeps the value read from the row.
                if (resposta.ValorParcela > 0)
                {
                    sql = @" select FF.REGRA_PLUS, FF.VAL_PLUS from FAT_FINANCEIRA FF 
                        where FF.CLIENTE = :financeira";
                    var regraPlus = DbContext.Obter<CarregaSimulacaoConsulta>(sql, new { financeira });

                    // Rule 80 stores VAL_PLUS as a fixed amount. Any other rule takes a percentage
                    // of the financed value: 50000 financed, PesoTabela 2 and VAL_PLUS 50 give
                    // 50000 × (0.02 × 50 / 100) = 500.
                    if ((int?)regraPlus.RegraPlus == 80)
                    {
                        auxVeiFormacao.ValPlusFin = regraPlus.ValPlus;
                    }
                    else
                    {
                        auxVeiFormacao.ValPlusFin = resposta.ValorFinanciamento.ToString().ToDecimal() * ((resposta.PesoTabela.ToString().ToDecimal() / 100) * regraPlus.ValPlus / 100);
                    }
                }

                // PerEntrada is written back unchanged from the row read above.
                sql = @"UPDATE VEI_FORMACAO SET
                            SALDO_FINANCIAR = :SaldoFinanciar, 
                            VAL_ENTRADA = :ValEntrada, 
                            PER_ENTRADA = :PerEntrada, 
                            TAXA_FINANC = :TaxaFinanc, 
                            PRAZO = :Prazo, 
                            VAL_PARCELAS = :ValParcelas, 
                            FINANCEIRA = :Financeira, 
                            VAL_PLUS_FIN = :ValPlusFin 
                       WHERE SEQUENCIA = :Sequencia";
                DbContext.Execute(sql, new { auxVeiFormacao.SaldoFinanciar, auxVeiFormacao.ValEntrada, auxVeiFormacao.PerEntrada, auxVeiFormacao.TaxaFinanc, auxVeiFormacao.Prazo, auxVeiFormacao.ValParcelas, auxVeiFormacao.Financeira, auxVeiFormacao.ValPlusFin, resposta.Sequencia });
            }
            else
            {
                // The negotiation is found by the empresa and revenda taken from the response's
                // CodigoFilial, plus the response's Proposta and Negociacao.
                string sql = @" select VN.EMPRESA Empresa, 
                            VN.REVENDA Revenda, 
                            VN.PROPOSTA Proposta, 
                            VN.NEGOCIACAO Negociacao, 
                            VN.VAL_FINANCIADO ValFinanciado, 
                            VN.TAXA_FINANC TaxaFinanc, 
                            VN.QTD_PARCELAS QtdParcelas, 
                            VN.VAL_PARCELAS ValParcelas, 
                            VN.FINANCEIRA Financeira, 
                            VN.VAL_PLUS_FIN ValPlusFin
                       from VEI_NEGOCIACAO VN 
                      where VN.EMPRESA = :empresa
                        and VN.REVENDA = :revenda
                        and VN.PROPOSTA = :Proposta
                        and VN.NEGOCIACAO = :Negociacao ";

                var auxVeiNegociacao = DbContext.Obter<VeiNegociacaoModel>(sql, new { empresa, revenda, resposta.Proposta, resposta.Negociacao });

                // As in the formação path, financed value and installment count are replaced only
                // when the row already had them. Rate, installment value and lender are always
                // replaced.
                if (auxVeiNegociacao.ValFinanciado != null)
                {
                    auxVeiNegociacao.ValFinanciado = resposta.ValorFinanciamento.ToString().ToDecimal();
                }
                auxVeiNegociacao.TaxaFinanc = resposta.TaxaFinanciamento;

                if (auxVeiNegociacao.QtdParcelas != null)
                {
                    auxVeiNegociacao.QtdParcelas = resposta.Prazo;
                }
                auxVeiNegociacao.ValParcelas = resposta.ValorParcela.ToString().ToDecimal();
                auxVeiNegociacao.Financeira = financeira.ToInt();

                if (resposta.ValorParcela > 0)
                {
                    sql = @" select FF.REGRA_PLUS, FF.VAL_PLUS from FAT_FINANCEIRA FF 
                        where FF.CLIENTE = :financeira";
                    var regraPlus = DbContext.Obter<CarregaSimulacaoConsulta>(sql, new { financeira });

                    // Same plus rule as the formação path: 80 means a fixed VAL_PLUS, otherwise a
                    // percentage of the financed value weighted by PesoTabela.
                    if ((int?)regraPlus.RegraPlus == 80)
                    {
                        auxVeiNegociacao.ValPlusFin = regraPlus.ValPlus;
                    }
                    else
                    {
                        auxVeiNegociacao.ValPlusFin = resposta.ValorFinanciamento.ToString().ToDecimal() * ((resposta.PesoTabela.ToString().ToDecimal() / 100) * regraPlus.ValPlus / 100);
                    }
                }

                sql = @"UPDATE VEI_NEGOCIACAO SET
                            VAL_FINANCIADO = :ValFinanciado, 
                            TAXA_FINANC = :TaxaFinanc, 
                            QTD_PARCELAS = :QtdParcelas, 
                            VAL_PARCELAS = :ValParcelas, 
                            FINANCEIRA = :Financeira, 
                            VAL_PLUS_FIN = :ValPlusFin  
                    where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and PROPOSTA = :Proposta
                        and NEGOCIACAO = :Negociacao ";
                // The loaded model is the parameter object, so the WHERE keys come from the row
                // that was read.
                DbContext.Execute(sql, auxVeiNegociacao);
            }

            return resposta;
        }
    }
}
