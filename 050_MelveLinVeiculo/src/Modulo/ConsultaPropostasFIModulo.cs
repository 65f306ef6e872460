/*
 * Builds and runs a dynamic proposal search, then reshapes the rows into result models.
 * ProcurarProposta normalises the date range and collects the chosen situation codes. It applies a
 * viewing date limit when the user lacks a permission, and adds one summed column per return type
 * plus a total. It then appends the optional filters and maps each row, moving every non-fixed
 * column into colunasDinamicas. GetListaColunasTabela returns a comma-separated header list in the
 * same order: fixed columns, return types, TOTAL RETORNO, then Chassi.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using System.Transactions;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;

namespace MelveLin.Veiculo.Modulo
{
    public class ConsultaPropostasFIModulo : BaseModulo
    {
        /// <summary>
        /// Return-type lookup, used only by GetListaColunasTabela to name the per-type columns.
        /// </summary>
        private VeiTipoRetornoModulo moduloTipoRetorno = new VeiTipoRetornoModulo();

        public List<RetornoConsultaPropostaFIModel> ProcurarProposta(ConsultaPropostasFIModel model)
        {
			string sqlEscolha = null;
			string strColunas = null;
			//Ajuste da data final com time
			model.DataEmissaoFim = model.DataEmissaoFim == null ? model.DataEmissaoFim : model.DataEmissaoFim.Value.Date.Add(new TimeSpan(23,59,59));
			model.DataEmissaoIni = model.DataEmissaoIni == null ? model.DataEmissaoIni : model.DataEmissaoIni.Value.Date;

            // Each flag equal to "S" appends a quoted situation code with a trailing comma, so
            // choosing Aberta and Cancelada gives "'0','8',", while choosing none leaves the
            // string null.
            if (model.EscolhaAberta == "S")         { sqlEscolha +="'0',"; }
            
            if (model.EscolhaPendente == "S")       { sqlEscolha +="'1',"; }
            if (model.EscolhaAprovadaGer == "S")    { sqlEscolha +="'2',"; }
            if (model.EscolhaAprovadaFin == "S")    { sqlEscolha +="'5',"; }
            
            if (model.EscolhaNFEmitida == "S")      { sqlEscolha +="'7',"; }
            
            if (model.EscolhaCancelada == "S")      { sqlEscolha +="'8',"; }
  
            if (model.EscolhaEncerrada == "S")      { sqlEscolha +="'9',"; }
            
            // Runs only when at least one code was added; keeping null lets the later situation
            // filter fall back to its default.
            sqlEscolha = sqlEscolha == null ? sqlEscolha : CNPUtils.FiltroVirgula(sqlEscolha);
		
			FuncoesGerais func = new FuncoesGerais();
			
			bool PermissaoFuncao = func.PermissaoFuncao(model.UsuarioLogado, 185); //Permissão para vizualizar todas as propostas
			DateTime? dataLimite = null;
			// Without the permission, the company and branch parameter row gives
			// DTA_LIMITE_VER_PROPOSTA; when that is null, the flag is set back to true, so no date
			// limit is added to the query.
			if (!PermissaoFuncao)
			{
				string comandoSql = @"select DTA_LIMITE_VER_PROPOSTA FROM VEI_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda ";
				var retorno = DbContext.ToDictionary(comandoSql, model);

				if (retorno["DTA_LIMITE_VER_PROPOSTA"] != null)
				{
					dataLimite = Convert.ToDateTime(retorno["DTA_LIMITE_VER_PROPOSTA"].ToString());
				}

				if (!dataLimite.HasValue)
				{
					PermissaoFuncao = true;
					dataLimite = DateTime.Now.Date;
				}

			}
			
            string comandoSqlTipoRetorno = @"select * from VEI_TIPO_RETORNO where EMPRESA = :Empresa order by TIPO_RETORNO";
            IEnumerable<IDictionary<string,object>> retornoTipoRetorno = DbContext.ToListDictionary(comandoSqlTipoRetorno, model);
            
            // Return types come ordered by TIPO_RETORNO, and each becomes a correlated subquery
            // summing VAL_RETORNO for the row's negotiation, aliased in double quotes by
            // DES_TIPO_RETORNO so the alias keeps its spaces and case as a result key.
            foreach (var tr in retornoTipoRetorno)
            {
                strColunas += @" (SELECT SUM(VAL_RETORNO) FROM VEI_RETORNO
                                       WHERE EMPRESA = N.EMPRESA AND
                                             REVENDA = N.REVENDA AND
                                             PROPOSTA = N.PROPOSTA AND
                                             NEGOCIACAO = N.NEGOCIACAO AND
                                             TIPO_RETORNO = '" + tr["TIPO_RETORNO"].ToString() + @"')
                                          """ + tr["DES_TIPO_RETORNO"].ToString() + @""",";
            }

            // The total column sums every return type and ends without a comma because the select
            // continues with ", V.CHASSI".
            strColunas += @"(SELECT SUM(VAL_RETORNO) FROM VEI_RETORNO
                     WHERE EMPRESA = N.EMPRESA AND
                           REVENDA = N.REVENDA AND
                           PROPOSTA = N.PROPOSTA AND
                           NEGOCIACAO = N.NEGOCIACAO) ""TOTAL RETORNO""";
            // The CASE turns situation codes into one letter for column S, and unlisted codes give
            // NULL. The NEGOCIACAO_FINAL condition keeps only the final negotiation when one is
            // set, otherwise every joined negotiation. Negotiations whose APR_FINANCIAMENTO is 'R'
            // are left out.
            string stringSqlVenda = @"SELECT P.PROPOSTA ""Proposta"", N.NEGOCIACAO ""Neg"", CASE P.SITUACAO
                               WHEN '0' THEN 'A'
                               WHEN '1' THEN 'P' 
                               WHEN '2' THEN 'G' 
                               WHEN '5' THEN 'F'
                              WHEN '7' THEN 'N'
                               WHEN '8' THEN 'C'
                               WHEN '9' THEN 'E' 
                          END ""S"",P.DTA_EMISSAO""DtaEmissao"",N.APR_GERENCIAL ""G"",  N.APR_FINANCEIRA ""F"",(SELECT NOME FROM FAT_CLIENTE
                           WHERE CLIENTE = C.CLIENTE) ""Cliente"",(SELECT NOME FROM FAT_VENDEDOR
                           WHERE EMPRESA = P.EMPRESA AND
                                 REVENDA = P.REVENDA AND
                                 VENDEDOR = P.VENDEDOR)""Vendedor"","+ strColunas +" ,V.CHASSI Chassi" + @"
                    FROM VEI_PROPOSTA P
                         INNER JOIN CAC_CONTATO C
                             ON (P.EMPRESA = C.EMPRESA AND
                         	      P.REVENDA = C.REVENDA AND
                         	      P.CONTATO = C.CONTATO)
                          INNER JOIN FAT_VENDEDOR E
                                ON (P.EMPRESA  = E.EMPRESA AND
                                    P.REVENDA  = E.REVENDA AND
                                    P.VENDEDOR = E.VENDEDOR)
                         LEFT OUTER JOIN VEI_NEGOCIACAO N
                              ON (P.EMPRESA = N.EMPRESA AND
                                  P.REVENDA = N.REVENDA AND
                                  P.PROPOSTA = N.PROPOSTA)
                         LEFT OUTER JOIN VEI_VEICULO V
                              ON (P.EMPRESA = V.EMPRESA AND
                                  P.VEICULO = V.VEICULO)
                        LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO F
                              ON (V.CHASSI = F.CHASSI)
                    WHERE P.EMPRESA = :Empresa
                      AND P.REVENDA = :Revenda
                      AND (P.NEGOCIACAO_FINAL = N.NEGOCIACAO AND P.NEGOCIACAO_FINAL IS NOT NULL OR
                           P.NEGOCIACAO_FINAL IS NULL)
                      AND (N.APR_FINANCIAMENTO <> 'R' OR N.APR_FINANCIAMENTO IS NULL)";

            // Each filter is added only when its model value is present, and binds through a named
            // parameter read from the model.
            if(model.Proposta != null)          { stringSqlVenda += " AND P.PROPOSTA = :Proposta";}
            if(model.Cliente != null)           { stringSqlVenda += " AND C.CLIENTE = :Cliente";}
            if(model.Departamento != null)      { stringSqlVenda += " AND C.DEPARTAMENTO = :Departamento"; }
            if(model.Vendedor != null)          { stringSqlVenda += " AND P.VENDEDOR = :Vendedor"; }
            if(model.DataEmissaoIni != null)    { stringSqlVenda += " AND P.DTA_EMISSAO >= :DataEmissaoIni"; }
            if(model.DataEmissaoFim != null)    { stringSqlVenda += " AND P.DTA_EMISSAO <= :DataEmissaoFim";}
			// With no situation chosen, every situation except 'I' is returned; otherwise only the
			// chosen codes are returned.
			if(sqlEscolha == null)              { stringSqlVenda += " AND P.SITUACAO NOT IN ('I')"; }
                else 
                    {stringSqlVenda = stringSqlVenda + " AND P.SITUACAO IN (" +sqlEscolha+ ")";}
			if (!string.IsNullOrEmpty(model.Placa)) { stringSqlVenda += " AND F.PLACA = :Placa"; }
			if (!string.IsNullOrEmpty(model.Chassi)) { stringSqlVenda += " AND F.CHASSI = :Chassi"; }
			// The limit date is written into the SQL text, formatted by CNPUtils.DataPSql for the
			// current database, and only emissions strictly after it are kept.
			if (!PermissaoFuncao) { stringSqlVenda = stringSqlVenda + @"  AND  P.DTA_EMISSAO > " + CNPUtils.DataPSql(Convert.ToDateTime(dataLimite), Conexao.BancoDados()) + " "; }

			// Without this second permission, only proposals whose seller record has USUARIO equal
			// to the logged-in user are listed.
			if (!func.PermissaoFuncao(model.UsuarioLogado, 394)) { stringSqlVenda += @"  and E.USUARIO = :UsuarioLogado"; }

			stringSqlVenda += " ORDER BY P.PROPOSTA";
			IEnumerable<IDictionary<string, object>> retornoPropostas =  DbContext.ToListDictionary(stringSqlVenda, model);
            List<RetornoConsultaPropostaFIModel> listaRetornoProposta = new List<RetornoConsultaPropostaFIModel>();
            foreach (var retornoProp in retornoPropostas)
            {
                var item =  new RetornoConsultaPropostaFIModel();
                    item.Proposta = retornoProp["Proposta"]?.ToString();
                    item.Neg = retornoProp["Neg"]?.ToString();
                    item.S = retornoProp["S"]?.ToString();
                    item.DtaEmissao = Convert.ToDateTime(retornoProp["DtaEmissao"].ToString());
                    item.G = retornoProp["G"]?.ToString();
                    item.F = retornoProp["F"]?.ToString();
                    item.Cliente = retornoProp["Cliente"]?.ToString();
                    item.Vendedor = retornoProp["Vendedor"]?.ToString();
                // Any key outside the fixed names, which here means the per-type sums and TOTAL
                // RETORNO, becomes a dynamic column; colunasDinamicas stays null when a row has
                // none.
                foreach(var c in retornoProp.Keys)

                {
                    if (c != "Proposta" && c != "Neg" && c != "S" && c != "DtaEmissao" && c != "G" && c != "F" && c != "Cliente" && c != "Vendedor" && c != "Chassi")
                    {
                        if (item.colunasDinamicas == null)
                            item.colunasDinamicas = new List<ColunasDinamicasModel>();               
                        // IdColuna is the key lowercased, title-cased and stripped of
                        // non-alphanumerics, so "TOTAL RETORNO" becomes "Total Retorno" and then
                        // "TotalRetorno", while NomeColuna keeps the original alias.
                        item.colunasDinamicas.Add(new ColunasDinamicasModel() { IdColuna= RegexExtensions.Replace(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(c.ToLower()).Trim(), @"[^0-9a-zA-Z]+", ""), NomeColuna = c, ValorColuna = retornoProp[c]?.ToString() });
                    }
                }
                item.Chassi = retornoProp["Chassi"]?.ToString();
                listaRetornoProposta.Add(item);
            }
            return listaRetornoProposta;
        }

        /// <summary>
        /// Produces the display header list for the search grid, in the same column order the query
        /// returns.
        /// </summary>
        public string GetListaColunasTabela(int Empresa)
        {
            var ListaRetorno = moduloTipoRetorno.GetVeiTipoRetorno(Empresa);
            // These are display labels, not result keys, for example "Dta Emissão" instead of
            // DtaEmissao.
            string retorno = "Proposta, Neg, S, Dta Emissão, G, F, Cliente, Vendedor, ";

            // Adds one label per return type, in the order GetVeiTipoRetorno returns them, each
            // followed by a comma.
            foreach(VeiTipoRetornoModel item in ListaRetorno)
            {
                retorno += " " + item.DesTipoRetorno +",";
            }

            // Closes with the total and Chassi, matching the tail of the query's select list.
            retorno += $" TOTAL RETORNO, Chassi";

            return retorno;
        }

    }
}
