/*
 * Reads and updates data for a single service order, found by company, branch and order number in
 * OFI_ORDEM_SERVICO. Most methods build an anonymous parameter object whose property names match
 * the colon-prefixed placeholders in their SQL, then hand both to the base class's DbContext,
 * which runs the statement and maps the aliased columns onto the result model. The methods keep no
 * state between calls and need no call order. Four of them take an optional transaction, so a read
 * or the situation update can run inside a caller's transaction. The request lookup works in two
 * steps: it first reads the order's service counts and contact, then uses them to shape and filter
 * the request query.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Returns the order number and its situation for one order. nroOs is nullable, so a caller
        /// may pass null and the placeholder is bound to null.
        /// </summary>
        public RetornaSituacaoOrdemServicoModel RetornaSituacaoOrdemServico(int empresa, int revenda, int? nroOs)
        {
            var parametros = new
            {
                empresa,
                revenda,
                nroOs
            };
            string strSQL = @"Select NRO_OS NroOs, SITUACAO_OS SituacaoOs from OFI_ORDEM_SERVICO
                        where EMPRESA = :empresa
                   and REVENDA = :revenda
                   and NRO_OS  = :nroOs ";
            return base.DbContext.Obter<RetornaSituacaoOrdemServicoModel>(strSQL, parametros);
        }

        /// <summary>
        /// Sets SITUACAO_XENTRY to the literal 'P' on the matching order row. If no order matches,
        /// no row is changed. The caller's transaction, which may be null, is passed straight
        /// through to Execute.
        /// </summary>
        public void AlteraSituacaoXentryParaP(int empresa, int revenda, int nroOS, IDbTransaction transaction = null)
        {
            var parametros = new
            {
                empresa,
                revenda,
                nroOS
            };
            string strSQL = @"update OFI_ORDEM_SERVICO 
                                        set SITUACAO_XENTRY = 'P'
                                        where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and NRO_OS = :nroOS ";
            base.DbContext.Execute(strSQL, parametros, transaction, true, false);
        }

        /// <summary>
        /// Returns the order number read back from the table for the order described by pFiltro.
        /// Company and branch are checked before any database call.
        /// </summary>
        public long ObtemNumeroOS(ObtemNumeroOSRequestModel pFiltro)
        {
            // A zero company or branch ends the call with a BeltaroException carrying 412. For
            // example, a filter with Empresa 0 fails here even if Revenda and NrOS are set.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException(strEmpresa, null, 412);
            }
            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException(strRevenda, null, 412);
            }
            // The placeholders are bound by name to pFiltro's Empresa, Revenda and NrOS
            // properties, so the request model must keep those property names.
            string strSQL = @"SELECT NRO_OS
                                FROM OFI_ORDEM_SERVICO
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND NRO_OS = :NrOS";
            return base.DbContext.ExecuteScalar<long>(strSQL, pFiltro);
        }

        /// <summary>
        /// Lists the requests tied to an order's contact rather than to the order number. The
        /// filter depends on the orcamento flag and on which service counts on the order are above
        /// zero.
        /// </summary>
        public List<DadosOfiSolicitacao> RetornaOfiSolicitacao(int empresa, int revenda, int nroOs, bool orcamento = false)
        {
            List<string> listaFiltro = new List<string>();
            string strSQL = string.Empty;
            string strBusca = @"Select SERVICO_EXTERNO ServicoExterno,
                                   SERVICO_INTERNO ServicoInterno,
                                   SERVICO_REVISAO ServicoRevisao,
                                   SERVICO_GARANTIA ServicoGarantia,
                                   CONTATO Contato
                              from OFI_ORDEM_SERVICO
                             where EMPRESA  = :empresa
                               and REVENDA  = :revenda
                               and NRO_OS   = :nroOs";
            // The first query reads the order's four service counts and its contact. A null result
            // means there is no matching order.
            var retornoBusca = base.DbContext.Obter<OfiOrdemServicoSolicitacaoAux>(strBusca,
                new
                {
                    empresa,
                    revenda,
                    nroOs
                });
            // With no matching order, strSQL stays empty and listaFiltro stays empty, so an empty
            // list is returned without running the list query.
            if (retornoBusca is not null)
            {
                // Each service kind with a count above zero adds its one-letter code to the
                // filter. For example, ServicoExterno 1, ServicoInterno 0, ServicoRevisao 0 and
                // ServicoGarantia 2 gives ["E", "G"].
                if (retornoBusca.ServicoExterno > 0)
                {
                    listaFiltro.Add("E");
                }
                if (retornoBusca.ServicoInterno > 0)
                {
                    listaFiltro.Add("I");
                }
                if (retornoBusca.ServicoRevisao > 0)
                {
                    listaFiltro.Add("R");
                }
                if (retornoBusca.ServicoGarantia > 0)
                {
                    listaFiltro.Add("G");
                }
                // Requests are matched by the order's CONTATO, so requests from other rows that
                // share the contact can be returned. The CASE expressions add text labels beside
                // the raw codes. RENNOTIA_SERVICE_MEASURE values 1 to 3 get fixed labels, and
                // SITUACAO_NF falls back to 'Aberto' for any value not listed.
                strSQL = @"SELECT EMPRESA Empresa,
								REVENDA Revenda,
								CONTATO Contato,
								NRO_SOLICITACAO NroSolicitacao,
								NRO_ORCAMENTO NroOrcamento,
								DES_SOLICITACAO DesSolicitacao,
								SITUACAO Situacao,
								TIPO_SERVICO_OS TipoServicoOs,
								TIPO_SERVICO TipoServico,
								PROBLEMA Problema,
								DTA_PROVAVEL DtaProvavel,
								BRIRAZO_PECA BrirazoPeca,
								PROXIMO_SERVICO ProximoServico,
								INFORMADA_ATENDIMENTO InformadaAtendimento,
								DES_DIAGNOSTICO DesDiagnostico,
								POLITICA_PRECO_PECA PoliticaPrecoPeca,
								RECLAMACAO_GWM ReclamacaoGwm,
								COD_CCC_RECLAMACAO CodCccReclamacao,
								CATEGORIA_SERVICO CategoriaServico,
								SECAO_OFICINA SecaoOficina,
								ITEM_CHECKLIST ItemChecklist,
								MOTIVO_CANCELAMENTO MotivoCancelamento,
								CONTADOR_CUPOM_FISCAL ContadorCupomFiscal,
								NUMERO_COO NumeroCoo,
								QUANDO_OCORREM QuandoOcorrem,
								ONDE_OCORREM OndeOcorrem,
								FREQ_OCORREM FreqOcorrem,
								HIST_VEICULO HistVeiculo,
                                TIPO_BARULHO TipoBarulho,
                                TIPO_PISO TipoPiso,
								TIPO_SOLICITACAO_MONTADORA TipoSolicitacaoMontadora,
								ASSIST_TECNICA_1 AssistTecnica1,
								ASSIST_TECNICA_2 AssistTecnica2,
								ASSIST_TECNICA_3 AssistTecnica3,
								ASSIST_TECNICA_4 AssistTecnica4,
								ASSIST_TECNICA_5 AssistTecnica5,
								ITEM_ESTOQUE_CAUSADOR_1 ItemEstoqueCausador1,
								ITEM_ESTOQUE_CAUSADOR_2 ItemEstoqueCausador2,
								ITEM_ESTOQUE_CAUSADOR_3 ItemEstoqueCausador3,
								ITEM_ESTOQUE_CAUSADOR_4 ItemEstoqueCausador4,
								ITEM_ESTOQUE_CAUSADOR_5 ItemEstoqueCausador5,
								COD_FALHA CodFalha,
								CAUSADOR_PROBLEMA CausadorProblema,
								TIPO_SERVICO_OS_ANTERIOR TipoServicoOsAnterior,
								ATUALIZADO_ELSA_ILS AtualizadoElsaIls,
								NUMERO_COO_DAV NumeroCooDav,
								IMPRIMU_OS ImprimuOs,
								DTA_INCLUSAO DtaInclusao,
								DES_CANCELAMENTO DesCancelamento,
								ID_VWB_COR_SERVICO IdVwbCorServico,
								COD_BARRAS CodBarras,
								RENNOTIA_SERVICE_MEASURE RennotiaServiceMeasure,
								CASE 
									WHEN RENNOTIA_SERVICE_MEASURE = 1 THEN 'Manutenção'
									WHEN RENNOTIA_SERVICE_MEASURE = 2 THEN 'Reclamação'
									WHEN RENNOTIA_SERVICE_MEASURE = 3 THEN 'Desejo do Cliente'
									ELSE RENNOTIA_SERVICE_MEASURE
								END RennotiaServiceMeasureDes,
								RENAULT_EDR RenaultEdr,
								TIPO_REVISAO_SERVICO TipoRevisaoServico,
								GAR_RECALL_LANRERIA GarRecallLanreria,
								CONFIRMADO_CLIENTE ConfirmadoCliente,
								PESQUISAR Pesquisar,
								REVISAO_EXPRESSA RevisaoExpressa,
								RECLAME_CLIENTE_RENAULT ReclameClienteRenault,
								DTA_EXCLUSAO DtaExclusao, 
								STATUS_REPARO_PEND StatusReparoPend, 
								DES_SOLICITACAO_DETALHADA DesSolicitacaoDetalhada,
								MECANICO Mecanico,
                                case when SITUACAO_NF = 'A' then 'Aberto'
                                      when SITUACAO_NF = 'P' then 'Pend. Frente Caixa'
                                      when SITUACAO_NF = 'F' then 'Frente Caixa'
                                      when SITUACAO_NF = 'E' then 'Encerrada/Faturada'
                                      else 'Aberto' end SituacaoNfDesc,
                                SITUACAO_NF SituacaoNf
                            from OFI_SOLICITACAO
                            where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";
                // The branches are mutually exclusive and orcamento wins. When it is true, the
                // service-type list is ignored and only situations 1 and 2 are kept.
                if (orcamento)
                {
                    strSQL += " and SITUACAO in (1, 2)";
                }
                else if (listaFiltro.Count != 0)
                {
                    // With the ["E", "G"] example, only requests whose TIPO_SERVICO_OS is E or G
                    // and whose situation is 6, 7 or 9 are returned. The list is bound through the
                    // filtro parameter.
                    strSQL += " and TIPO_SERVICO_OS in :filtro and SITUACAO in (6, 7, 9) ";
                }
                else
                {
                    // If no service count is above zero, no type filter is added. Every request
                    // for the contact in situation 6, 7 or 9 is kept.
                    strSQL += " and SITUACAO in (6, 7, 9)";
                }
                // This clause is appended after whichever branch ran, so results always come back
                // in request-number order.
                strSQL += " Order by NRO_SOLICITACAO ";
            }
            if (retornoBusca is null)
            {
                return new List<DadosOfiSolicitacao>();
            }
            // The contact and the service-type list from the first query feed the placeholders.
            // Filtro is always supplied, even when the chosen SQL does not reference it.
            var lista = base.DbContext.ObterLista<DadosOfiSolicitacao>(strSQL,
                new
                {
                    empresa,
                    revenda,
                    contato = retornoBusca?.Contato,
                    filtro = listaFiltro
                });
            return lista;
        }

        /// <summary>
        /// Computes the due date and the authorizing user's login for each service kind on one
        /// order. The caller's transaction is passed through.
        /// </summary>
        public DadosVencimentoOS ObterDadosVencimentoOS(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            var parametros = new
            {
                empresa,
                revenda,
                nroOs
            };
            // A due date is the emission date plus the branch's day count, and only when both that
            // count and the order's service count are above zero; otherwise it is NULL. For
            // example, with DIAS_VENCIMENTO_OS_E 30 and SERVICO_EXTERNO 1, VencimentoOSExt is 30
            // days after DTA_EMISSAO. The PMS column uses the warranty day count. Each login
            // subquery yields NULL when no user matches. The inner join means that no row comes
            // back when OFI_PARAMETRO has no row for the order's company and branch.
            string strSQL = @"Select
                        case when (PAR.DIAS_VENCIMENTO_OS_E > 0 AND OS.SERVICO_EXTERNO > 0)
                            then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_E
                            else NULL end VencimentoOSExt, 
                        case when (PAR.DIAS_VENCIMENTO_OS_I > 0 AND OS.SERVICO_INTERNO > 0)
                            then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_I
                            else NULL end VencimentoOSInt,
                        case when (PAR.DIAS_VENCIMENTO_OS_G > 0 AND OS.SERVICO_GARANTIA > 0)
                            then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G
                            else NULL end VencimentoOSGar,
                        case when (PAR.DIAS_VENCIMENTO_OS_R > 0 AND OS.SERVICO_REVISAO > 0)
                            then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_R
                            else NULL end VencimentoOSRev,
                        case when (PAR.DIAS_VENCIMENTO_OS_G > 0 AND OS.SERVICO_PMS_SCANIA > 0)
                            then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G
                            else NULL end VencimentoOSPms,
                        (Select US.LOGIN from GER_USUARIO US
                        where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_E) AutorizanteOSExt,
                        (Select US.LOGIN from GER_USUARIO US
                        where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_I) AutorizanteOSInt,
                        (Select US.LOGIN from GER_USUARIO US
                        where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_G) AutorizanteOSGar,
                        (Select US.LOGIN from GER_USUARIO US 
                        where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_R) AutorizanteOSRev, 
                        (Select US.LOGIN from GER_USUARIO US
                        where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_PMS_SCA) AutorizanteOSPms
                        from OFI_ORDEM_SERVICO OS
                            inner join (Select EMPRESA,
                                                REVENDA,
                                                DIAS_VENCIMENTO_OS_R,
                                                DIAS_VENCIMENTO_OS_G,
                                                DIAS_VENCIMENTO_OS_I,
                                                DIAS_VENCIMENTO_OS_E
                                            from OFI_PARAMETRO) PAR on PAR.EMPRESA = OS.EMPRESA
                                                                and PAR.REVENDA = OS.REVENDA
                        where OS.EMPRESA = :empresa
                        and OS.REVENDA = :revenda
                        and OS.NRO_OS  = :nroOs";
            return base.DbContext.Obter<DadosVencimentoOS>(strSQL, parametros, transaction);
        }

        /// <summary>
        /// Reads the three FORDCAM columns of one order, using the caller's transaction if one is
        /// given.
        /// </summary>
        public DadosOSCaminhoesFord ObterDadosOsCaminhoesFord(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            var parametros = new
            {
                empresa,
                revenda,
                nroOs
            };
            string strSQL = @"Select TIPOOS_FORDCAM   TipoOSFordCam,
                               NUMEROBO_FORDCAM NumeroBOFordCam,
                               MOTIVOOS_FORDCAM MotivoOSFordCam
                          from OFI_ORDEM_SERVICO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";
            return base.DbContext.Obter<DadosOSCaminhoesFord>(strSQL, parametros, transaction);
        }

        /// <summary>
        /// Reads the order's four payer-source columns, one each for external, revision, internal
        /// and warranty service, in a single row.
        /// </summary>
        public FontePagadoraAutoService ObterFontePagadoraAutoService(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            var parametros = new
            {
                empresa,
                revenda,
                nroOs
            };
            string strSQL = @"Select FONTE_PAGADORA_EXT FontePagadoraExt,
                               FONTE_PAGADORA_REV FontePagadoraRev,
                               FONTE_PAGADORA_INT FontePagadoraInt,
                               FONTE_PAGADORA_GAR FontePagadoraGar 
                          from OFI_ORDEM_SERVICO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";
            return base.DbContext.Obter<FontePagadoraAutoService>(strSQL, parametros, transaction);
        }
    }
}
