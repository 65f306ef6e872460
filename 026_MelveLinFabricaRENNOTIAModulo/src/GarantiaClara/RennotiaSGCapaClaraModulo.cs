/*
 * Reads and writes warranty-claim header rows in RENNOTIA_SG_CAPA_CLARA, each keyed by company,
 * dealer, order number and NroSg. Most queries take company and dealer from the module's
 * CodEmpresa and CodRevenda, but the filtered search and the general update take them from the
 * request or the model. A header is created with InserirCapa and edited with AtualizarSgClaraCapa.
 * After transmission it is stamped by AtualizarSgCapaClara on success or by
 * AtualizarSgCapaClaraErro on failure. CalculaTotalSg sums the item, service and additional tables
 * for the same key, and the read methods wrap errors in BeltaroException while the write methods
 * let them propagate.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara
{


    public class RennotiaSGCapaClaraModulo : RennotiaSGClaraBaseModulo
    {
        public RennotiaSGCapaClaraModulo(int empresa, int revenda) : base(empresa, revenda)
        {
        }

        /// <summary>
        /// Builds the query by appending one AND clause for each filter that carries a value, then
        /// passes every request value as a parameter. Company and dealer come from the request
        /// here, not from the module. An empty result is reported as a 412 error rather than
        /// returned as an empty list.
        /// </summary>
        public List<ConsultaSGClaraResponse> ConsultaFiltroSGClara(ConsultaSGClaraRequest request)
        {
            try
            {
                var comandoSql = @"SELECT	MSG.EMPRESA			AS Empresa,
									    MSG.REVENDA 		AS Revenda,
									    MSG.NRO_OS 			AS NroOs,
									    MSG.NRO_SG 			AS NroSg,
									    MSG.CHASSI			AS Chassi,
									    MSG.QUILOMETRAGEM	AS Quilometragem,
									    MSG.CLIENTE			AS Cliente,
									    MSG.DTA_REPARO		AS DtaReparo,
									    COALESCE(MSG.DTA_TRANSMISSAO, NULL)	AS DtaTransmissao,
									    MSG.INDICADOR		AS Indicador,
									    MSG.DTA_VENDA 		AS DtaVenda,
									    MSG.STATUS			AS Status,
									    FC.NOME				AS NomeCliente,
									    ' '					AS OrigemGarantia
							FROM RENNOTIA_SG_CAPA_CLARA MSG
							INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = MSG.CLIENTE
							WHERE MSG.EMPRESA = :empresa AND MSG.REVENDA = :revenda";

                // The pattern is false for null and for zero or negative numbers, so 0 means no
                // order filter; the NroSg check below works the same way.
                if (request.NroOs is > 0)
                {
                    comandoSql += "  AND MSG.NRO_OS = :nroOs";
                }
                if (request.NroSg is > 0)
                {
                    comandoSql += "  AND MSG.NRO_SG = :nroSg";
                }

                // Only these two status values narrow the search; any other value, including null,
                // lists every status.
                if ((int?)request.Status == 78 || (int?)request.Status == 84)
                {
                    comandoSql += " AND MSG.STATUS = :status";
                }

                // A null or empty chassis means no chassis filter; a given chassis must match
                // exactly.
                if (!string.IsNullOrEmpty(request.Chassi))
                {
                    comandoSql += " AND MSG.CHASSI = :chassi";
                }

                //intervalo de datas da transmissão
                if (request.DtaTransmissaoIni is not null && request.DtaTransmissaoFim is not null)
                {
                    // The date range applies only when both ends are given, and one end alone is
                    // ignored. The database type picks the literal format, because these dates are
                    // written into the SQL text instead of being passed as parameters.
                    var tipoBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

                    // PrimeiraHora and UltimaHora adjust both ends before they are used, and the
                    // adjusted values are written back into the caller's request object, so the
                    // caller sees them after the call.
                    request.DtaTransmissaoIni = request.DtaTransmissaoIni.Value.PrimeiraHora();
                    request.DtaTransmissaoFim = request.DtaTransmissaoFim.Value.UltimaHora();

                    comandoSql += " AND MSG.DTA_TRANSMISSAO between " + CNPUtils.DataHoraPSql(request.DtaTransmissaoIni, tipoBanco)
                        + " AND " + CNPUtils.DataHoraPSql(request.DtaTransmissaoFim, tipoBanco);

                }

                var lista = DbContext.ObterLista<ConsultaSGClaraResponse>(comandoSql, new
                {
                    empresa = request.Empresa,
                    revenda = request.Revenda,
                    nroOs = request.NroOs,
                    nroSg = request.NroSg,
                    status = request.Status,
                    chassi = request.Chassi,
                    request.DtaTransmissaoIni,
                    request.DtaTransmissaoFim
                });

                // This throw is inside the try, so the catch below receives it and rethrows it by
                // matching its message text.
                if (lista.Count == 0)
                {
                    throw new BeltaroException("Nenhum registro encontrado com base nos filtros selecionados!", httpStatusCode: 412);
                }

                return lista;
            }
            catch (Exception ex)
            {
                // Matching the exact message keeps the no-records case at status 412 instead of
                // wrapping it in the generic error, so this text and the text thrown above must
                // stay identical.
                if (ex.Message == "Nenhum registro encontrado com base nos filtros selecionados!")
                {
                    throw new BeltaroException("Nenhum registro encontrado com base nos filtros selecionados!", httpStatusCode: 412);
                }

                throw new BeltaroException(ex, "Erro ao obter dados da consulta SG Capa Clara", ex.Message);
            }
        }

        /// <summary>
        /// Looks up one header by its full key under the module's company and dealer; ExcluirCapa
        /// treats a null result as no header.
        /// </summary>
        public SgClaraCapaModel ObterSgClaraCapa(int nroOs, long nroSg)
        {
            try
            {
                var comandoSql = @"SELECT	EMPRESA 		    AS Empresa,
		                        REVENDA 		    AS Revenda,
		                        NRO_OS 			    AS NroOs,
		                        NRO_SG 			    AS NroSg,
		                        CHASSI 			    AS Chassi,
		                        QUILOMETRAGEM	    AS Quilometragem,
		                        CLIENTE 		    AS Cliente,
		                        DTA_REPARO 		    AS DtaReparo,
                                DTA_TRANSMISSAO	    AS DtaTransmissao,
                                DTA_VENDA		    AS DtaVenda,
		                        INDICADOR 		    AS Indicador,
		                        STATUS 			    AS Status,
		                        COMENTARIOS_SG	    AS ComentariosSg,
		                        COD_DEFEITO		    AS CodDefeito,
                                DES_DEFEITO         AS DescDefeito,
		                        TIPO_REPARO		    AS TipoReparo,
		                        NRO_SG_CLARA	    AS NroSgClara,
		                        STATUS_CLARA	    AS StatusClara,
		                        HREF_CLARA		    AS HrefClara,
		                        DESCRICAO_PECA_REP  AS DescPecaRep,
		                        DTA_INSTALACAO_REP  AS DtaInstalacaoRep,
		                        QUILOMETRAGEM_REP   AS QuilometragemRep,
		                        CONCESS_TROCOU_REP  AS ConcessTrocouRep,
                                INDICADOR_AVARIA    AS IndicadorAvaria                         
                        FROM RENNOTIA_SG_CAPA_CLARA 
                        WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";

                var registro = DbContext.Obter<SgClaraCapaModel>(comandoSql, new
                {
                    CodEmpresa,
                    CodRevenda,
                    nroOs,
                    nroSg
                });

                return registro;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao obter dados da consulta SG Capa", ex.Message);
            }
        }

        /// <summary>
        /// The placeholders carry the model's property names, so registro supplies every value,
        /// including company and dealer. The result is a message chosen from the affected-row
        /// count, and nothing is thrown when zero rows are written.
        /// </summary>
        public string InserirCapa(SgClaraCapaModel registro)
        {
            var comandoSql = @"INSERT INTO RENNOTIA_SG_CAPA_CLARA
                                   (EMPRESA
                                   ,REVENDA
                                   ,NRO_OS
                                   ,NRO_SG
                                   ,CHASSI
                                   ,QUILOMETRAGEM
                                   ,CLIENTE
                                   ,DTA_REPARO
                                   ,DTA_TRANSMISSAO
                                   ,DTA_VENDA
                                   ,INDICADOR
                                   ,STATUS
                                   ,COMENTARIOS_SG
                                   ,COD_DEFEITO
                                   ,DES_DEFEITO 
                                   ,TIPO_REPARO
                                   ,NRO_SG_CLARA
                                   ,STATUS_CLARA
                                   ,HREF_CLARA
                                   ,DESCRICAO_PECA_REP
                                   ,DTA_INSTALACAO_REP
                                   ,QUILOMETRAGEM_REP
                                   ,CONCESS_TROCOU_REP
                                   ,INDICADOR_AVARIA)
                             VALUES
                                   (:Empresa
                                   ,:Revenda
                                   ,:NroOs
                                   ,:NroSg
                                   ,:Chassi
                                   ,:Quilometragem
                                   ,:Cliente
                                   ,:DtaReparo
                                   ,:DtaTransmissao
                                   ,:DtaVenda
                                   ,:Indicador
                                   ,:Status
                                   ,:ComentariosSg
                                   ,:CodDefeito
                                   ,:DescDefeito 
                                   ,:TipoReparo
                                   ,:NroSgClara
                                   ,:StatusClara
                                   ,:HrefClara
                                   ,:DescPecaRep
                                   ,:DtaInstalacaoRep
                                   ,:QuilometragemRep
                                   ,:ConcessTrocouRep
                                   ,:IndicadorAvaria)";

            var res = DbContext.Execute(comandoSql, registro);

            if (res > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";

        }

        /// <summary>
        /// Deletes the header only if ObterSgClaraCapa finds it, so a missing header is a silent
        /// no-op. The delete runs in the caller's transaction and commits or rolls back with the
        /// caller's other steps.
        /// </summary>
        public void ExcluirCapa(SgClaraCapaModel model, DbTransaction transaction)
        {
            var sgClaraCapa = ObterSgClaraCapa(model.NroOs, model.NroSg);
            if (sgClaraCapa != null)
            {
                string comandoSql = "DELETE FROM RENNOTIA_SG_CAPA_CLARA WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :NroOs AND NRO_SG = :NroSg";
                DbContext.Execute(comandoSql, new
                {
                    CodEmpresa,
                    CodRevenda,
                    model.NroOs,
                    model.NroSg
                }, transaction);
            }
        }

        /// <summary>
        /// Total = parts (quantity × unit price) + services (time × rate) + extras. Example: 2×50 +
        /// 1.5×80 + 30 = 250. Each subquery falls back to 0, so a claim with no lines totals 0
        /// rather than null. The subqueries match on order number and NroSg, and read
        /// the _CLARA tables. The GROUP BY keeps the result to one row per
        /// header.
        /// </summary>
        public decimal CalculaTotalSg(int nroOs, long nroSg)
        {
            try
            {
                // The outer FROM reads the header table, so a row is produced only when the header
                // exists. Each line table is summed in its own subquery rather than joined, so the
                // rows of one table never multiply the sums of another.
                var comandoSql = @"SELECT COALESCE((SELECT sum(MSI.QTD_SG * MSI.VAL_UNITARIO) FROM RENNOTIA_SG_ITEM_CLARA MSI WHERE MSI.EMPRESA = :CodEmpresa AND MSI.REVENDA = :CodRevenda AND MSI.NRO_OS = :nroOs AND MSI.NRO_SG = :nroSg), 0) + 
	                            COALESCE((SELECT sum(MSS.TEMPO * MSS.VALOR) FROM RENNOTIA_SG_SERVICO_CLARA MSS WHERE MSS.EMPRESA = :CodEmpresa AND MSS.REVENDA = :CodRevenda AND MSS.NRO_OS = :nroOs AND MSS.NRO_SG = :nroSg), 0) + 
	                            COALESCE((SELECT sum(MSA.VALOR) FROM RENNOTIA_SG_ADICIONAL_CLARA MSA WHERE MSA.EMPRESA = :CodEmpresa AND MSA.REVENDA = :CodRevenda AND MSA.NRO_OS = :nroOs AND MSA.NRO_SG = :nroSg), 0) TOTAL_SG
                         FROM RENNOTIA_SG_CAPA_CLARA MSC
	                     WHERE MSC.EMPRESA = :CodEmpresa
	                            AND MSC.REVENDA = :CodRevenda
	                            AND MSC.NRO_OS = :nroOs
	                            AND MSC.NRO_SG = :nroSg
                         GROUP BY MSC.EMPRESA, MSC.REVENDA, MSC.NRO_OS, MSC.NRO_SG";

                var registro = DbContext.ObterScalar<decimal>(comandoSql, new
                {
                    CodEmpresa,
                    CodRevenda,
                    nroOs,
                    nroSg
                });

                return registro;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro a soma dos totais consulta SG Clara", ex.Message);
            }
        }

        /// <summary>
        /// Records a successful transmission by stamping DTA_TRANSMISSAO with the server's local
        /// DateTime.Now and copying the response's link, request number and status into the Clara
        /// columns. The STATUS column is left unchanged.
        /// </summary>
        public void AtualizarSgCapaClara(SgClaraCapaModel model, RennotiaClaraClaimResponse response)
        {
            string comandoSql = @"UPDATE RENNOTIA_SG_CAPA_CLARA 
                        SET DTA_TRANSMISSAO = :dataTransmissao, 
                            HREF_CLARA      = :Href,
                            NRO_SG_CLARA    = :NumeroSolicitacao,
                            STATUS_CLARA    = :Status                            
                        WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";

            DbContext.Execute(comandoSql, new
            {
                dataTransmissao = DateTime.Now,
                response.Href,
                response.NumeroSolicitacao,
                response.Status,
                CodEmpresa,
                CodRevenda,
                model.NroOs,
                model.NroSg
            }, null, true);
        }


        /// <summary>
        /// Records a failed transmission: the transmission date is still stamped, and the error
        /// message, code and field are stored. The Clara link, number and status from an earlier
        /// success are not cleared.
        /// </summary>
        public void AtualizarSgCapaClaraErro(SgClaraCapaModel model, ClaimErrorModel response)
        {
            string comandoSql = @"UPDATE RENNOTIA_SG_CAPA_CLARA 
                        SET DTA_TRANSMISSAO = :dataTransmissao, 
                            MENSAGEM_ERRO   = :Mensagem,
                            CODIGO_ERRO     = :CodigoErro,
                            CAMPO_ERRO      = :CampoErro
                        WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";

            DbContext.Execute(comandoSql, new
            {
                dataTransmissao = DateTime.Now,
                response.Mensagem,
                response.CodigoErro,
                response.CampoErro,
                CodEmpresa,
                CodRevenda,
                model.NroOs,
                model.NroSg
            }, null, true);
        }

        /// <summary>
        /// Updates only the editable fields, so transmission date, both status columns, sale date
        /// and the Clara columns stay unchanged. Company and dealer in the WHERE clause come from
        /// the model, not from the module.
        /// </summary>
        public string AtualizarSgClaraCapa(SgClaraCapaModel model)
        {
            string comandoSql = @"UPDATE RENNOTIA_SG_CAPA_CLARA
                           SET CHASSI = :Chassi
                              ,QUILOMETRAGEM = :Quilometragem
                              ,CLIENTE = :Cliente
                              ,DTA_REPARO = :DtaReparo
                              ,INDICADOR = :Indicador
                              ,COMENTARIOS_SG = :ComentariosSg
                              ,COD_DEFEITO = :CodDefeito
                              ,TIPO_REPARO = :TipoReparo
                              ,DESCRICAO_PECA_REP = :DescPecaRep
                              ,DTA_INSTALACAO_REP = :DtaInstalacaoRep
                              ,QUILOMETRAGEM_REP = :QuilometragemRep
                              ,CONCESS_TROCOU_REP = :ConcessTrocouRep
                              ,DES_DEFEITO = :DescDefeito
                              ,INDICADOR_AVARIA = :IndicadorAvaria
                         WHERE Empresa = :Empresa AND Revenda = :Revenda AND NRO_OS = :NroOs AND NRO_SG = :NroSg";

            var res = DbContext.Execute(comandoSql, model);

            if (res > 0)
                return "Registro atualizado com sucesso";
            else
                return "Nenhum registro foi atualizado";
        }
    }
}
