/*
 * Builds a vehicle invoicing report by checking a filter request, turning it into a SQL WHERE text
 * and running one fixed query through DbContext. The date clause is written first, then AND
 * clauses for company, dealer, brand, note type and vehicle type; the last three come from local
 * functions that each take the current text and return it extended. Company, dealer and brand
 * values go in as named parameters, while dates and fixed codes are written into the text as
 * literals. The brand function rewrites the request's Marca before the query runs, and the final
 * branch reads that rewritten value.
 */
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils.CNPComponentes;
using Dapper;
using MelveLin.ExceptionManager;
using System;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Invoicing report module that reads through DbContext, the data context it inherits from
    /// BaseModulo.
    /// </summary>
    public class FaturamentoVeiculoModulo : BaseModulo
    {
        #region| Constantes
        /// <summary>
        /// Validation messages; each is raised with status code 412 when a filter is missing or
        /// inconsistent.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strTodosCampos = "Nenhum parâmetro informado!";
        private const string strData = "Nenhuma Data informada!";
        #endregion

        /// <summary>
        /// Returns one row per vehicle item on an invoice, sorted by company, dealer and invoice
        /// number; bad filters stop with a BeltaroException before any database call.
        /// </summary>
        public List<FaturamentoVeiculoModel> ObterListaFaturamentoVeiculo(FiltroRequest filtroRequest)
        {
            string sqlWhere = "";

            // The dialect name lets CNPUtils.DataPSql write date literals in SQL Server or Oracle
            // syntax.
            bool isSQLServer = DbContext.IsSqlServer();
            string dataBase = isSQLServer ? "SQLSERVER" : "ORACLE";

            //obrigatorio o preenchimento para todas as marcas se nao filtrar a consulta traz nota de pecas e mecanica tb
            if (filtroRequest.DataEntrada == null && filtroRequest.DataSaida == null)
            {
                // At least one date bound is required, so the query is always limited by
                // DTA_DOCUMENTO.
                throw new BeltaroException(strData, null, 412);
            }

            // The date clause uses a range when both dates are set, or a single bound otherwise. It is
            // the only clause with no leading AND, so it must come before every other filter.
            if (filtroRequest.DataEntrada != null && filtroRequest.DataSaida != null)
            {
                // With both dates set this yields an inclusive range, e.g. entry 01/03 and exit
                // 31/03 gives DTA_DOCUMENTO BETWEEN those two literals.
                sqlWhere += $" FMC.DTA_DOCUMENTO BETWEEN {CNPUtils.DataPSql(Convert.ToDateTime(filtroRequest.DataEntrada), dataBase)} AND {CNPUtils.DataPSql(Convert.ToDateTime(filtroRequest.DataSaida), dataBase)} ";
            }
            else if (filtroRequest.DataEntrada != null)
            {
                sqlWhere += $" FMC.DTA_DOCUMENTO >= {CNPUtils.DataPSql(Convert.ToDateTime(filtroRequest.DataEntrada), dataBase)} ";
            }
            else
            {
                // Only reached when DataSaida alone is set, because the check above throws when
                // both dates are null.
                sqlWhere += $" FMC.DTA_DOCUMENTO <= {CNPUtils.DataPSql(Convert.ToDateTime(filtroRequest.DataSaida), dataBase)} ";
            }

            // A dealer filter without a company is rejected; a company without a dealer is
            // accepted and matches all its dealers.
            if (filtroRequest.Empresa == 0 && filtroRequest.Revenda != 0)
            {
                throw new BeltaroException(strEmpresa, null, 412);
            }

            if (filtroRequest.Empresa != 0)
            {
                // The :Empresa placeholder is filled from the anonymous parameter object passed to
                // ObterLista below.
                sqlWhere += " AND FMC.EMPRESA = :Empresa";
            }

            if (filtroRequest.Revenda != 0)
            {
                sqlWhere += " AND FMC.REVENDA = :Revenda";
            }
            // These three calls must run after the date clause, since each fragment they add
            // starts with AND.
            sqlWhere = RetornaFiltroMarca(filtroRequest, sqlWhere);
            sqlWhere = RetornaFiltroTipoNotaFiscal(filtroRequest, sqlWhere);
            sqlWhere = RetornaFiltroTipoVeiculo(filtroRequest, sqlWhere);

            if (string.IsNullOrEmpty(sqlWhere))
            {
                throw new BeltaroException(strTodosCampos, null, 412);
            }

            // DocumentoCliente adds CPF and CGC as numbers, so a client with just one of them gets
            // that value. TelefonePrincipal uses contact phone 1, 2 or 3 per MELHOR_TELEFONE, and
            // otherwise falls back to the client's home phone, then mobile, then business phone.
            // ValorFaturamento is the invoice total minus its discount.
            var strQuery = $@"SELECT
						FMC.NUMERO_NOTA_FISCAL NotaFiscal,
						FMC.DTA_DOCUMENTO DtaDocumento,						
						VV.CHASSI Chassi,
						FC.NOME Nome,
						(COALESCE(PF.CPF, 0) + COALESCE(CAST(PJ.CGC AS NUMBER(14)), 0)) DocumentoCliente,
						CASE
							CC.MELHOR_TELEFONE
					 WHEN 1 THEN CAST(CONCAT(CONCAT(CONCAT('(', RTRIM(CAST(CC.DDD_1 AS CHAR (3)))), ')'), RTRIM(CAST(CC.TELEFONE_1 AS CHAR (10)))) AS VARCHAR(30))
							WHEN 2 THEN CAST(CONCAT(CONCAT(CONCAT('(', RTRIM(CAST(CC.DDD_2 AS CHAR (3)))), ')'), RTRIM(CAST(CC.TELEFONE_2 AS CHAR (10)))) AS VARCHAR(30))
							WHEN 3 THEN CAST(CONCAT(CONCAT(CONCAT('(', RTRIM(CAST(CC.DDD_3 AS CHAR (3)))), ')'), RTRIM(CAST(CC.TELEFONE_3 AS CHAR (10)))) AS VARCHAR(30))
							ELSE 
					 CASE
								WHEN FC.DDD_TELEFONE IS NOT NULL THEN (CAST(CONCAT(CONCAT(CONCAT('(', RTRIM(CAST(FC.DDD_TELEFONE AS CHAR (3)))), ')'), RTRIM(CAST(FC.TELEFONE AS CHAR (10)))) AS VARCHAR(30)))
								WHEN FC.DDD_CELULAR IS NOT NULL THEN (CAST(CONCAT(CONCAT(CONCAT('(', RTRIM(CAST(FC.DDD_CELULAR AS CHAR (3)))), ')'), RTRIM(CAST(FC.CELULAR AS CHAR (10)))) AS VARCHAR(30)))
								ELSE CAST(CONCAT(CONCAT(CONCAT('(', RTRIM(CAST(PF.DDD_COMERCIAL AS CHAR (3)))), ')'), RTRIM(CAST(PF.TELEFONE_COMERCIAL AS CHAR (10)))) AS VARCHAR(30))
							END
						END AS TelefonePrincipal,
						COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) Email,
						FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO ValorFaturamento,
						PJ2.DN Dealer,
						FC2.NOME NomeRevenda,
						VV.NOVO_USADO NovoUsado
					FROM
						FAT_MOVIMENTO_CAPA FMC
					INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON
						(FMC.EMPRESA = FMV.EMPRESA
							AND FMC.REVENDA = FMV.REVENDA
							AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
							AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
							AND FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO
							AND FMC.CONTADOR = FMV.CONTADOR)
					INNER JOIN VEI_VEICULO VV ON
						(VV.EMPRESA = FMV.EMPRESA
							AND VV.VEICULO = FMV.VEICULO)
					INNER JOIN FAT_CLIENTE FC ON
						(FC.CLIENTE = FMC.CLIENTE)
					LEFT OUTER JOIN FAT_PESSOA_FISICA PF ON
						(PF.CLIENTE = FC.CLIENTE)
					LEFT OUTER JOIN FAT_PESSOA_JURIDICA PJ ON
						(PJ.CLIENTE = FC.CLIENTE)
					INNER JOIN CAC_CONTATO CC ON
						(CC.EMPRESA = FMC.EMPRESA
							AND CC.REVENDA = FMC.REVENDA
							AND CC.CONTATO = FMC.CONTATO)
					INNER JOIN GER_REVENDA GR ON
						(GR.EMPRESA = FMC.EMPRESA
							AND GR.REVENDA = FMC.REVENDA)
					INNER JOIN FAT_CLIENTE FC2 ON
						(FC2.CLIENTE = GR.CLIENTE)
					INNER JOIN FAT_PESSOA_JURIDICA PJ2 ON
						(PJ2.CLIENTE = FC2.CLIENTE)
					INNER JOIN FAT_TIPO_TRANSACAO FTT ON 
						(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
					WHERE					
					{sqlWhere}
					   ORDER BY FMC.EMPRESA
								,FMC.REVENDA
	                            ,FMC.NUMERO_NOTA_FISCAL";

            // Marca is read here after RetornaFiltroMarca has run. For ROY it now holds the
            // rewritten list text, so this branch is taken and that text is sent as Marca,
            // although the ROY clause has no :Marca placeholder.
            if (!string.IsNullOrEmpty(strQuery) && !string.IsNullOrEmpty(filtroRequest.Marca) && filtroRequest.Marca.ToUpper() != "ROY")
            {
                return DbContext.ObterLista<FaturamentoVeiculoModel>(strQuery,
                    new
                    {
                        Empresa = filtroRequest.Empresa,
                        Revenda = filtroRequest.Revenda,
                        Marca = filtroRequest.Marca.ToUpper(),
                    }, null, true);
            }

            // Reached when no brand is set; the query then has no :Marca placeholder, so only
            // company and dealer are bound.
            return DbContext.ObterLista<FaturamentoVeiculoModel>(strQuery,
               new
               {
                   Empresa = filtroRequest.Empresa,
                   Revenda = filtroRequest.Revenda
               }, null, true);

            #region Métodos
            // Its sqlWhere parameter hides the outer variable, so the caller must store the
            // returned text for the clause to take effect.
            string RetornaFiltroMarca(FiltroRequest f, string sqlWhere)
            {
                if (!string.IsNullOrEmpty(f.Marca))
                {
                    if (f.Marca.ToUpper() == "ROY")
                    {
                        // Changes the caller's request object, which alters what the parameter
                        // choice above sees later.
                        f.Marca = "('REB', 'ROYA', 'ROY')";
                        // The ROY brand group is written as a literal IN list, so it needs no
                        // bound parameter.
                        sqlWhere += " AND GR.MARCA IN ('REB', 'ROYA', 'ROY')";

                    }
                    else
                    {
                        sqlWhere += " AND GR.MARCA = :Marca";
                    }
                }

                return sqlWhere;
            }

            // Unlike the vehicle type check, TipoNota is compared with case, so "e" is rejected.
            string RetornaFiltroTipoNotaFiscal(FiltroRequest g, string sqlWhere)
            {
                if (g.TipoNota != null)
                {
                    if (g.TipoNota == "E" || g.TipoNota == "S")
                    {
                        if (g.TipoNota == "E")
                        {
                            // E selects entry transactions and S exit ones, both limited to
                            // SUBTIPO_TRANSACAO N.
                            sqlWhere += " AND FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO = 'N' ";
                        }
                        else if (g.TipoNota == "S")
                        {
                            sqlWhere += " AND FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO = 'N' ";
                        }
                    }
                    else
                    {
                        // Any non-null value other than E or S is rejected, including an empty
                        // string.
                        throw new BeltaroException("Identificamos que o tipo de Nota Fiscal informado está incorreto. Se não houver a necessidade de aplicar um filtro específico para o tipo de Nota, por favor, não preencha o campo correspondente.", null, 412);
                    }
                }

                return sqlWhere;
            }

            // A null TipoVeiculo adds nothing, so new and used vehicles are both returned.
            string RetornaFiltroTipoVeiculo(FiltroRequest i, string sqlWhere)
            {
                if (i.TipoVeiculo != null)
                {
                    // Upper-casing lets "n" and "u" pass as N and U.
                    if (i.TipoVeiculo.ToUpper() == "N" || i.TipoVeiculo.ToUpper() == "U")
                    {
                        if (i.TipoVeiculo.ToUpper() == "N")
                        {
                            sqlWhere += " AND VV.NOVO_USADO = 'N' ";
                        }
                        else if (i.TipoVeiculo.ToUpper() == "U")
                        {
                            sqlWhere += " AND VV.NOVO_USADO = 'U' ";
                        }
                    }
                    else
                    {
                        // Any other value, including an empty string, stops the request with 412
                        // instead of being ignored.
                        throw new BeltaroException("Identificamos que o tipo de veículo informado está incorreto. Se não houver a necessidade de aplicar um filtro específico para o tipo de veículo, por favor, não preencha o campo correspondente.", null, 412);
                    }
                }

                return sqlWhere;
            }
            #endregion
        }
    }
}
