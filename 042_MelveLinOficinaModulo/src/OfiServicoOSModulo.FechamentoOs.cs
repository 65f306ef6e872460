/*
 * Reads and updates rows of OFI_SERVICO_OS, the service lines of a workshop service order, by
 * running hand-written SQL through the shared DbContext with colon-prefixed named parameters. The
 * update methods locate one line by company, dealer, order number and launch number, or by contact
 * and solicitation, and change a few columns, most of them inside a caller-supplied transaction.
 * The read methods feed order closing, tax retention and the tablet screen. Some of them build
 * their SQL from fragments: brand checks through CNPMarcas and flag arguments decide which joins
 * and WHERE clauses are added. Because of this, the order in which fragments are appended matters.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    ///  Modulo para as tabelas de serviço da OS na oficina
    /// </summary>
    public partial class OfiServicoOSModulo : BaseModulo
    {
        /// <summary>
        /// Alterar o registro no banco de dados
        /// </summary>
        public string AlteraRegistroOfiServicoOs(UpdateManutencaoServicoOsModel registro, IDbTransaction transaction = null)
        {
            // Updates the editable fields of one service line. The four Original* parameters form
            // the WHERE key, and no key column appears in the SET list, so the row's identity
            // never changes. Every :Name placeholder is bound from the property of the same name
            // on registro.
            string sqlQuery =
                @"UPDATE OFI_SERVICO_OS SET 
                                MECANICO = :Mecanico,
                                CODIGO_TRIBUTACAO = :CodigoTributacao,
                                SITUACAO = :Situacao,
                                CORRETIVO = :Corretivo,
                                DESCRICAO = :Descricao,
                                OBS_MECANICO = :ObsMecanico,
                                OBSERVACAO = :Observacao,
                                TIPO_SERVICO = :TipoServicoOs
                            WHERE
                                EMPRESA = :OriginalEmpresa
                            AND REVENDA = :OriginalRevenda
                            AND NRO_OS = :OriginalNroOs
                            AND NRO_LANCAMENTO = :OriginalNroLancamento";

            // Failures are wrapped in the exception thrown below. A key that matches nothing does
            // not throw; it comes back as one of the two status strings instead.
            try
            {
                // count is the value DbContext.Execute returns for the UPDATE. The method treats
                // it as the number of rows changed. With the full four-column key this is expected
                // to be 0 or 1.
                int count = DbContext.Execute(sqlQuery, registro, transaction);

                // Any positive count gives the success message. Callers that need to know whether
                // a row existed must compare the returned text, because the return type is only a
                // string.
                if (count > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    // Reached when the key matched no row, for example when the launch number is
                    // stale. Nothing is thrown here, so a caller working inside a transaction
                    // carries on.
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // Any exception from the update is rethrown as BeltaroException. The full
                // ex.ToString() text, stack trace included, is concatenated straight onto the
                // Portuguese message with no separator. The constructor also receives the
                // remaining arguments "", null and 412.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_SERVICO_OS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Alteração do lançamento e nro da solicitação OFI_SERVICO_OS
        /// </summary>
        public void AlteraLancamentoSolicitacaoServico(AlteraLancamentoSolicitacaoServicoModel registro)
        {
            // Links a service line to a solicitation by writing NRO_LANCAMENTO_SOL and
            // NRO_SOLICITACAO. The line is found by the same four Original* key columns used by
            // the other updates.
            string sqlQuery =
                    @" UPDATE OFI_SERVICO_OS SET 
                                NRO_LANCAMENTO_SOL = :NroLancamentoSol,
                                NRO_SOLICITACAO = :NroSolicitacao
                            WHERE
                                EMPRESA = :OriginalEmpresa
                            AND REVENDA = :OriginalRevenda
                            AND NRO_OS = :OriginalNroOs
                            AND NRO_LANCAMENTO = :OriginalNroLancamento ";

            // This method takes no transaction argument, so the statement runs outside any
            // transaction the caller may hold. No row count is checked, so a key that matches
            // nothing passes silently.
            DbContext.Execute(sqlQuery, registro);
        }

        /// <summary>
        /// Alterar a Quantidade do Serviço na OS
        /// </summary>
        public void AlteraQuantidadeServico(AlteraQuantidadeServicoModel registro, IDbTransaction transaction = null)
        {
            // Changes only QUANTIDADE on one line, keyed by company, dealer, order and launch
            // number.
            string sqlQuery =
                    @" UPDATE OFI_SERVICO_OS SET 
                                QUANTIDADE = :Quantidade
                            WHERE
                                EMPRESA = :OriginalEmpresa
                            AND REVENDA = :OriginalRevenda
                            AND NRO_OS = :OriginalNroOs
                            AND NRO_LANCAMENTO = :OriginalNroLancamento ";

            // The result of Execute is ignored, so updating a line that does not exist raises no
            // error.
            DbContext.Execute(sqlQuery, registro, transaction);
        }

        /// <summary>
        /// Tells whether the order has at least one service line whose SITUACAO is not 'N'. The
        /// answer depends only on the presence of a row, not on how many rows match.
        /// </summary>
        public bool ExisteServicoSemNf(int empresa, int revenda, int nroOs)
        {
            // The query selects EMPRESA, which for a matching row always equals :empresa and is
            // therefore non-null. This lets the null check below work as an existence test. Rows
            // with a null SITUACAO fail the <> comparison in SQL and are not counted.
            string sqlQuery = @" Select EMPRESA
                                     from OFI_SERVICO_OS
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and NRO_OS  = :nroOs
                                                and SITUACAO <> 'N' ";

            // The scalar is read as int? so that an empty result can arrive as null rather than as
            // 0.
            int? retorno = DbContext.ExecuteScalar<int?>(sqlQuery, new { empresa, revenda, nroOs });
            // Example: if order 10 has lines with SITUACAO 'N' and 'O', the 'O' row matches,
            // EMPRESA is returned, and the method yields true. If every line is 'N', it yields
            // false.
            return retorno != null;
        }

        /// <summary>
        /// Alterar a Quantidade do Serviço na OS
        /// </summary>
        public void AlteraQuantidadeServicoNroSolicitacao(int empresa, int revenda, long contato, double? quantidade, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            // Unlike AlteraQuantidadeServico, this update locates the line through CONTATO and
            // NRO_SOLICITACAO instead of the order number, together with NRO_LANCAMENTO. Because
            // quantidade is a double?, a null argument writes NULL into QUANTIDADE.
            string sqlQuery =
                    @" UPDATE OFI_SERVICO_OS SET 
                                QUANTIDADE = :quantidade
                            WHERE
                                EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CONTATO = :contato
                            AND NRO_SOLICITACAO = :nroSolicitacao
                            AND NRO_LANCAMENTO = :nroLancamento ";

            // The anonymous object's member names match the lower-case placeholders one to one.
            // Renaming a parameter without also changing the SQL breaks the binding.
            DbContext.Execute(sqlQuery,
                              new
                              {
                                  empresa,
                                  revenda,
                                  contato,
                                  quantidade,
                                  nroSolicitacao,
                                  nroLancamento
                              },
                              transaction);
        }

        /// <summary>
        /// Returns the billable service lines of an order for closing, filtered by service-order
        /// type. The SQL is assembled in a fixed order: base joins, an optional brand-specific
        /// join, the WHERE clause, then type filters and brand filters. JOIN text must come before
        /// WHERE, so the sequence of the appends cannot be rearranged.
        /// </summary>
        public List<DTO.Models.Oficina.ServicosOSModel> ObterServicosFechamentoOs(int empresa, int revenda, int nroOs, char tipoServicoOS, DbTransaction dbTransaction = null)
        {
            // The brand is looked up first because it decides both the extra join and the extra
            // filters further down.
            var marcaPeca = GerMarcaModulo.ObterMarca(empresa, revenda);

            // All three joins are inner joins. A line with no matching type in OFI_TIPO_SERVICO,
            // no catalog entry in OFI_SERVICO, or no row in OFI_SOLICITACAO is therefore left out
            // of the result. The aliases SOS, TP, SE and OS are referenced by the fragments
            // appended later.
            string sqlQuery = @"Select SOS.SERVICO as Servico,                                                                
                               SOS.NRO_OS as NroOS,                                                                 
                               SOS.CONTATO as Contato,                                                               
                               SOS.EMPRESA as Empresa,                                                                
                               SOS.REVENDA as Revenda,                                                                
                               SOS.VAL_SERVICO as ValServico,                                                            
                               SE.MODELO_SERVICO as ModeloServico,                                                          
                               SE.MAODEOBRA as Maodeobra,                                                               
                               SOS.MAODEOBRA_PAF as MaodeobraPaf,                                                          
                               SE.DETALHAMENTO_ENGENHARIA as DetalhamentoEngenharia,                                                 
                               SE.ADICIONAL_SERVICO as AdicionalServico,                                                       
                               SOS.DESCRICAO as Descricao,                                                              
                               SE.ACRESCIMO_DESCONTO as AcrescimoDesconto,                                                      
                               SOS.TIPO_SERVICO as TipoServico,                                                           
                               TP.TIPO_SERVICO_OS as TipoServicoOS,                                                         
                               SOS.KIT as Kit,                                                                    
                               SOS.QUANTIDADE as Quantidade,                                                             
                               SOS.VAL_DESCONTO as ValDesconto,                                                           
                               SOS.PER_DESCONTO as PerDesconto,                                                           
                               SOS.NRO_LANCAMENTO as NroLancamento,                                                         
                               SE.CODIGO_TRIBUTACAO as CodigoTributacao,                                                       
                               SOS.BASE_INSS as BaseInss,                                                              
                               SE.RETER_INSS as ReterInss,                                                              
                               OS.GAR_RECALL_LANRERIA as GarRecallLANRERIA,                                                          
                               SOS.CORRETIVO as Corretivo                                                              
                          from OFI_SERVICO_OS SOS                                                          
                               inner join OFI_TIPO_SERVICO TP                                                    
                            on (TP.EMPRESA = SOS.EMPRESA                                                   
                           and  TP.REVENDA = SOS.REVENDA                                                    
                           and  TP.TIPO_SERVICO = SOS.TIPO_SERVICO)                                         
                               inner join OFI_SERVICO SE                                                         
                            on (SE.EMPRESA = SOS.EMPRESA                                                   
                           and  SE.SERVICO = SOS.SERVICO)                                                   
                               inner join OFI_SOLICITACAO OS                                                     
                            on (OS.EMPRESA = SOS.EMPRESA                                                   
                           and  OS.REVENDA = SOS.REVENDA                                                    
                           and  OS.CONTATO = SOS.CONTATO                                                    
                           and  OS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)";

            // The SOTS join is added only for the SCA brand with type 'G'. That is exactly the
            // case in which the GOOD_WILL filter below refers to SOTS, so the join and the filter
            // must keep the same condition.
            if (CNPMarcas.VerificaMarca(marcaPeca, "SCA") && tipoServicoOS == 'G')
            {
                // A left outer join, so 'G' lines without a row in SCA_OFI_TIPO_SERVICO are kept,
                // with SOTS columns null.
                sqlQuery += @" left outer join SCA_OFI_TIPO_SERVICO SOTS
                       on (SOTS.EMPRESA = SOS.EMPRESA
                      and SOTS.REVENDA = SOS.REVENDA
                      and SOTS.TIPO_SERVICO = SOS.TIPO_SERVICO)";
            }

            // The base filter keeps lines that are not in situation 'B' and have a positive
            // quantity. nroOs is a single int, so the IN list holds one value and acts as
            // equality.
            sqlQuery += @" where SOS.EMPRESA = :empresa
                        and SOS.REVENDA = :revenda
                        and SOS.NRO_OS in ( :nroOs )
                        and SOS.SITUACAO <> 'B'
                        and SOS.QUANTIDADE > 0";

            // Each recognised letter restricts the result to lines whose type has the same
            // TIPO_SERVICO_OS. Example: 'E' keeps only lines with TP.TIPO_SERVICO_OS = 'E'.
            switch (tipoServicoOS)
            {
                case 'I':
                    sqlQuery += " and TP.TIPO_SERVICO_OS = 'I'";
                    break;
                case 'E':
                    sqlQuery += " and TP.TIPO_SERVICO_OS = 'E'";
                    break;
                case 'G':
                    sqlQuery += " and TP.TIPO_SERVICO_OS = 'G'";
                    break;
                case 'R':
                    sqlQuery += " and TP.TIPO_SERVICO_OS = 'R'";
                    break;
                case 'F':
                    sqlQuery += " and TP.TIPO_SERVICO_OS = 'F'";
                    break;
                // 'H' adds no type filter, so lines of every type are returned. A letter not
                // listed in the switch has the same effect, because the switch has no default
                // branch.
                case 'H':
                    break;
            }

            // For the SCA brand, lines with type 'C' are always excluded, whatever tipoServicoOS
            // is.
            if (CNPMarcas.VerificaMarca(marcaPeca, "SCA"))
            {
                sqlQuery += @" and TP.TIPO_SERVICO_OS <> 'C'";
                if (tipoServicoOS == 'G')
                {
                    // COALESCE treats a missing flag, including the null produced when the left
                    // join found no SOTS row, as 'N'. Example: for SCA with 'G', a line is kept
                    // only when it is a 'G' type, not 'C', its GOOD_WILL is null or 'N', and
                    // SCA_CONTRATO_MANUTENCAO is null or 'N'.
                    sqlQuery += @" and COALESCE(SOTS.GOOD_WILL,'N') = 'N'
                              and COALESCE(TP.SCA_CONTRATO_MANUTENCAO,'N') = 'N'";
                }
            }

            // Only empresa, revenda and nroOs are bound. Every condition that depends on brand or
            // type is written into the SQL text as a literal.
            return DbContext.ObterLista<DTO.Models.Oficina.ServicosOSModel>(sqlQuery, new { empresa, revenda, nroOs }, dbTransaction);
        }

        /// <summary>
        /// Returns every stored column of the service lines that match company, dealer, order and
        /// service. NroLancamento and Kit narrow the search only when they are positive.
        /// permiteDesconto, which defaults to true, limits the result to lines whose discount type
        /// is 'G' or 'N'.
        /// </summary>
        public List<OfiServicoOSModel> ObterServicoOSPorItem(ObterServicoOSPorItemModel parametro, IDbTransaction dbTransaction = null, bool permiteDesconto = true)
        {
            //Obtem os itens da OS pelo número do lançamento da OS, kit e serviço.
            string sqlQuery = @" Select            OSO.EMPRESA Empresa,
					                                               OSO.REVENDA Revenda,
					                                               OSO.NRO_OS NroOS,
					                                               OSO.NRO_LANCAMENTO NroLancamento,
					                                               OSO.CONTATO Contato,
					                                               OSO.NRO_SOLICITACAO NroSolicitacao,
					                                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
					                                               OSO.MECANICO Mecanico,
					                                               OSO.SERVICO Servico,
					                                               OSO.KIT Kit,
					                                               OSO.CODIGO_TRIBUTACAO CodigoTributacao,
					                                               OSO.TIPO_SERVICO TipoServico,
					                                               OSO.DTA_REQUISICAO DtaRequisicao,
					                                               OSO.NRO_REQUISICAO NroRequisicao,
					                                               OSO.QUANTIDADE Quantidade,
					                                               OSO.VAL_DESCONTO ValDesconto,
					                                               OSO.PER_DESCONTO PerDesconto,
					                                               OSO.VAL_SERVICO ValServico,
					                                               OSO.VAL_SERVICO_IMP ValServicoIMP,
					                                               OSO.TIPO_DESCONTO TipoDesconto,
					                                               OSO.TIPO_REQUISICAO TipoRequisicao,
					                                               OSO.VAL_ISS_RETIDO ValIssRetido,
					                                               OSO.SITUACAO Situacao,
					                                               OSO.OBSERVACAO Observacao,
					                                               OSO.DTA_INICIO_SERVICO DtaInicioServico,
					                                               OSO.SIT_GARANTIA_GM SitGarantiaGm,
					                                               OSO.NRO_PRODUTIVOS NroProdutivos,
					                                               OSO.DESCRICAO Descricao,
					                                               OSO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
					                                               OSO.CONTATO_DES ContatoDes,
					                                               OSO.NUMERO_NF_DESPESA NumeroNFDespesa,
					                                               OSO.EMPRESA_NF_DESPESA EmpresaNFDespesa,
					                                               OSO.REVENDA_NF_DESPESA RevendaNFDespesa,
					                                               OSO.SERIE_NF_DESPESA SerieNFDespesa,
					                                               OSO.TPTRANS_NF_DESPESA TptransNFDespesa,
					                                               OSO.CONTADOR_NF_DESPESA ContadorNFDespesa,
					                                               OSO.VAL_INSS_RETIDO ValINSSRetido,
					                                               OSO.VAL_BASE_PCC ValBasePcc,
					                                               OSO.VAL_PIS_ST ValPisSt,
					                                               OSO.VAL_COFINS_ST ValCofinsSt,
					                                               OSO.VAL_CSLL ValCSLL,
					                                               OSO.VAL_DESCONTO_IRRF ValDescontoIrrf,
					                                               OSO.OBS_MECANICO OBSMecanico,
					                                               OSO.MAODEOBRA_PAF MaoDeObraPAF,
					                                               OSO.BASE_INSS BaseINSS,
					                                               OSO.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,
					                                               OSO.CLAIM_NO_ILS ClaimNoILS,
					                                               OSO.DAMAGE_CAUSING_ILS DamageCausingILS,
					                                               OSO.VAL_BASE_PIS_ST ValBasePisSt,
					                                               OSO.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                                                   OSO.CORRETIVO Corretivo,
					                                               OSO.COD_BARRAS CodBarras,
                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ 
                            from OFI_SERVICO_OS OSO
                           where OSO.EMPRESA = :Empresa
                             and OSO.REVENDA = :Revenda
                             and OSO.NRO_OS = :NroOs
                             and OSO.SERVICO = :Servico";

            // A null or non-positive launch number is treated as "any launch", so the filter is
            // skipped.
            if (parametro.NroLancamento != null)
            {
                if (parametro.NroLancamento > 0)
                {
                    sqlQuery += " and OSO.NRO_LANCAMENTO = :NroLancamento";
                }
            }

            // The kit works the same way: null, 0 or negative means lines from any kit match.
            if (parametro.Kit != null)
            {
                if (parametro.Kit > 0)
                {
                    sqlQuery += " and OSO.KIT = :Kit";
                }
            }

            // In SQL, IN does not match null, so with this filter lines whose TIPO_DESCONTO is
            // null are excluded. Passing false returns lines with every discount type, including
            // null.
            if (permiteDesconto)
            {
                sqlQuery += " and OSO.TIPO_DESCONTO in ('G', 'N')";
            }

            // NroLancamento and Kit are always supplied as parameters, even when the SQL text
            // omitted their placeholders above.
            return DbContext.ObterLista<OfiServicoOSModel>(sqlQuery, new { parametro.Empresa, parametro.Revenda, parametro.NroOs, parametro.Servico, parametro.NroLancamento, parametro.Kit }, dbTransaction);
        }

        /// <summary>
        /// Fetches a single service line by its full key together with the catalog's RETER_INSS
        /// flag. Apart from that flag, the column list is the same as in ObterServicoOSPorItem, so
        /// a field added to the model has to be added to both queries.
        /// </summary>
        public OfiServicoOSModel ObterServicoOsReterInss(int empresa, int revenda, int nroOs, int lancamento, IDbTransaction transaction = null)
        {
            string sqlQuery = @" Select            OSO.EMPRESA Empresa,
					                                               OSO.REVENDA Revenda,
					                                               OSO.NRO_OS NroOS,
					                                               OSO.NRO_LANCAMENTO NroLancamento,
					                                               OSO.CONTATO Contato,
					                                               OSO.NRO_SOLICITACAO NroSolicitacao,
					                                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
					                                               OSO.MECANICO Mecanico,
					                                               OSO.SERVICO Servico,
					                                               OSO.KIT Kit,
					                                               OSO.CODIGO_TRIBUTACAO CodigoTributacao,
					                                               OSO.TIPO_SERVICO TipoServico,
					                                               OSO.DTA_REQUISICAO DtaRequisicao,
					                                               OSO.NRO_REQUISICAO NroRequisicao,
					                                               OSO.QUANTIDADE Quantidade,
					                                               OSO.VAL_DESCONTO ValDesconto,
					                                               OSO.PER_DESCONTO PerDesconto,
					                                               OSO.VAL_SERVICO ValServico,
					                                               OSO.VAL_SERVICO_IMP ValServicoIMP,
					                                               OSO.TIPO_DESCONTO TipoDesconto,
					                                               OSO.TIPO_REQUISICAO TipoRequisicao,
					                                               OSO.VAL_ISS_RETIDO ValIssRetido,
					                                               OSO.SITUACAO Situacao,
					                                               OSO.OBSERVACAO Observacao,
					                                               OSO.DTA_INICIO_SERVICO DtaInicioServico,
					                                               OSO.SIT_GARANTIA_GM SitGarantiaGm,
					                                               OSO.NRO_PRODUTIVOS NroProdutivos,
					                                               OSO.DESCRICAO Descricao,
					                                               OSO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
					                                               OSO.CONTATO_DES ContatoDes,
					                                               OSO.NUMERO_NF_DESPESA NumeroNFDespesa,
					                                               OSO.EMPRESA_NF_DESPESA EmpresaNFDespesa,
					                                               OSO.REVENDA_NF_DESPESA RevendaNFDespesa,
					                                               OSO.SERIE_NF_DESPESA SerieNFDespesa,
					                                               OSO.TPTRANS_NF_DESPESA TptransNFDespesa,
					                                               OSO.CONTADOR_NF_DESPESA ContadorNFDespesa,
					                                               OSO.VAL_INSS_RETIDO ValINSSRetido,
					                                               OSO.VAL_BASE_PCC ValBasePcc,
					                                               OSO.VAL_PIS_ST ValPisSt,
					                                               OSO.VAL_COFINS_ST ValCofinsSt,
					                                               OSO.VAL_CSLL ValCSLL,
					                                               OSO.VAL_DESCONTO_IRRF ValDescontoIrrf,
					                                               OSO.OBS_MECANICO OBSMecanico,
					                                               OSO.MAODEOBRA_PAF MaoDeObraPAF,
					                                               OSO.BASE_INSS BaseINSS,
					                                               OSO.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,
					                                               OSO.CLAIM_NO_ILS ClaimNoILS,
					                                               OSO.DAMAGE_CAUSING_ILS DamageCausingILS,
					                                               OSO.VAL_BASE_PIS_ST ValBasePisSt,
					                                               OSO.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                                                   OSO.CORRETIVO Corretivo,
					                                               OSO.COD_BARRAS CodBarras,
                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ ,
                                SERV.RETER_INSS ReterInss
                            from OFI_SERVICO_OS OSO, OFI_SERVICO SERV
                           where OSO.EMPRESA = :empresa
                             and OSO.REVENDA = :revenda
                             and OSO.NRO_OS = :nroOs
                             and OSO.NRO_LANCAMENTO = :lancamento
                             and SERV.EMPRESA = OSO.EMPRESA 
                             and SERV.SERVICO = OSO.SERVICO ";

            // The comma join with SERV matches on EMPRESA and SERVICO, so a line whose service is
            // missing from OFI_SERVICO produces no row. Obter returns one OfiServicoOSModel for
            // the key.
            return DbContext.Obter<OfiServicoOSModel>(sqlQuery, new { empresa, revenda, nroOs, lancamento }, transaction);
        }

        /// <summary>
        /// Writes the discount and withholding results of one launch in a single statement:
        /// percentage and value discount, franchise discount, ISS and INSS withheld, and the IRRF
        /// value, rate, base and category. The target row is keyed by Empresa, Revenda, NroOS and
        /// NroLancamento taken from the model.
        /// </summary>
        public void AtualizarValoresPorLancamento(AtualizarValoresServicoPorLancamentoModel model, DbTransaction dbTransaction = null)
        {
            var queryUpdate = @"Update OFI_SERVICO_OS
                           set PER_DESCONTO = :PerDesconto,
                               VAL_DESCONTO = :ValDesconto,
                               VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
                               TIPO_DESCONTO = :TipoDesconto,
                               VAL_ISS_RETIDO = :ValIssRetido,
                               VAL_INSS_RETIDO = :ValInssRetido,
                               VAL_DESCONTO_IRRF = :ValDescontoIrrf,
                               PCT_IRRF = :PctIrrf,
                               BASE_DESCONTO_IRRF = :BaseDescontoIrrf,
                               DESC_CATEGORIA_IRRF = :DescCategoriaIrrf
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS  = :NroOS
                           and NRO_LANCAMENTO = :NroLancamento";

            // Every column in the SET list is overwritten with the model's values, so a property
            // left null on the model stores NULL.
            DbContext.Execute(queryUpdate, model, dbTransaction);
        }

        /// <summary>
        /// Reads the CORRETIVO flag of an order's service. The lookup is keyed by service type and
        /// service code rather than by launch number, and it runs without a transaction argument.
        /// </summary>
        public char? ObterCorretivo(int empresa, int revenda, int nroOs, string tipoServico, int servico)
        {
            string sql = @"SELECT CORRETIVO 
                         FROM OFI_SERVICO_OS            
                        WHERE EMPRESA      = :empresa
                          AND REVENDA      = :revenda
                          AND NRO_OS   = :nroOs
                          AND TIPO_SERVICO = :tipoServico
                          AND SERVICO      = :servico ";

            // Returned as char? so that the absence of a matching line can be represented as null.
            return DbContext.ExecuteScalar<char?>(sql, new { empresa, revenda, nroOs, tipoServico, servico });
        }

        /// <summary>
        /// Retorna qual a configuração da requisição no Serviço
        /// </summary>
        public int? ObterTipoRequisicao(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
        {
            // Reads TIPO_REQUISICAO for one line by its full key, inside the caller's transaction
            // when one is given.
            return DbContext.ObterScalar<int?>(@"SELECT TIPO_REQUISICAO
                                                from OFI_SERVICO_OS
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and NRO_OS = :nroOs
                                                 and NRO_LANCAMENTO = :nroLancamento",
                    new { empresa, revenda, nroOs, nroLancamento }, transaction);
        }

        /// <summary>
        /// CDT Tablet
        /// Retorno dos serviços da Ordem de serviço
        /// </summary>
        public List<OfiServicoOsIniciaCdt> RetornaDadosOfiServicoOsCdt(int empresa, int revenda, int nroOs, int mecanico, char mostrarTodosServicos, IDbTransaction transaction = null, string marca = null)
        {
            //Datas de agendamento para cada serviço da os
            string sqlQuery = @"select (select min(AGE.DTA_AGENDAMENTO)
		                           from OFI_PROGRAMACAO_OFICINA AGE
		                          where AGE.EMPRESA = SOS.EMPRESA
		                            and AGE.REVENDA = SOS.REVENDA	
		                            and AGE.NRO_OS = SOS.NRO_OS
		                            and AGE.NRO_LANCAMENTO_OS = SOS.NRO_LANCAMENTO
		                            and AGE.SITUACAO = 'A') DtaAgendamento,
                                  SOS.NRO_LANCAMENTO NroLancamento,
                                  SOS.TIPO_SERVICO TipoServico,
                                  SOS.QUANTIDADE Quantidade,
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
                                        and MO.MAODEOBRA = SE.MAODEOBRA) DesResumida
                           from OFI_SERVICO_OS SOS
                          where SOS.EMPRESA = :empresa
                            and SOS.REVENDA = :revenda
                            and SOS.NRO_OS = :nroOs";

            // For RENNOTIA brand the mechanic filter is not applied, so mostrarTodosServicos has no
            // effect, and status 'E' is also listed. Ordering is by the first select column
            // (earliest scheduling date), then the fifth (ModeloServico).
            if (!string.IsNullOrEmpty(marca) && CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
            {
                //Deve aparecer mesmo esperando, concluído ou orçados
                sqlQuery += @" AND SOS.SITUACAO IN ('O', 'P', 'A', 'E')
                    ORDER BY 1, 5";
            }
            else
            {
                // With 'N', the tablet shows only lines assigned to this mechanic, plus lines that
                // have no mechanic yet. Any other value skips the filter and shows the lines of
                // all mechanics.
                if (mostrarTodosServicos == 'N')
                {
                    // The explicit IS NULL branch is needed because comparing a null MECANICO with
                    // :mecanico would not match.
                    sqlQuery += " and ((SOS.MECANICO = :mecanico) or (SOS.MECANICO is null))";
                }
                // For brands other than RENNOTIA, only situations 'O', 'P' and 'A' are listed.
                // Ordering is by the earliest active scheduling date, which is null for lines that
                // have no schedule with situation 'A'.
                sqlQuery += @" and SOS.SITUACAO in ('O', 'P', 'A')
                    order by 1";
            }

            // mecanico is always bound, even when neither branch added its placeholder. Every
            // lookup column (ModeloServico, MaodeObra, DetalhamentoEngenharia, AdicionalServico,
            // DesResumida) comes from a correlated subquery and is null when the catalog row is
            // missing. The line itself is still returned in that case.
            var ret = DbContext.ObterLista<OfiServicoOsIniciaCdt>(sqlQuery, new { empresa, revenda, nroOs, mecanico }, transaction);

            return ret;
        }
    }
}
