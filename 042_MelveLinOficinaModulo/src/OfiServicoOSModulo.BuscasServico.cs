/*
 * Reads and updates service lines of a service order (rows of OFI_SERVICO_OS) by building SQL text
 * with colon-prefixed named parameters and running it through the DbContext helpers ObterLista,
 * Obter, ExecuteScalar and Execute. Rows are identified by EMPRESA, REVENDA, NRO_OS and
 * NRO_LANCAMENTO, and many methods narrow the rows by SITUACAO codes such as 'E', 'N' or 'F'. The
 * methods share no state besides DbContext, and most accept an optional transaction so that a
 * caller can run several reads and writes together. Some queries add SQL fragments at runtime, and
 * two put a date-time literal for the detected database dialect straight into the text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiServicoOSModulo : BaseModulo
    {
        /// <summary>
        /// Returns the lines of one order that are in situation O, P or A, plus lines in situation
        /// E that belong to the given mechanic. Lines named in ListaLancamentos can be left out,
        /// and the result is ordered by lancamento number.
        /// </summary>
        public List<RetornaOutrosServicosOs> RetornaOutrosServicosOs(OutrosServicosOsRequest request, IDbTransaction transaction = null)
        {
            // Correlated subqueries pull catalog columns from OFI_SERVICO for each line, so each
            // EMPRESA/SERVICO pair must give at most one row. DesResumida also joins OFI_MAODEOBRA
            // through the catalog's MAODEOBRA. QtdFuturo and Encerrar are constants. The text ends
            // with a comma, so the ManterAberto column added next is required.
            var query = @"SELECT 
                                SOS.EMPRESA Empresa,
						        SOS.REVENDA Revenda,
						        SOS.NRO_OS NroOs,
						        SOS.NRO_LANCAMENTO NroLancamento,
						        SOS.CONTATO Contato,
						        SOS.NRO_SOLICITACAO NroSolicitacao,
						        SOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
						        SOS.MECANICO Mecanico,
						        SOS.SERVICO Servico,
						        SOS.KIT Kit,
						        SOS.CODIGO_TRIBUTACAO CodigoTributacao,
						        SOS.TIPO_SERVICO TipoServico,
						        SOS.DTA_REQUISICAO DtaRequisicao,
						        SOS.NRO_REQUISICAO NroRequisicao,
						        SOS.QUANTIDADE Quantidade,
						        SOS.VAL_DESCONTO ValDesconto,
						        SOS.PER_DESCONTO PerDesconto,
						        SOS.VAL_SERVICO ValServico,
						        SOS.VAL_SERVICO_IMP ValServicoImp,
						        SOS.TIPO_DESCONTO TipoDesconto,
						        SOS.TIPO_REQUISICAO TipoRequisicao,
						        SOS.VAL_ISS_RETIDO ValIssRetido,
						        SOS.SITUACAO Situacao,
						        SOS.OBSERVACAO Observacao,
						        SOS.DTA_INICIO_SERVICO DtaInicioServico,
						        SOS.SIT_GARANTIA_GM SitGarantiaGm,
						        SOS.NRO_PRODUTIVOS NroProdutivos,
						        SOS.DESCRICAO Descricao,
						        SOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
						        SOS.CONTATO_DES ContatoDes,
						        SOS.NUMERO_NF_DESPESA NumeroNfDespesa,
						        SOS.EMPRESA_NF_DESPESA EmpresaNfDespesa,
						        SOS.REVENDA_NF_DESPESA RevendaNfDespesa,
						        SOS.SERIE_NF_DESPESA SerieNfDespesa,
						        SOS.TPTRANS_NF_DESPESA TptransNfDespesa,
						        SOS.CONTADOR_NF_DESPESA ContadorNfDespesa,
						        SOS.VAL_INSS_RETIDO ValInssRetido,
						        SOS.VAL_BASE_PCC ValBasePcc,
						        SOS.VAL_PIS_ST ValPisSt,
						        SOS.VAL_COFINS_ST ValCofinsSt,
						        SOS.VAL_CSLL ValCsll,
						        SOS.VAL_DESCONTO_IRRF ValDescontoIrrf,
						        SOS.OBS_MECANICO ObsMecanico,
						        SOS.MAODEOBRA_PAF MaodeobraPaf,
						        SOS.BASE_INSS BaseInss,
						        SOS.VAL_BASE_ISSQN_RETIDO ValBaseIssqnRetido,
						        SOS.CLAIM_NO_ILS ClaimNoIls,
						        SOS.DAMAGE_CAUSING_ILS DamageCausingIls,
						        SOS.VAL_BASE_PIS_ST ValBasePisSt,
						        SOS.VAL_BASE_COFINS_ST ValBaseCofinsSt,
						        SOS.COD_BARRAS CodBarras,
						        SOS.NRO_REQUISICAO_SERV NroRequisicaoServ,
						        SOS.ORDEM_NFSE_DESTE_SERVICO OrdemNfseDesteServico,
						        SOS.CORRETIVO Corretivo,
						        SOS.PREVENTIVO Preventivo,
						        SOS.PACOTE_PPS PacotePps,
						        SOS.PACOTE_ORIGINAL_PPS PacoteOriginalPps,
						        SOS.BASE_DESCONTO_IRRF BaseDescontoIrrf,
						        SOS.PCT_IRRF PctIrrf,
						        SOS.DESC_CATEGORIA_IRRF DescCategoriaIrrf,
	                            (select MODELO_SERVICO
	                               from OFI_SERVICO os
	                              where EMPRESA = SOS.EMPRESA
	                                and SERVICO = SOS.SERVICO) ModeloServico,
	                            (select MAODEOBRA
	                               from OFI_SERVICO
	                              where EMPRESA = SOS.EMPRESA
	                                and SERVICO = SOS.SERVICO) MaodeObra,
	                            (select DETALHAMENTO_ENGENHARIA
	       	                       from OFI_SERVICO 
	       	                      where EMPRESA = SOS.EMPRESA
	       	                        and SERVICO = SOS.SERVICO) DetalhamentoEngenharia,
 	                            (select ADICIONAL_SERVICO
 	       	                       from OFI_SERVICO 
	       	                      where EMPRESA = SOS.EMPRESA
	       	                        and SERVICO = SOS.SERVICO) AdicionalServico,
	                            (select MO.DES_RESUMIDA
                                   from OFI_SERVICO SE, OFI_MAODEOBRA MO
                                  where SE.EMPRESA = SOS.EMPRESA
                                    and SE.SERVICO = SOS.SERVICO
                                    and MO.EMPRESA = SE.EMPRESA
                                    and MO.MAODEOBRA = SE.MAODEOBRA) DesResumida,
                                      0 QtdFuturo,
                                    'N' Encerrar, ";
            // ManterAberto is the same for every returned row. It is 'S' only when TipoRequisicao
            // is 9 and 'N' for any other value.
            if (request.TipoRequisicao == 9)
            {
                query += @" 'S' ManterAberto ";
            }
            else
            {
                query += @" 'N' ManterAberto ";
            }

            // The mecanico parameter only narrows rows in situation 'E'. Lines in O, P or A come
            // back whatever mechanic they have.
            query += @" from OFI_SERVICO_OS SOS
                      where SOS.EMPRESA = :empresa
                        and SOS.REVENDA = :revenda
                        and ((SOS.SITUACAO in ('O', 'P', 'A')) or ((SOS.SITUACAO = 'E') and (SOS.MECANICO = :mecanico ))) 
                        and SOS.NRO_OS = :nroOs ";
            
            if (request.NroLancamento > 0 && !string.IsNullOrEmpty(request.ListaLancamentos))
            {
                query += @" and SOS.NRO_LANCAMENTO not in :listaLancamentos ";
            }

            query += @" order by SOS.NRO_LANCAMENTO";

            return DbContext.ObterLista<RetornaOutrosServicosOs>(query, new
            {
                empresa = request.Empresa,
                revenda = request.Revenda,
                mecanico = request.Mecanico,
                nroOs = request.NroOs,
                listaLancamentos = request.ListaLancamentos?.Split(",")
            }, transaction);
        }
        /// <summary>
        /// Returns true when the scalar is null. That happens when the matching line has no
        /// DTA_INICIO_SERVICO, or when no line matches at all. If several lines share the service
        /// type, the first row returned decides.
        /// </summary>
        public bool EnviarSmsInicioServico(int empresa, int revenda, int nroOs, string tipoServico, IDbTransaction transaction = null)
        {
            string query = @" SELECT DTA_INICIO_SERVICO 
                          FROM OFI_SERVICO_OS 
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND NRO_OS = :nroOs 
                            AND TIPO_SERVICO = :tipoServico ";

            var retorno = DbContext.ExecuteScalar<DateTime?>(query, new
            {
                empresa,
                revenda,
                nroOs,
                tipoServico
            }, transaction);

            return retorno != null ? false : true;
        }

        /// <summary>
        /// Runs the same check with the parameters bound from the model. Filtro must expose
        /// Empresa, Revenda, NroOS and TipoServico under those names. As in the other overload, a
        /// null or missing start date gives true.
        /// </summary>
        public bool EnviarSmsInicioServico(OfiServicoOSModel Filtro, IDbTransaction dbTransaction = null)
        {
            string query = @" SELECT DTA_INICIO_SERVICO
                         FROM OFI_SERVICO_OS 
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOS
                           AND TIPO_SERVICO = :TipoServico ";

            var result = DbContext.ExecuteScalar<DateTime?>(query, Filtro, dbTransaction);

            return result != null ? false : true;
        }

        /// <summary>
        /// Returns TIPO_SERVICO_OS from OFI_TIPO_SERVICO for the service type of one line. The join
        /// matches empresa, revenda and service type.
        /// </summary>
        public string BuscaTipoLctoOs(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
        {
            string query = @" select OTS.TIPO_SERVICO_OS
                     from OFI_SERVICO_OS OSO,
                          OFI_TIPO_SERVICO OTS
                    where OSO.EMPRESA = OTS.EMPRESA
                      and OSO.REVENDA = OTS.REVENDA
                      and OSO.TIPO_SERVICO   = OTS.TIPO_SERVICO
                      and OSO.EMPRESA        = :empresa
                      and OSO.REVENDA        = :revenda
                      and OSO.NRO_OS         = :nroOs
                      and OSO.NRO_LANCAMENTO = :nroLancamento ";

            return DbContext.ExecuteScalar<string>(query, new
            {
                empresa,
                revenda,
                nroOs,
                nroLancamento
            }, transaction);
        }

        /// <summary>
        /// Runs the same lookup written as an ANSI join, with the parameters taken from Filtro's
        /// Empresa, Revenda, NroOS and NroLancamento properties.
        /// </summary>
        public string BuscaTipoLctoOs(OfiServicoOSModel Filtro, IDbTransaction dbTransaction = null)
        {
            string query = @" SELECT OTS.TIPO_SERVICO_OS
                         FROM OFI_SERVICO_OS OSO
                         INNER JOIN OFI_TIPO_SERVICO OTS ON (OSO.EMPRESA = OTS.EMPRESA
                                                         AND OSO.REVENDA = OTS.REVENDA
                                                         AND OSO.TIPO_SERVICO = OTS.TIPO_SERVICO)
                         WHERE OSO.EMPRESA = :Empresa
                           AND OSO.REVENDA = :Revenda
                           AND OSO.NRO_OS = :NroOS
                           AND OSO.NRO_LANCAMENTO = :NroLancamento ";

            return DbContext.ExecuteScalar<string>(query, Filtro, dbTransaction);


        }

        /// <summary>
        /// Returns the CLIENTE of the contact stored on the order's lines. No row, or a null value,
        /// becomes 0 through GetValueOrDefault. This overload passes no transaction, so it cannot
        /// see uncommitted changes made in a caller's transaction. When the order has several
        /// lines, the first joined row supplies the value.
        /// </summary>
        public int BuscaClienteOs(int empresa, int revenda, int nroOs)
        {
            string query = @"select CC.CLIENTE
                     from CAC_CONTATO CC,
                          OFI_SERVICO_OS OSO
                    where CC.EMPRESA = OSO.EMPRESA
                      and CC.REVENDA = OSO.REVENDA
                      and CC.CONTATO = OSO.CONTATO
                      and OSO.EMPRESA = :empresa
                      and OSO.REVENDA = :revenda
                      and OSO.NRO_OS  = :nroOs ";

            return DbContext.ExecuteScalar<int?>(query, new
            {
                empresa,
                revenda,
                nroOs
            })
            .GetValueOrDefault(0);
        }

        /// <summary>
        /// Runs the same lookup inside the given transaction. It reads the scalar directly as int,
        /// with no null-to-zero fallback like the other overload has.
        /// </summary>
        public int BuscaClienteOs(int Empresa, int Revenda, int NroOs, IDbTransaction dbTransaction)
        {
            string query = @" SELECT CC.CLIENTE
                         FROM CAC_CONTATO CC
                         INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = CC.EMPRESA
                                                         AND OSO.REVENDA = CC.REVENDA
                                                         AND OSO.CONTATO = CC.CONTATO)
                         WHERE OSO.EMPRESA = :Empresa
                           AND OSO.REVENDA = :Revenda
                           AND OSO.NRO_OS = :NroOs ";

            return DbContext.ExecuteScalar<int>(query, new
            {
                Empresa,
                Revenda,
                NroOs
            }, dbTransaction);
        }

        /// <summary>
        /// Returns the catalog UNIDADE_TEMPO of the line's service, or the line's own QUANTIDADE
        /// when that is null. For example, a null UNIDADE_TEMPO with QUANTIDADE 1.5 gives 1.5.
        /// GetValueOrDefault(0) turns a missing row into 0, so the nullable result is never null
        /// here.
        /// </summary>
        public decimal? BuscaTempoServicoOs(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
        {
            string query = @"select 
                 (case when OS.UNIDADE_TEMPO is null then OSO.QUANTIDADE else OS.UNIDADE_TEMPO end) TEMPO_SERVICO 
                 from OFI_SERVICO_OS OSO, OFI_SERVICO OS 
                 where OSO.EMPRESA = OS.EMPRESA 
                 and OSO.SERVICO = OS.SERVICO 
                 and OSO.EMPRESA = :empresa
                 and OSO.REVENDA = :revenda
                 and OSO.NRO_OS = :nroOs
                 and OSO.NRO_LANCAMENTO = :nroLancamento ";

            return DbContext.ExecuteScalar<decimal?>(query, new
            {
                empresa,
                revenda,
                nroOs,
                nroLancamento
            }, transaction).GetValueOrDefault(0);
        }

        /// <summary>
        /// Subtracts one from NRO_PRODUTIVOS and sets SITUACAO on every line of the order that is
        /// in situation 'E' and assigned to this mechanic. No lancamento number narrows it, so
        /// several lines can change at once. Lines in any other situation are left untouched.
        /// </summary>
        public void IncrementarNroProdutivo(int empresa, int revenda, int nroOs, int mecanico, char situacao, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_OS
                               SET NRO_PRODUTIVOS = NRO_PRODUTIVOS - 1,
                                   SITUACAO = :situacao
                             WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda
                               AND NRO_OS = :nroOs
                               AND MECANICO = :mecanico
                               AND SITUACAO = 'E'";

            DbContext.Execute(query, new
            {
                empresa,
                revenda,
                nroOs,
                mecanico,
                situacao
            }, transaction);
        }

        /// <summary>
        /// Lists, across all orders of the empresa and revenda, the mechanic's lines that have no
        /// DTA_INICIO_SERVICO but whose OFI_CDT record already has a DTA_INICIO. The transaction
        /// argument has no default here.
        /// </summary>
        public IEnumerable<DadosOrdemServicoCdtModel> ListarOrdemServicoCdt(int empresa, int revenda, int mecanico, IDbTransaction transaction)
        {
            var query = @"SELECT OC.DTA_INICIO DataInicioCdt,
                                 OC.NRO_LANCAMENTO NroLancamentoCdt,
                                 OSO.NRO_OS NroOs
                            FROM OFI_SERVICO_OS OSO,
                                 OFI_CDT OC
                           WHERE OSO.EMPRESA = OC.EMPRESA      
                             AND OSO.REVENDA = OC.REVENDA
                             AND OSO.NRO_OS  = OC.NRO_OS
                             AND OSO.NRO_LANCAMENTO = OC.NRO_LANCAMENTO
                             AND OSO.DTA_INICIO_SERVICO IS NULL
                             AND OC.DTA_INICIO IS NOT NULL
                             AND OSO.EMPRESA = :empresa
                             AND OSO.REVENDA = :revenda
                             AND OSO.MECANICO = :mecanico";

            return DbContext.ObterLista<DadosOrdemServicoCdtModel>(query, new
            {
                empresa,
                revenda,
                mecanico
            }, transaction);
        }

        /// <summary>
        /// Returns NRO_PRODUTIVOS of one line, or null when the row or the value is missing. A null
        /// nroOs or nroLancamento gives an "= NULL" comparison, which matches no row, so the result
        /// is null too.
        /// </summary>
        public int? RetornaNroProdutivos(int empresa, int revenda, int? nroOs, int? nroLancamento, IDbTransaction transaction = null)
        {
            var query = @"select NRO_PRODUTIVOS from OFI_SERVICO_OS
                                   where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NRO_OS = :nroOs
                                   and NRO_LANCAMENTO = :nroLancamento ";

            return DbContext.ExecuteScalar<int?>(query, new
            {
                empresa,
                revenda,
                nroOs,
                nroLancamento
            }, transaction);

        }

        /// <summary>
        /// Counts the order's lines whose SITUACAO is not 'F'. COUNT always returns one row, so the
        /// result is 0, not null, when nothing matches. Lines with a null SITUACAO are not counted,
        /// because "&lt;&gt;" against null is never true.
        /// </summary>
        public int? RetornaTotalServicoOsNaoFechado(int empresa, int revenda, int? nroOs, IDbTransaction transaction = null)
        {
            var query = @"select count(1) TOTAL 
                                                                  from OFI_SERVICO_OS 
                                                                  where EMPRESA = :empresa
                                                                   and REVENDA = :revenda
                                                                   and NRO_OS = :nroOs
                                                                   and SITUACAO <> 'F'  ";

            return DbContext.ExecuteScalar<int?>(query, new
            {
                empresa,
                revenda,
                nroOs
            }, transaction);
        }

        /// <summary>
        /// Returns true when the order has a line for this service and service type in situation
        /// 'N'. The row is mapped to OfiSolicitacaoResultModel, but only whether it exists is used.
        /// This method takes a DbTransaction rather than an IDbTransaction.
        /// </summary>
        public bool ValidaServicoOs(int Empresa, int Revenda, int NroOs, long Servico, string TipoServico, DbTransaction dbTransaction = null)
        {
            string query = @" SELECT SERVICO 
                          FROM OFI_SERVICO_OS 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs 
                            AND SERVICO = :Servico
                            AND TIPO_SERVICO = :TipoServico
                            AND SITUACAO = 'N' ";

            var result = DbContext.Obter<OfiSolicitacaoResultModel>(query, new
            {
                Empresa,
                Revenda,
                NroOs,
                Servico,
                TipoServico
            }, dbTransaction);

            return result != null ? true : false;
        }

        /// <summary>
        /// Finds the service line linked to the OFI_CDT record with this mechanic, start time and
        /// sequence. DataInicio is written into the SQL as a literal, not as a parameter, and it is
        /// compared for exact equality, so it has to match the stored start time.
        /// </summary>
        public OfiServicoOSModel ObterOfiServicoOsCdt(int Empresa, int Revenda, int Mecanico, DateTime DataInicio, int Sequencia, IDbTransaction transaction = null)
        {
            // Any connection that is not SQL Server is given the Oracle literal format.
            string stringPSql = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            string QUERY = $@" SELECT OSO.EMPRESA Empresa,
                                 OSO.REVENDA Revenda,
                                 OSO.NRO_OS NroOs,
                                 OSO.NRO_LANCAMENTO NroLancamento,
                                 OSO.CONTATO Contato,
                                 OSO.NRO_SOLICITACAO NroSolicitacao,
                                 OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
                                 OSO.SITUACAO Situacao
                            FROM OFI_SERVICO_OS OSO
                            INNER JOIN OFI_CDT OC ON (OC.EMPRESA = OSO.EMPRESA
                                                  AND OC.REVENDA = OSO.REVENDA
                                                  AND OC.NRO_OS = OSO.NRO_OS
                                                AND OC.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO)
                            WHERE OC.EMPRESA = :Empresa
                            AND OC.REVENDA = :Revenda
                            AND OC.MECANICO = :Mecanico
                            AND OC.DTA_INICIO = {CNPUtils.DataHoraPSql(DataInicio, stringPSql)}
                            AND OC.SEQUENCIA = :Sequencia ";

            return DbContext.Obter<OfiServicoOSModel>(QUERY, new
            {
                Empresa,
                Revenda,
                Mecanico,
                Sequencia
            }, transaction);
        }

        /// <summary>
        /// Deletes the single line identified by its four key columns, read from the model's
        /// Empresa, Revenda, NroOs and NroLancamento.
        /// </summary>
        public void ExcluiServicoOs(OfiServicoOsBaseModel ofiServicoOS, IDbTransaction dbTransaction = null)
        {
            string QUERY = @"DELETE FROM OFI_SERVICO_OS 
                               WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda
                                 AND NRO_OS = :NroOs
                                 AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(QUERY, ofiServicoOS, dbTransaction);
        }

        /// <summary>
        /// Deletes every line of the order tied to this solicitation number and solicitation
        /// lancamento. This can remove more than one row.
        /// </summary>
        public void ExcluiServicoOsComSolicitacao(OfiServicoOSModel ofiServicoOS, IDbTransaction dbTransaction = null)
        {
            string QUERY = @"DELETE FROM OFI_SERVICO_OS 
                               WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda
                                 AND NRO_OS = :NroOs
                                 AND NRO_LANCAMENTO_SOL = :NroLancamentoSOL
                                 AND NRO_SOLICITACAO = :NroSolicitacao";

            DbContext.Execute(QUERY, ofiServicoOS, dbTransaction);
        }
        /// <summary>
        /// Returns true when the order has this service with this service type in any situation
        /// other than 'N'. This is the reverse of the 'N' filter in ValidaServicoOs, and lines with
        /// a null situation match neither.
        /// </summary>
        public bool ExisteServicoNaOs(OfiServicoOSModel Filtro, IDbTransaction dbTransaction = null)
        {
            string query = @" SELECT SERVICO Servico
                          FROM OFI_SERVICO_OS 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOS 
                            AND SERVICO = :Servico
                            AND TIPO_SERVICO = :TipoServico
                            AND SITUACAO <> 'N' ";

            var result = DbContext.Obter<OfiServicoOSModel>(query, Filtro, dbTransaction);

            return result != null ? true : false;

        }

        /// <summary>
        /// Returns the lancamento number of the order's line for this service that is not in
        /// situation 'N'. Service type is not filtered here.
        /// </summary>
        public int BuscaNroLancamentoN(int Empresa, int Revenda, int NroOs, int Servico, int Mecanico, IDbTransaction dbTransaction = null)
        {
            // The mechanic filter is added only for positive values. With Mecanico 0 the fragment
            // is empty and lines of any mechanic match, even though Mecanico is still bound as a
            // parameter.
            string VLMECANICO = (Mecanico > 0) ? " AND MECANICO = :Mecanico " : "";
            string query = $@" SELECT NRO_LANCAMENTO
                          FROM OFI_SERVICO_OS 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs 
                            AND SERVICO = :Servico
                            {VLMECANICO}
                            AND SITUACAO <> 'N'";

            // When several lines match, the first row returned supplies the number.
            var result = DbContext.ExecuteScalar<int>(query, new { Empresa, Revenda, NroOs, Servico, Mecanico }, dbTransaction);

            return result;
        }

        /// <summary>
        /// Returns the lancamento number of the line in situation 'N' with this service and service
        /// type. This is the complement of BuscaNroLancamentoN's filter, and it has no mechanic
        /// filter.
        /// </summary>
        public int BuscaNroLancamentoO(OfiServicoOSModel Filtro, IDbTransaction dbTransaction = null)
        {
            string query = $@" SELECT NRO_LANCAMENTO
                          FROM OFI_SERVICO_OS 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs 
                            AND SERVICO = :Servico
                            AND TIPO_SERVICO = :TipoServico
                            AND SITUACAO = 'N' ";

            var result = DbContext.ExecuteScalar<int>(query, Filtro, dbTransaction);

            return result;
        }

        /// <summary>
        /// Overwrites the description, mechanic note, quantity and service value of one line,
        /// whatever its situation. The note is bound from a property named OBSMecanico, so the
        /// model must expose it under that name.
        /// </summary>
        public void AtualizaServicoOsGravaCdt(OfiServicoOSModel Filtro, IDbTransaction transaction = null)
        {
            string query = $@"UPDATE OFI_SERVICO_OS SET 
                          DESCRICAO = :Descricao,
                          OBS_MECANICO = :OBSMecanico,
                          QUANTIDADE = :Quantidade,
                          VAL_SERVICO = :ValServico
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOS
                            AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(query, Filtro, transaction);
        }

        /// <summary>
        /// Reads the situation, mechanic, mechanic note and service start date of one line, found
        /// by its four key columns.
        /// </summary>
        public OfiServicoOsSituacaoModel ObterDadosOfiServicoOs(OfiServicoOsBaseModel Filtro, IDbTransaction transaction = null)
        {
            string query = $@" SELECT EMPRESA Empresa,
                                REVENDA Revenda,
                                NRO_OS NroOs,
                                NRO_LANCAMENTO NroLancamento,
                                SITUACAO Situacao,
                                MECANICO Mecanico,
                                OBS_MECANICO ObsMecanico,
                                DTA_INICIO_SERVICO DataInicioServico
                         FROM OFI_SERVICO_OS
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs
                           AND NRO_LANCAMENTO = :NroLancamento";

            return DbContext.Obter<OfiServicoOsSituacaoModel>(query, Filtro, transaction);
        }

        /// <summary>
        /// Sets SITUACAO on one line with no check of the current value, unlike AtualizaSevicoCdt,
        /// which only touches lines in 'E'.
        /// </summary>
        public void AtualizaSituacaoServicoOs(OfiServicoOsSituacaoModel Filtro, IDbTransaction transaction = null)
        {
            string query = $@" UPDATE OFI_SERVICO_OS SET
                                SITUACAO = :Situacao
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND NRO_OS = :NroOs
                                  AND NRO_LANCAMENTO = :NroLancamento ";

            DbContext.Execute(query, Filtro, transaction);
        }

        /// <summary>
        /// Records the start time, mechanic and note only while DTA_INICIO_SERVICO is still null. A
        /// second call on the same line changes nothing, so the first start time is kept.
        /// </summary>
        public void AtualizaDataServicoOs(OfiServicoOsDataSituacaoModel Filtro, IDbTransaction dbTransaction = null)
        {
            string stringPSql = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // The start time is inlined as a dialect-specific literal from DataHoraPSql, while the
            // other values stay as named parameters bound from Filtro.
            string query = $@" UPDATE OFI_SERVICO_OS SET
                            DTA_INICIO_SERVICO = {CNPUtils.DataHoraPSql(Filtro.DataInicioServico, stringPSql)},
                            MECANICO = :Mecanico,
                            OBS_MECANICO = :ObsMecanico                    
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs
                            AND NRO_LANCAMENTO = :NroLancamento 
                            AND DTA_INICIO_SERVICO IS NULL ";

            DbContext.Execute(query, Filtro, dbTransaction);
        }

        /// <summary>
        /// Updates one line only when it is in situation 'E'. It returns true when Execute reports
        /// more than zero affected rows, so a line in any other situation gives false.
        /// </summary>
        public bool AtualizaSevicoCdt(OfiServicoOSModel ServicoOs, IDbTransaction dbTransaction = null)
        {
            // Quantity and value are written only when Mecanico is positive. Each fragment ends
            // with a comma, so SITUACAO always follows and the SET list stays valid. With Mecanico
            // 0, only SITUACAO and OBS_MECANICO are set.
            string CONDICAOQTD = ServicoOs.Mecanico > 0 ? " QUANTIDADE = :Quantidade, " : "";
            string CONDICAOVAL = ServicoOs.Mecanico > 0 ? " VAL_SERVICO = :ValServico, " : "";
            string query = $@" UPDATE OFI_SERVICO_OS SET 
                            {CONDICAOQTD}
                            {CONDICAOVAL}
                            SITUACAO = :Situacao,
                            OBS_MECANICO = :OBSMecanico
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOS
                           AND NRO_LANCAMENTO = :NroLancamento 
                           AND SITUACAO = 'E' ";

            var result = DbContext.Execute(query, ServicoOs, dbTransaction) > 0;

            return result;
        }

    }

}
