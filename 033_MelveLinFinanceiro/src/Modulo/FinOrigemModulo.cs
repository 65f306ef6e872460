/*
 * Reads and maintains the FIN_ORIGEM table of financial origins, keyed by EMPRESA, REVENDA and
 * ORIGEM. Several methods build a SelRegistro picker: they set its SQL text, columns, key fields,
 * separators and preselected keys, call execute and return the object. Two others pass base SQL to
 * SQLPaginacao for paged lists. The insert, update and read methods share the column-to-property
 * mapping of FinOrigemModel. Some lookups first replace the revenda with its accounting
 * integration revenda through GerRevendaModulo, and ValidaOrigem also reads a FinParametroModulo
 * flag to choose between two checks.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils;
using System.Data;
using MelveLin.Utils.Model;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Financeiro.Modulo
{
    public class FinOrigemModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Empresa and Revenda are instance properties; ValidaOrigem has parameters with the same
        /// names, which hide these inside that method.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        /// <summary>
        /// Helper used only by GetDesOrigem to run its column/table/condition lookup.
        /// </summary>
        private readonly FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Result holder for GetDesOrigem; each call replaces it, and the last result stays on the
        /// instance after the call returns.
        /// </summary>
        private DataSet dataSet = new DataSet();

        /// <summary>
        /// Retorna origens da revenda passada como parâmetro
        /// utilizacao = renegociação III, retorna somente origens que possuem utilização III
        /// </summary>
        public SelRegistro SelecionarFinOrigem(int empresa, int revenda, string selecionada = "", bool fMultiplaEscolha = false, int Indice = 0, string utilizacao = "")
        {
            // Default query, used when no utilizacao is given: every origin of the empresa/revenda
            // pair, inactive ones included, ordered by code.
            string comandoCampos = $@"SELECT 
                                    ORIGEM, 
                                    DES_ORIGEM
                                FROM FIN_ORIGEM 
                                WHERE 
                                    EMPRESA = {empresa} 
                                    AND REVENDA = {revenda} ORDER BY ORIGEM";

            // With a utilizacao, the query becomes a UNION of two sets, both limited to active
            // origins (INATIVO_CONSULTAS null or 'N'). The first set covers revendas whose
            // NAO_USA_CONTABILIDADE is null or 'N'. It returns all their active origins, whatever
            // their utilization. The second set covers revendas marked 'S'. It keeps only origins
            // that have a FIN_UTILIZACAO_ORIGEM row for :Utilizacao. UNION drops duplicate rows,
            // and the final ORDER BY sorts the combined result. A revenda with any other flag
            // value matches neither branch.
            if (!String.IsNullOrEmpty(utilizacao))
            {
                comandoCampos = $@"SELECT 
                                distinct(FO.ORIGEM), 
                                FO.DES_ORIGEM
                            FROM FIN_ORIGEM FO, GER_REVENDA GE
                            WHERE FO.EMPRESA = {empresa} 
                                AND FO.REVENDA = {revenda}
                                AND coalesce(fo.inativo_consultas, 'N') = 'N'
                                AND GE.EMPRESA = FO.EMPRESA
                                AND GE.REVENDA = FO.REVENDA
                                AND COALESCE(GE.NAO_USA_CONTABILIDADE,'N') = 'N'
                            union
                            select distinct (o.origem),
                                            o.des_origem
                              from fin_origem o, ger_revenda ge
                             where o.empresa = {empresa} 
                             and o.revenda = {revenda}
                             and coalesce(o.inativo_consultas, 'N') = 'N'
                             and ge.EMPRESA = o.EMPRESA
                             and ge.REVENDA = o.REVENDA
                             and ge.NAO_USA_CONTABILIDADE = 'S'
                             and EXISTS (SELECT 1
                                         FROM FIN_UTILIZACAO_ORIGEM fuo
                                         WHERE fuo.EMPRESA = o.EMPRESA
                                           and fuo.REVENDA = o.REVENDA
                                           and fuo.ORIGEM = o.ORIGEM
                                           and fuo.UTILIZACAO = :Utilizacao)                               
                                ORDER BY ORIGEM";
            }

            // Default picker: code and description are both columns and both key fields.
            // selecionada is passed through unchanged as the preselected keys.
            SelRegistro selRegistro = new SelRegistro
            {
                fMultiplaEscolha = fMultiplaEscolha,
                fCommandText = comandoCampos,
                fCampoChave = "Cód Origem;Descrição",
                Colunas = new[] { "Cód Origem", "Descrição" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = selecionada
            };

            // The :Utilizacao bind is set only in the branch whose SQL contains that placeholder.
            // The two conditions must stay identical, or the query would run with a missing or
            // unused parameter.
            if (!String.IsNullOrEmpty(utilizacao))
            {
                selRegistro.Parameters = new { Utilizacao = utilizacao };
            }

            // Indice adjusts the key and visible columns after the defaults are set. Any value
            // other than 1, 2 or 3, including the default 0, keeps the code;description key and
            // both columns.
            switch (Indice)
            {
                // Indice 1 shows only the code column and keys on it alone.
                case 1:
                    selRegistro.fCampoChave = "Cód Origem";
                    selRegistro.Colunas = new[] { "Cód Origem" };
                    break;
                // Indice 2 keeps both columns visible but keys only on the code.
                case 2:
                    selRegistro.fCampoChave = "Cód Origem";
                    break;
                // Indice 3 sets the same key as the default, so it changes nothing relative to 0.
                case 3:
                    selRegistro.fCampoChave = "Cód Origem;Descrição";
                    break;
            }

            // The picker runs its query here, so callers receive an object that has already been
            // executed.
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Lists every origin of every empresa and revenda, with no filter, for a multiple-choice
        /// picker whose key combines empresa, revenda and code.
        /// </summary>
        public SelRegistro SelecionarFinOrigemLiberada(string selecionada = "")
        {
            string comandoCampos = @"SELECT
	                                EMPRESA,
	                                REVENDA,
	                                ORIGEM,
	                                DES_ORIGEM
                                FROM
	                                FIN_ORIGEM
                                ORDER BY
	                                EMPRESA ,
	                                REVENDA ,
	                                ORIGEM";

            // Multiple choice is fixed to true here. The field separator is '.', whereas the first
            // SelecionarFinOrigem overload uses ';'. The selecionada text is passed through
            // unchanged as fSelecionados.
            SelRegistro selRegistro = new SelRegistro
            {
                fMultiplaEscolha = true,
                fCommandText = comandoCampos,
                fCampoChave = "Empresa;Revenda;Cód Origem",
                Colunas = new[] { "Empresa", "Revenda", "Cód Origem", "Descrição" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fSelecionados = selecionada
            };

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Returns an empty string when the origin is accepted and an error message otherwise.
        /// Callers must therefore test for emptiness, not for null or an exception. The revenda
        /// parameter is local, so reassigning it below does not touch the Revenda property.
        /// </summary>
        public string ValidaOrigem(int Empresa, int Revenda, int Origem, string Utilizacao, string Tipo)
        {
            // The 'S' flag from the financial parameters selects the direct check on FIN_ORIGEM.
            // Any other value falls through to the cross-reference check.
            var permitirOrigemNaoMapeada = new FinParametroModulo().RetornaPermitirOrigemNaoMapeada(Empresa, Revenda);

            string esquema = "";
            if (permitirOrigemNaoMapeada == 'S')
            {
                // Direct check: the origin must exist in the given revenda itself (no integration
                // mapping), have UTILIZACAO 'B' and be active.
                esquema = @"SELECT ORIGEM
                          FROM FIN_ORIGEM
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND ORIGEM = :Origem
                            AND UTILIZACAO = 'B'
                            AND COALESCE(INATIVO_CONSULTAS, 'N') = 'N'";

                // The scalar is the ORIGEM value the query selects, not a row count. With no row
                // it is null and becomes 0, so any result of 0 or less is treated as not found.
                int countL = DbContext.ObterScalar<int?>(esquema, new { Empresa, Revenda, Origem }) ?? 0;

                if (countL <= 0)
                {
                    return "Origem Inválida! Verifique a 'Utilização' no cadastro de origem. (Menu: Financeiro> Cadastros> Origens Pagamentos)";
                }
                else
                {
                    return "";
                }
            }
            // Before the cross-reference check, the revenda becomes its accounting integration
            // revenda when one is configured. For example, revenda 3 mapped to 1 is checked as 1,
            // and a null mapping keeps 3.
            int? revendaMovtoCtb = new GerRevendaModulo().RevendaIntegracaoContabil(Empresa, Revenda);
            Revenda = revendaMovtoCtb ?? Revenda;

            // Cross-reference check: the origin must be active in FIN_ORIGEM and have a
            // FIN_REFCRUZADA row of type 'BC' for the same empresa, revenda and origin.
            esquema = @"SELECT O.ORIGEM
                            FROM FIN_ORIGEM O,
                                 FIN_REFCRUZADA R
                           WHERE R.EMPRESA = :Empresa
                             AND R.REVENDA = :Revenda
                             AND O.ORIGEM = :Origem
                             AND R.TIPO    = 'BC'
                             AND R.EMPRESA = O.EMPRESA
                             AND R.REVENDA = O.REVENDA
                             AND R.ORIGEM  = O.ORIGEM
                             AND COALESCE(O.INATIVO_CONSULTAS, 'N') = 'N'";

            // As above, a missing row yields 0 through the null-coalescing fallback and returns
            // the 2188 message.
            int count = DbContext.ObterScalar<int?>(esquema, new { Empresa, Revenda, Origem }) ?? 0;

            if (count <= 0)
            {
                return "[Erro 2188] Origem inválida. Referência cruzada não encontrada.";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the description of one origin, or null when no row matches. The parameter order
        /// here (origin first) differs from the other methods.
        /// </summary>
        public string GetDesOrigem(int Origem, int Empresa, int Revenda)
        {
            // The condition string carries both the key filter and an ORDER BY, and
            // FuncoesGerais.BuscaParametros receives it as the where part. The result is stored in
            // the shared dataSet field.
            dataSet = funcoes.BuscaParametros(new String[] { "DES_ORIGEM" }, "FIN_ORIGEM", new string[] { $" EMPRESA = {Empresa} and REVENDA = {Revenda} and ORIGEM = {Origem} order by ORIGEM" });

            // Only the first table and its first row are read. Tables[0] is assumed to exist, even
            // when the query returns no rows.
            if (dataSet.Tables[0].Rows.Count > 0)
                return dataSet.Tables[0].Rows[0]["DES_ORIGEM"].ToString();
            return null;
        }

        /// <summary>
        /// Loads all origins of an empresa/revenda as fully mapped FinOrigemModel objects. It
        /// appends its WHERE and ORDER BY to the column list from GetSelect.
        /// </summary>
        public FinOrigemModel[] GetFinOrigem(int empresa, int revenda)
        {
            string esquema = this.GetSelect() + $@" where EMPRESA = {empresa} and REVENDA = {revenda} order by ORIGEM ";

            return Conexao.GetInstance().ObterLista<FinOrigemModel>(esquema, true).ToArray();
        }
        /// <summary>
        /// Inserts one origin from a FinOrigemModel. Each :Name placeholder is filled from the
        /// model property of that name; for example, :Codigo feeds ORIGEM and :Descricao feeds
        /// DES_ORIGEM.
        /// </summary>
        public void PostFinOrigem(FinOrigemModel model)
        {
            // The column list and the values list are matched by position. A column added here
            // needs its placeholder in the same position, its SET entry in PutFinOrigem and its
            // alias in GetSelect, or those paths will fail or lose data.
            string esquema = @"insert into FIN_ORIGEM 
                                (EMPRESA, REVENDA, ORIGEM, DES_ORIGEM, TIPO_ORIGEM , REVENDA_INTEGRACAO, CONTA_VALOR, CONTA_HOLD_BACK, CONTA_CONTRIBUICAO, CONTA_BONUS,
                                 CONTA_FLOOR_PLAN, CONTA_DESCONTO, CONTA_ACRESCIMO, CONTA_MULTA, CONTA_DESPESA, UTILIZACAO, CONTA_IRRF, CONTA_PIS_RETIDO, CONTA_COFINS_RETIDO,
                                 CONTA_CSLL, CONTA_INSS_RETIDO, CONTA_ISSQN_RETIDO, CONSIDERAR_VAL_HOLD_BACK, CONSIDERAR_VAL_FLOOR_PLAN, RATEIO_VALOR, RATEIO_INSS_RETIDO, 
                                 RATEIO_PIS_RETIDO, RATEIO_COFINS_RETIDO, RATEIO_CSLL, RATEIO_IRRF, RATEIO_ISSQN_RETIDO, CONTA_DEBITO_PIS, CONTA_CREDITO_PIS, CONTA_DEBITO_COFINS,
                                 CONTA_CREDITO_COFINS, CONTA_DEBITO_ICMS, CONTA_CREDITO_ICMS, CONTA_DEBITO_ISSQN, CONTA_CREDITO_ISSQN, TRANSPORTAR_VAL_HOLD_BACK, 
                                 TRANSPORTAR_VAL_FLOOR_PLAN, INTEGRA_PGTO_REV_ORIGEM, CONTA_TRANSITORIA_FILIAL, HISTORICO_PADRAO, CONTA_ICMS_REDUZIDO, CONTA_ICMS_REDUZIDO_CR,
                                 CONTA_ICMS_RETIDO, TRANSPORTAR_VAL_CONTRIBUICAO, CONSIDERAR_VAL_CONTRIBUICAO, PERC_ALERTA, PERC_BLOQUEIO, USUARIO_ALERTA, MARCAS_VALIDAS,
                                 UTILIZACAO_ORIGEM, VEICULO_ESTOQUE, VEICULO_VENDIDO, VEICULO_TRANSFERIDO, CAIXA_ORIGEM_PAGTO, BANCO_ORIGEM_PAGTO, CONTA_CONTRIB_RETIDAS,
                                 RATEIO_CONTRIB_RETIDAS, CLIENTE_FORNECEDOR, INATIVO_CONSULTAS, CONTA_PARTIDA_PIS_RETIDO, CONTA_PARTIDA_COFINS_RETIDO, CONTA_PARTIDA_CSLL, 
                                 CONTA_PARTIDA_ICMS_RETIDO, CONTA_SOMA_MEI, RATEIO_SOMA_MEI, CONTA_PARTIDA_SOMA_MEI, CONTA_CARTORIO, SOLICITA_APROVACAO_ORIGEM, UTILIZA_ANALISE_CREDITAL,
                                 OBRIGAR_VAL_ISS_RETIDO, OBRIGAR_VAL_PIS_ST, OBRIGAR_VAL_COFINS_ST, OBRIGAR_VAL_IRRF, OBRIGAR_VAL_CSLL, OBRIGAR_VAL_INSS_RETIDO, DEPART_OBRIG_PISCOFINS,
                                 PCT_PIS_ORIGEM, PCT_COFINS_ORIGEM, GERAR_PREVISAO_PAGAR, CONTA_ICMS_RETIDO_REC, RATEIO_CONTA_ICMS_RETIDO_REC, CONTA_PARTIDA_ICMS_RETIDO_REC,
                                 CONTA_INSS_RETIDO_EMPRESA, RATEIO_INSS_RETIDO_EMPRESA, CONTA_PARTIDA_INSS_RET_EMPR, HIST_VALOR, HIST_HOLD_BACK, HIST_CONTRIBUICAO, HIST_BONUS, HIST_FLOOR_PLAN,
                                 HIST_DESCONTO, HIST_ACRESCIMO, HIST_MULTA, HIST_DESPESA, HIST_IRRF, HIST_PIS_RETIDO, HIST_COFINS_RETIDO, HIST_CSLL, HIST_INSS_RETIDO, HIST_ISSQN_RETIDO,
                                 HIST_DEBITO_PIS, HIST_CREDITO_PIS, HIST_DEBITO_COFINS, HIST_CREDITO_COFINS, HIST_DEBITO_ICMS, HIST_CREDITO_ICMS, HIST_DEBITO_ISSQN, HIST_CREDITO_ISSQN,
                                 HIST_TRANSITORIA_FILIAL, HIST_ICMS_REDUZIDO, HIST_ICMS_REDUZIDO_CR, HIST_ICMS_RETIDO, HIST_CONTRIB_RETIDAS, HIST_PARTIDA_PIS_RETIDO, HIST_PARTIDA_COFINS_RETIDO,
                                 HIST_PARTIDA_CSLL, HIST_PARTIDA_ICMS_RETIDO, HIST_SOMA_MEI, HIST_PARTIDA_SOMA_MEI, HIST_CARTORIO, HIST_ICMS_RETIDO_REC, HIST_PARTIDA_ICMS_RETIDO_REC,
                                 HIST_INSS_RETIDO_EMPRESA ,HIST_PARTIDA_INSS_RET_EMPR)
                        values (:Empresa, :Revenda, :Codigo, :Descricao, :TipoOrigem, :RevendaIntegracao, :ContaValor, :ContaHoldBack, :ContaContribuicao, :ContaBonus,
                                :ContaFloorPlan, :ContaDesconto, :ContaAcrescimo, :ContaMulta, :ContaDespesas, :Utilizacao, :ContaIRRF, :ContaPisRetido, :ContaConfinsRetido, 
                                :ContaCSLL, :ContaINSSRetido, :ContaISSQNRetido, :ConsiderarValorHoldBack, :ConsiderarValorFloorPlan, :RateioValor, :RateioINSSRetido,
                                :RateioPISRetido, :RateioCofinsRetido, :RateioCSLL, :RateioIRRF, :RateioISSQNRetido, :ContaDebitoPis, :ContaCreditoPis,:ContaDebitoCofins,                              
                                :ContaCreditoCofins, :ContaDebitoICMS, :ContaCreditoICMS, :ContaDebitoISSQN, :ContaCreditoISSQN, :TransportarValorHoldBack, 
                                :TransportarValorFloorPlan, :IntegraPagamentoRevOrigem, :ContaTransitoriaFilial, :HistoricoPadrao,:ContaICMSReduzido, :ContaICMSReduzidoCR,                            
                                :ContaICMSRetido, :TransportarValorContribuicao, :ConsiderarValorContribuicao, :PercentualAlerta, :PercentualBloqueio, :UsuarioAlerta, :MarcasValidas,
                                :UtilizacaoOrigem, :VeiculoEstoque, :VeiculoVendido, :VeiculoTransferido, :CaixaOrigemPagamento, :BancoOrigemPagamento, :ContaContribRetidas,
                                :RateioContribRetidas, :ClienteFornecedor, :InativoConsultas, :ContaPartidaPisRetido, :ContaPartidaCofinsRetido, :ContaPartidaCSLL,
                                :ContaPartidaICMSRetido, :ContaSomaMEI, :RateioSomaMEI, :ContaPartidaSomaMei, :ContaCartorio, :SolicitaAprovacaoOrigem, :UtilizaAnaliseCredital,
                                :ObrigarValISSRetido, :ObrigarValPisST, :ObrigarValCofinsST, :ObrigarValIRRF, :ObrigarValCSLL, :ObrigarValINSSRetido, :DepartObrigPisCofins, 
                                :PCTPisOrigem, :PCTCofinsOrigem, :GerarPrevisaoPagar, :ContaICMSRetidoRec, :RateioContaICMSRetidoRec, :ContaPartidaICMSRetidoRec,
                                :ContaINSSRetidoEmpresa, :RateioINSSRetidoEmpresa, :ContaPartidaINSSRetEmpresa, :HistValor, :HistHoldBack, :HistContribuicao, :HistBonus,:HistFloorPlan, 
                                :HistDesconto, :HistAcrescimo, :HistMulta, :HistDespesas, :HistIRRF, :HistPisRetido, :HistCofinsRetido, :HistCSLL, :HistINSSRetido, :HistISSQNRetido,
                                :HistDebitoPis, :HistCreditoPis, :HistDebitoCofins, :HistCreditoCofins, :HistDebitoICMS, :HistCreditoICMS, :HistDebitoISSQN, :HistCreditoISSQN, 
                                :HistTransitoriaFilial, :HistICMSReduzido, :HistICMSReduzidoCR, :HistICMSRetido, :HistContribRetidas, :HistPartidaPisRetido, :HistPartidaCofinsRetido, 
                                :HistPartidaCSLL, :HistPartidaICMSRetido, :HistSomaMEI, :HistPartidaSomaMEI, :HistCartorio, :HistICMSRetidoRec,:HistPartidaICMSRetidoRec,
                                :HistINSSRetidoEmpresa, :HistPartidaINSSRetEmpresa)";
            Conexao.GetInstance().Execute<FinOrigemModel>(esquema, model);
        }

        /// <summary>
        /// Overwrites every column of one origin with the model's values. The row is located by the
        /// separate empresa, revenda and origem arguments, not by the model.
        /// </summary>
        public void PutFinOrigem(FinOrigemModel model, int empresa, int revenda, int origem)
        {
            // EMPRESA, REVENDA and ORIGEM are also set from the model, so the update can move the
            // row to a new key. For example, origem 5 with model.Codigo 7 turns row 5 into row 7.
            // Keep the model key equal to the arguments for an in-place edit.
            string esquema = $@"update FIN_ORIGEM set  
                            EMPRESA = :Empresa, REVENDA = :Revenda, ORIGEM = :Codigo, DES_ORIGEM = :Descricao, TIPO_ORIGEM = :TipoOrigem, REVENDA_INTEGRACAO = :RevendaIntegracao,
                            CONTA_VALOR = :ContaValor, CONTA_HOLD_BACK = :ContaHoldBack, CONTA_CONTRIBUICAO = :ContaContribuicao, CONTA_BONUS = :ContaBonus, CONTA_FLOOR_PLAN = :ContaFloorPlan,
                            CONTA_DESCONTO = :ContaDesconto, CONTA_ACRESCIMO = :ContaAcrescimo, CONTA_MULTA = :ContaMulta, CONTA_DESPESA = :ContaDespesas, UTILIZACAO = :Utilizacao,
                            CONTA_IRRF = :ContaIRRF, CONTA_PIS_RETIDO = :ContaPisRetido, CONTA_COFINS_RETIDO = :ContaConfinsRetido, CONTA_CSLL = :ContaCSLL, CONTA_INSS_RETIDO = :ContaINSSRetido,
                            CONTA_ISSQN_RETIDO = :ContaISSQNRetido, CONSIDERAR_VAL_HOLD_BACK = :ConsiderarValorHoldBack, CONSIDERAR_VAL_FLOOR_PLAN = :ConsiderarValorFloorPlan, RATEIO_VALOR = :RateioValor,
                            RATEIO_INSS_RETIDO = :RateioINSSRetido, RATEIO_PIS_RETIDO = :RateioPISRetido, RATEIO_COFINS_RETIDO = :RateioCofinsRetido, RATEIO_CSLL = :RateioCSLL, RATEIO_IRRF = :RateioIRRF,
                            RATEIO_ISSQN_RETIDO = :RateioISSQNRetido, CONTA_DEBITO_PIS = :ContaDebitoPis, CONTA_CREDITO_PIS = :ContaCreditoPis, CONTA_DEBITO_COFINS = :ContaDebitoCofins,
                            CONTA_CREDITO_COFINS = :ContaCreditoCofins, CONTA_DEBITO_ICMS = :ContaDebitoICMS, CONTA_CREDITO_ICMS = :ContaCreditoICMS, CONTA_DEBITO_ISSQN = :ContaDebitoISSQN,
                            CONTA_CREDITO_ISSQN = :ContaCreditoISSQN, TRANSPORTAR_VAL_HOLD_BACK = :TransportarValorHoldBack, TRANSPORTAR_VAL_FLOOR_PLAN = :TransportarValorFloorPlan,
                            INTEGRA_PGTO_REV_ORIGEM = :IntegraPagamentoRevOrigem, CONTA_TRANSITORIA_FILIAL = :ContaTransitoriaFilial, HISTORICO_PADRAO = :HistoricoPadrao, CONTA_ICMS_REDUZIDO = :ContaICMSReduzido,
                            CONTA_ICMS_REDUZIDO_CR = :ContaICMSReduzidoCR, CONTA_ICMS_RETIDO = :ContaICMSRetido, TRANSPORTAR_VAL_CONTRIBUICAO = :TransportarValorContribuicao, CONSIDERAR_VAL_CONTRIBUICAO = :ConsiderarValorContribuicao,
                            PERC_ALERTA = :PercentualAlerta, PERC_BLOQUEIO = :PercentualBloqueio, USUARIO_ALERTA = :UsuarioAlerta, MARCAS_VALIDAS = :MarcasValidas, UTILIZACAO_ORIGEM = :UtilizacaoOrigem,
                            VEICULO_ESTOQUE = :VeiculoEstoque, VEICULO_VENDIDO = :VeiculoVendido, VEICULO_TRANSFERIDO = :VeiculoTransferido, CAIXA_ORIGEM_PAGTO = :CaixaOrigemPagamento,
                            BANCO_ORIGEM_PAGTO = :BancoOrigemPagamento, CONTA_CONTRIB_RETIDAS = :ContaContribRetidas, RATEIO_CONTRIB_RETIDAS = :RateioContribRetidas, CLIENTE_FORNECEDOR = :ClienteFornecedor,
                            INATIVO_CONSULTAS = :InativoConsultas, CONTA_PARTIDA_PIS_RETIDO = :ContaPartidaPisRetido, CONTA_PARTIDA_COFINS_RETIDO = :ContaPartidaCofinsRetido, CONTA_PARTIDA_CSLL = :ContaPartidaCSLL,
                            CONTA_PARTIDA_ICMS_RETIDO = :ContaPartidaICMSRetido, CONTA_SOMA_MEI = :ContaSomaMEI, RATEIO_SOMA_MEI = :RateioSomaMEI, CONTA_PARTIDA_SOMA_MEI = :ContaPartidaSomaMei,
                            CONTA_CARTORIO = :ContaCartorio, SOLICITA_APROVACAO_ORIGEM = :SolicitaAprovacaoOrigem, UTILIZA_ANALISE_CREDITAL = :UtilizaAnaliseCredital, OBRIGAR_VAL_ISS_RETIDO = :ObrigarValISSRetido,
                            OBRIGAR_VAL_PIS_ST = :ObrigarValPisST, OBRIGAR_VAL_COFINS_ST = :ObrigarValCofinsST, OBRIGAR_VAL_IRRF = :ObrigarValIRRF, OBRIGAR_VAL_CSLL = :ObrigarValCSLL,
                            OBRIGAR_VAL_INSS_RETIDO = :ObrigarValINSSRetido, DEPART_OBRIG_PISCOFINS = :DepartObrigPisCofins, PCT_PIS_ORIGEM = :PCTPisOrigem, PCT_COFINS_ORIGEM = :PCTCofinsOrigem,
                            GERAR_PREVISAO_PAGAR = :GerarPrevisaoPagar, CONTA_ICMS_RETIDO_REC = :ContaICMSRetidoRec, RATEIO_CONTA_ICMS_RETIDO_REC = :RateioContaICMSRetidoRec, CONTA_PARTIDA_ICMS_RETIDO_REC = :ContaPartidaICMSRetidoRec,
                            CONTA_INSS_RETIDO_EMPRESA = :ContaINSSRetidoEmpresa, RATEIO_INSS_RETIDO_EMPRESA = :RateioINSSRetidoEmpresa, CONTA_PARTIDA_INSS_RET_EMPR = :ContaPartidaINSSRetEmpresa,
                            HIST_VALOR = :HistValor, HIST_HOLD_BACK = :HistHoldBack, HIST_CONTRIBUICAO = :HistContribuicao, HIST_BONUS = :HistBonus, HIST_FLOOR_PLAN = :HistFloorPlan, HIST_DESCONTO = :HistDesconto,
                            HIST_ACRESCIMO = :HistAcrescimo, HIST_MULTA = :HistMulta, HIST_DESPESA = :HistDespesas, HIST_IRRF = :HistIRRF, HIST_PIS_RETIDO = :HistPisRetido, HIST_COFINS_RETIDO = :HistCofinsRetido,
                            HIST_CSLL = :HistCSLL, HIST_INSS_RETIDO = :HistINSSRetido, HIST_ISSQN_RETIDO = :HistISSQNRetido, HIST_DEBITO_PIS = :HistDebitoPis, HIST_CREDITO_PIS = :HistCreditoPis,
                            HIST_DEBITO_COFINS = :HistDebitoCofins, HIST_CREDITO_COFINS = :HistCreditoCofins, HIST_DEBITO_ICMS = :HistDebitoICMS, HIST_CREDITO_ICMS = :HistCreditoICMS, HIST_DEBITO_ISSQN = :HistDebitoISSQN,
                            HIST_CREDITO_ISSQN = :HistCreditoISSQN, HIST_TRANSITORIA_FILIAL = :HistTransitoriaFilial, HIST_ICMS_REDUZIDO = :HistICMSReduzido, HIST_ICMS_REDUZIDO_CR = :HistICMSReduzidoCR,
                            HIST_ICMS_RETIDO = :HistICMSRetido, HIST_CONTRIB_RETIDAS = :HistContribRetidas, HIST_PARTIDA_PIS_RETIDO = :HistPartidaPisRetido, HIST_PARTIDA_COFINS_RETIDO = :HistPartidaCofinsRetido,
                            HIST_PARTIDA_CSLL = :HistPartidaCSLL, HIST_PARTIDA_ICMS_RETIDO = :HistPartidaICMSRetido, HIST_SOMA_MEI = :HistSomaMEI, HIST_PARTIDA_SOMA_MEI = :HistPartidaSomaMEI,
                            HIST_CARTORIO = :HistCartorio, HIST_ICMS_RETIDO_REC = :HistICMSRetidoRec, HIST_PARTIDA_ICMS_RETIDO_REC = :HistPartidaICMSRetidoRec, HIST_INSS_RETIDO_EMPRESA = :HistINSSRetidoEmpresa,
                            HIST_PARTIDA_INSS_RET_EMPR = :HistPartidaINSSRetEmpresa                                                 
                            where EMPRESA = {empresa} and REVENDA = {revenda} and ORIGEM = {origem}";

            Conexao.GetInstance().Execute<FinOrigemModel>(esquema, model);
        }

        /// <summary>
        /// Removes one origin by its full key through ManipulasiData.
        /// </summary>
        public void DeleteFinOrigem(int empresa, int revenda, int origem)
        {
            string esquema = $@"delete from FIN_ORIGEM where EMPRESA = {empresa} and REVENDA = {revenda} and ORIGEM = {origem}";

            Conexao.GetInstance().ManipulasiData(esquema);
        }

        /// <summary>
        /// Shared SELECT of every FIN_ORIGEM column, aliased to FinOrigemModel property names. It
        /// ends at FROM, so callers append their own WHERE and ORDER BY. It is the read-side
        /// counterpart of the insert and update lists and must list the same columns.
        /// </summary>
        private string GetSelect()
        {
            return $@"  SELECT EMPRESA AS Empresa, REVENDA AS Revenda, ORIGEM AS Codigo, DES_ORIGEM AS Descricao, TIPO_ORIGEM AS TipoOrigem, REVENDA_INTEGRACAO AS RevendaIntegracao,
                        CONTA_VALOR AS ContaValor, CONTA_HOLD_BACK AS ContaHoldBack, CONTA_CONTRIBUICAO AS ContaContribuicao, CONTA_BONUS AS ContaBonus, CONTA_FLOOR_PLAN AS ContaFloorPlan,
                        CONTA_DESCONTO AS ContaDesconto, CONTA_ACRESCIMO AS ContaAcrescimo, CONTA_MULTA AS ContaMulta, CONTA_DESPESA AS ContaDespesas, UTILIZACAO AS Utilizacao,
                        CONTA_IRRF AS ContaIRRF, CONTA_PIS_RETIDO AS ContaPisRetido, CONTA_COFINS_RETIDO AS ContaConfinsRetido, CONTA_CSLL AS ContaCSLL, CONTA_INSS_RETIDO AS ContaINSSRetido,
                        CONTA_ISSQN_RETIDO AS ContaISSQNRetido, CONSIDERAR_VAL_HOLD_BACK AS ConsiderarValorHoldBack, CONSIDERAR_VAL_FLOOR_PLAN AS ConsiderarValorFloorPlan, RATEIO_VALOR AS RateioValor,
                        RATEIO_INSS_RETIDO AS RateioINSSRetido, RATEIO_PIS_RETIDO AS RateioPISRetido, RATEIO_COFINS_RETIDO AS RateioCofinsRetido, RATEIO_CSLL AS RateioCSLL, RATEIO_IRRF AS RateioIRRF,
                        RATEIO_ISSQN_RETIDO AS RateioISSQNRetido, CONTA_DEBITO_PIS AS ContaDebitoPis, CONTA_CREDITO_PIS AS ContaCreditoPis, CONTA_DEBITO_COFINS AS ContaDebitoCofins,
                        CONTA_CREDITO_COFINS AS ContaCreditoCofins, CONTA_DEBITO_ICMS AS ContaDebitoICMS, CONTA_CREDITO_ICMS AS ContaCreditoICMS, CONTA_DEBITO_ISSQN AS ContaDebitoISSQN,
                        CONTA_CREDITO_ISSQN AS ContaCreditoISSQN, TRANSPORTAR_VAL_HOLD_BACK AS TransportarValorHoldBack, TRANSPORTAR_VAL_FLOOR_PLAN AS TransportarValorFloorPlan,
                        INTEGRA_PGTO_REV_ORIGEM AS IntegraPagamentoRevOrigem, CONTA_TRANSITORIA_FILIAL AS ContaTransitoriaFilial, HISTORICO_PADRAO AS HistoricoPadrao, CONTA_ICMS_REDUZIDO AS ContaICMSReduzido,
                        CONTA_ICMS_REDUZIDO_CR AS ContaICMSReduzidoCR, CONTA_ICMS_RETIDO AS ContaICMSRetido, TRANSPORTAR_VAL_CONTRIBUICAO AS TransportarValorContribuicao, CONSIDERAR_VAL_CONTRIBUICAO AS ConsiderarValorContribuicao,
                        PERC_ALERTA AS PercentualAlerta, PERC_BLOQUEIO AS PercentualBloqueio, USUARIO_ALERTA AS UsuarioAlerta, MARCAS_VALIDAS AS MarcasValidas, UTILIZACAO_ORIGEM AS UtilizacaoOrigem,
                        VEICULO_ESTOQUE AS VeiculoEstoque, VEICULO_VENDIDO AS VeiculoVendido, VEICULO_TRANSFERIDO AS VeiculoTransferido, CAIXA_ORIGEM_PAGTO AS CaixaOrigemPagamento,
                        BANCO_ORIGEM_PAGTO AS BancoOrigemPagamento, CONTA_CONTRIB_RETIDAS AS ContaContribRetidas, RATEIO_CONTRIB_RETIDAS AS RateioContribRetidas, CLIENTE_FORNECEDOR AS ClienteFornecedor,
                        INATIVO_CONSULTAS AS InativoConsultas, CONTA_PARTIDA_PIS_RETIDO AS ContaPartidaPisRetido, CONTA_PARTIDA_COFINS_RETIDO AS ContaPartidaCofinsRetido, CONTA_PARTIDA_CSLL AS ContaPartidaCSLL,
                        CONTA_PARTIDA_ICMS_RETIDO AS ContaPartidaICMSRetido, CONTA_SOMA_MEI AS ContaSomaMEI, RATEIO_SOMA_MEI AS RateioSomaMEI, CONTA_PARTIDA_SOMA_MEI AS ContaPartidaSomaMei,
                        CONTA_CARTORIO AS ContaCartorio, SOLICITA_APROVACAO_ORIGEM AS SolicitaAprovacaoOrigem, UTILIZA_ANALISE_CREDITAL AS UtilizaAnaliseCredital, OBRIGAR_VAL_ISS_RETIDO AS ObrigarValISSRetido,
                        OBRIGAR_VAL_PIS_ST AS ObrigarValPisST, OBRIGAR_VAL_COFINS_ST AS ObrigarValCofinsST, OBRIGAR_VAL_IRRF AS ObrigarValIRRF, OBRIGAR_VAL_CSLL AS ObrigarValCSLL,
                        OBRIGAR_VAL_INSS_RETIDO AS ObrigarValINSSRetido, DEPART_OBRIG_PISCOFINS AS DepartObrigPisCofins, PCT_PIS_ORIGEM AS PCTPisOrigem, PCT_COFINS_ORIGEM AS PCTCofinsOrigem,
                        GERAR_PREVISAO_PAGAR AS GerarPrevisaoPagar, CONTA_ICMS_RETIDO_REC AS ContaICMSRetidoRec, RATEIO_CONTA_ICMS_RETIDO_REC AS RateioContaICMSRetidoRec, CONTA_PARTIDA_ICMS_RETIDO_REC AS ContaPartidaICMSRetidoRec,
                        CONTA_INSS_RETIDO_EMPRESA AS ContaINSSRetidoEmpresa, RATEIO_INSS_RETIDO_EMPRESA AS RateioINSSRetidoEmpresa, CONTA_PARTIDA_INSS_RET_EMPR AS ContaPartidaINSSRetEmpresa,
                        HIST_VALOR AS HistValor, HIST_HOLD_BACK AS HistHoldBack, HIST_CONTRIBUICAO AS HistContribuicao, HIST_BONUS AS HistBonus, HIST_FLOOR_PLAN AS HistFloorPlan, HIST_DESCONTO AS HistDesconto,
                        HIST_ACRESCIMO AS HistAcrescimo, HIST_MULTA AS HistMulta, HIST_DESPESA AS HistDespesas, HIST_IRRF AS HistIRRF, HIST_PIS_RETIDO AS HistPisRetido, HIST_COFINS_RETIDO AS HistCofinsRetido,
                        HIST_CSLL AS HistCSLL, HIST_INSS_RETIDO AS HistINSSRetido, HIST_ISSQN_RETIDO AS HistISSQNRetido, HIST_DEBITO_PIS AS HistDebitoPis, HIST_CREDITO_PIS AS HistCreditoPis,
                        HIST_DEBITO_COFINS AS HistDebitoCofins, HIST_CREDITO_COFINS AS HistCreditoCofins, HIST_DEBITO_ICMS AS HistDebitoICMS, HIST_CREDITO_ICMS AS HistCreditoICMS, HIST_DEBITO_ISSQN AS HistDebitoISSQN,
                        HIST_CREDITO_ISSQN AS HistCreditoISSQN, HIST_TRANSITORIA_FILIAL AS HistTransitoriaFilial, HIST_ICMS_REDUZIDO AS HistICMSReduzido, HIST_ICMS_REDUZIDO_CR AS HistICMSReduzidoCR,
                        HIST_ICMS_RETIDO AS HistICMSRetido, HIST_CONTRIB_RETIDAS AS HistContribRetidas, HIST_PARTIDA_PIS_RETIDO AS HistPartidaPisRetido, HIST_PARTIDA_COFINS_RETIDO AS HistPartidaCofinsRetido,
                        HIST_PARTIDA_CSLL AS HistPartidaCSLL, HIST_PARTIDA_ICMS_RETIDO AS HistPartidaICMSRetido, HIST_SOMA_MEI AS HistSomaMEI, HIST_PARTIDA_SOMA_MEI AS HistPartidaSomaMEI,
                        HIST_CARTORIO AS HistCartorio, HIST_ICMS_RETIDO_REC AS HistICMSRetidoRec, HIST_PARTIDA_ICMS_RETIDO_REC AS HistPartidaICMSRetidoRec, HIST_INSS_RETIDO_EMPRESA AS HistINSSRetidoEmpresa,
                        HIST_PARTIDA_INSS_RET_EMPR AS HistPartidaINSSRetEmpresa
			FROM FIN_ORIGEM";
        }

        /// <summary>
        /// Reports whether an origin row exists. It loads the full row through GetSelect and
        /// returns true when the mapped object is not null.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Origem)
        {
            var sql = GetSelect() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and ORIGEM = {Origem}";

            return Conexao.GetInstance().Obter<FinOrigemModel>(sql) != null;
        }

        /// <summary>
        /// Origens de pagamento de uma revenda
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroFinOrigemResult> SelRegistroFinOrigemPaginado(SQLPaginacaoRequest<SelRegistroFinOrigemFiltro, SQLPaginacaoDadosAdicionaisModel> request)
        {
            // Base query for the paged list. :Empresa and :Revenda are left for
            // SQLPaginationExecute to bind from the request, and that call also receives ORIGEM as
            // its ordering column.
            string sql = @"select EMPRESA,
                                REVENDA,
                                ORIGEM,
                                DES_ORIGEM DesOrigem
                           from FIN_ORIGEM
                          where EMPRESA = :Empresa
                            and REVENDA = :Revenda ";
            return new SQLPaginacao().SQLPaginationExecute<SelRegistroFinOrigemFiltro, SQLPaginacaoDadosAdicionaisModel, SelRegistroFinOrigemResult>(request, sql, true, "ORIGEM", false);
        }

        /// <summary>
        /// Returns the accounting integration revenda when GerRevendaModulo reports one, else the
        /// revenda given. For example, revenda 4 with no mapping returns 4.
        /// </summary>
        public int RevendaOrigem(int empresa, int revenda)
        {
            return new GerRevendaModulo().RevendaIntegracaoContabil(empresa, revenda) ?? revenda;
        }

        /// <summary>
        /// Single- or multiple-choice picker of code and description. The revenda is first mapped
        /// through RevendaOrigem. Unlike SelRegistroOrigemGenerico, its SQL has no ORDER BY.
        /// </summary>
        public SelRegistro SelRegistroOrigemPagamento(SelRegistroFinOrigemRequest pFiltro, bool multiplaEscolha = false)
        {
            var selecionarOrigem = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Código", "Descrição" },
                fCommandText = $@"select ORIGEM, DES_ORIGEM from FIN_ORIGEM WHERE EMPRESA = {pFiltro.Empresa}
                                            AND REVENDA = {RevendaOrigem(pFiltro.Empresa, pFiltro.Revenda)} ",
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados,
            };

            selecionarOrigem.execute();

            return selecionarOrigem;
        }

        /// <summary>
        /// Origens financeiras da empresa para a nota de entrada, na revenda de integração
        /// contábil quando há uma (como SelRegistroOrigemPagamento), ordenadas pelo código.
        /// </summary>
        public static SelRegistro SelRegistroOrigem(SelRegistroFinOrigemRequest pFiltro, bool multiplaEscolha = false)
        {
            // Static entry point: a fresh instance maps the revenda, then delegates to
            // SelRegistroOrigemGenerico. The generic method uses the mapped value as given and
            // adds the ordering by code.
            var modulo = new FinOrigemModulo();
            return modulo.SelRegistroOrigemGenerico(new SelRegistroFinOrigemRequest
            {
                Empresa = pFiltro.Empresa,
                Revenda = modulo.RevendaOrigem(pFiltro.Empresa, pFiltro.Revenda),
                Selecionados = pFiltro.Selecionados
            }, multiplaEscolha);
        }

        /// <summary>
        /// Verificar a Origem no contexto de Origem de Pagamento.
        /// </summary>
        /// <returns>Retorna a Origem</returns>
        public FinOrigemModel VerificarSeExisteOrigemPagamento(int empresa, int revenda, int origemPagamento)
        {
            string sql = $@"SELECT
	                          fo.ORIGEM AS Codigo,
	                          fo.DES_ORIGEM AS Descricao
                          FROM
	                          FIN_ORIGEM fo
                          WHERE
	                          fo.EMPRESA = :empresa
	                          AND fo.REVENDA = :revenda
	                          AND fo.ORIGEM = :origemPagamento";

            FinOrigemModel origemModel = DbContext.Obter<FinOrigemModel>(sql, new { empresa, revenda, origemPagamento });

            // A missing origin is reported by throwing BeltaroException with error 2949, never by
            // returning null. The message names the origin code and the empresa.revenda pair.
            if (origemModel == null)
            {
                throw new BeltaroException($"[Erro 2949] Origem de Pagamento não encontrada {origemPagamento} para EMPRESA.REVENDA [{empresa}.{revenda}] em [Financeiro -> Cadastros -> Origens Pagamentos]. Realize o cadastro da mesma!");
            }
            else
            {
                return origemModel;
            }
        }

        /// <summary>
        /// Paged list of active origins that have a 'BC' link, either in FIN_REFCRUZADA or, through
        /// tipo_titulo, in GER_REFERENCIA_FATOS. UNION merges the two sources, so an origin found
        /// in both appears once.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroFinOrigemResult> SelRegistroFinOrigemRefBCPaginado(SQLPaginacaoRequest<SelRegistroFinOrigemFiltro,
            SQLPaginacaoDadosAdicionaisModel> request)
        {
            // The revenda used here is the one in the request. No integration mapping is applied,
            // unlike the cross-reference check in ValidaOrigem.
            string sql = @"select distinct(o.origem) Origem, 
                               o.des_origem DesOrigem,
                               o.Empresa,
                               o.Revenda
                        from fin_origem o, fin_refcruzada r 
                        where r.empresa = :Empresa
                          and r.revenda = :Revenda 
                          and r.tipo = 'BC' 
                          and r.empresa = o.empresa 
                          and r.revenda = o.revenda 
                          and r.origem = o.origem 
                          and coalesce(o.inativo_consultas, 'N') = 'N'
 
                        union 

                        select distinct(o.origem) Origem, 
                               o.des_origem DesOrigem, 
                               o.Empresa, 
                               o.Revenda 
                        from fin_origem o, ger_referencia_fatos r 
                        where r.empresa = :Empresa
                          and r.revenda = :Revenda 
                          and r.tipo_titulo = 'BC' 
                          and r.empresa = o.empresa 
                          and r.revenda = o.revenda 
                          and r.origem = o.origem 
                          and coalesce(o.inativo_consultas, 'N') = 'N'
                        ";

            // Results are ordered by the DesOrigem alias rather than by code.
            return new SQLPaginacao().SQLPaginationExecute<SelRegistroFinOrigemFiltro, SQLPaginacaoDadosAdicionaisModel,
                SelRegistroFinOrigemResult>(request, sql, true, "DesOrigem", true);
        }

        /// <summary>
        /// Picker of code and description for exactly the empresa/revenda in the request, ordered
        /// by code. Any revenda mapping must be done by the caller, as SelRegistroOrigem does.
        /// </summary>
        public SelRegistro SelRegistroOrigemGenerico(SelRegistroFinOrigemRequest pFiltro, bool multiplaEscolha = false)
        {
            var selecionarOrigem = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Código", "Descrição" },
                fCommandText = $@"select ORIGEM, DES_ORIGEM from FIN_ORIGEM WHERE EMPRESA = {pFiltro.Empresa}
                                            AND REVENDA = {pFiltro.Revenda} order by ORIGEM ",
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados,
            };

            selecionarOrigem.execute();

            return selecionarOrigem;
        }

        /// <summary>
        /// Returns the DEPART_OBRIG_PISCOFINS value of each row matching the key, as strings.
        /// </summary>
        public List<string> RetornaListaDepartObrigPisCofins(int empresa, int revenda, int origem)
        {
            string sql = @" SELECT DEPART_OBRIG_PISCOFINS 
                       from FIN_ORIGEM 
                       where EMPRESA = :empresa
                       and   REVENDA = :revenda
                       and   ORIGEM = :origem ";

            return DbContext.ObterListaScalar<string>(sql, new { empresa, revenda, origem });
        }

        /// <summary>
        /// Picker keyed by empresa, revenda and origin code. request.TodasRevendas decides whether
        /// the list is limited to one empresa/revenda or covers every row of FIN_ORIGEM.
        /// </summary>
        public SelRegistro SelecionarFinOrigem(SelRegistroFinOrigemRevendasRequest request, bool fMultiplaEscolha = false)
        {
            string comandoCampos = @"SELECT
                                    EMPRESA,
                                    REVENDA,    
                                    ORIGEM, 
                                    DES_ORIGEM
                                FROM FIN_ORIGEM ";

            // Only 'S' removes the filter; any other value, including an unset one, keeps the
            // empresa/revenda restriction.
            if (request.TodasRevendas != 'S')
            {
                comandoCampos += @" WHERE 
                                    EMPRESA = :Empresa
                                    AND REVENDA = :Revenda ";
            }

            // Sorting is by origin code only. With all revendas listed, the same code from
            // different revendas appears side by side. For example, origin 1 of revenda 1 sits
            // next to origin 1 of revenda 2.
            comandoCampos += " ORDER BY ORIGEM ";

            var selecionarOrigem = new SelRegistro
            {
                fMultiplaEscolha = fMultiplaEscolha,
                fCommandText = comandoCampos,
                fCampoChave = "Emp.;Rev.;Ori.",
                Colunas = new[] { "Emp.", "Rev.", "Ori.", "Descrição" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = request.Selecionados,
                Parameters = new { request.Empresa, request.Revenda }
            };

            // As with the other pickers, execute runs before the object is returned.
            selecionarOrigem.execute();

            return selecionarOrigem;
        }
    }
}
