/*
 * Reads and updates rows of OFI_SERVICO_OS, the service lines of an order, keyed by EMPRESA and
 * REVENDA plus either NRO_OS or CONTATO with NRO_SOLICITACAO. The read methods build SQL whose
 * column aliases match OfiServicoOSModel property names, so DbContext can fill the models. Some
 * read methods also join OFI_SERVICO for fields of the service catalog. The update methods change
 * situation, values, discounts, description, dates, productive and barcode. Most of them pass an
 * optional transaction straight to DbContext, so a caller can group several changes in one unit of
 * work. ListaNumerica turns comma-separated text into a numeric list for the IN filters.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
#region Usings Basicos

using MelveLin.DTO.Models.Oficina;
using Dapper;
using System.Data;
using System.Data.Common;
using MelveLin.Infra;
using MelveLin.DTO.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;

#endregion

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiServicoOSModulo : BaseModulo
    {

        /// <summary>
        /// Returns every service line of one order, optionally narrowed to one launch number, one
        /// request launch number, or both. A value of -1 (the default) means "do not filter". Any
        /// value from 0 up adds the filter, so 0 is a real filter and not a wildcard.
        /// </summary>
        public List<OfiServicoOSModel> ObterListaOfiServicoOs(int empresa, int revenda, int nroOs,
            int nroLancamento = -1, int nroLancamentoSol = -1, DbTransaction transaction = null)
        {
            // The inner join with OFI_SERVICO adds MaoDeObra and ModeloServico from the service
            // catalog. Because it is an inner join, a line whose SERVICO has no catalog row for
            // the same EMPRESA is left out of the result.
            string sql = @"SELECT            OSO.EMPRESA Empresa,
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
                                OS.MAODEOBRA MaoDeObra,
                                OS.MODELO_SERVICO ModeloServico 
                           From OFI_SERVICO_OS OSO 
                                inner join OFI_SERVICO OS on
                                (OSO.EMPRESA = OS.EMPRESA and OSO.SERVICO = OS.SERVICO)
                          WHERE OSO.EMPRESA = :empresa
                            and OSO.REVENDA = :revenda
                            and OSO.NRO_OS = :nroOs";

            // Appended after the base WHERE, so the extra predicate is ANDed with the order key.
            if (nroLancamento > -1)
            {
                // The leading space keeps the fragment from running into the preceding ":nroOs"
                // token.
                sql += @" AND NRO_LANCAMENTO = :nroLancamento ";
            }

            // Independent of the previous filter. With both filters set, for example
            // nroLancamento=3 and nroLancamentoSol=1, only lines matching both values are
            // returned.
            if (nroLancamentoSol > -1)
            {
                sql += @" AND NRO_LANCAMENTO_SOL = :nroLancamentoSol ";
            }

            // All five values are always bound, even when their filters were not appended. The SQL
            // only references the placeholders it actually contains.
            return DbContext.ObterLista<OfiServicoOSModel>(sql,
                new
                {
                    empresa = empresa,
                    revenda = revenda,
                    nroOs = nroOs,
                    nroLancamento = nroLancamento,
                    nroLancamentoSol = nroLancamentoSol
                },
                transaction);
        }

        /// <summary>
        /// Looks up a single service line by its service requisition number within one company and
        /// dealership, using DbContext.Obter rather than a list query.
        /// </summary>
        public OfiServicoOSModel ObterServicoPelaRequisicao(int empresa, int revenda, int nroRequisicaoServ, IDbTransaction transaction = null)
        {
            // There is no join here, so MaoDeObra, ModeloServico and CategoriaServico stay at
            // their model defaults on the returned object. The WHERE columns are unqualified
            // because only OFI_SERVICO_OS is in the FROM clause.
            string sql = @"Select            OSO.EMPRESA Empresa,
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
                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ  From OFI_SERVICO_OS OSO
                           WHERE EMPRESA = :empresa 
                             AND REVENDA = :revenda 
                             AND NRO_REQUISICAO_SERV = :nroRequisicaoServ";

            // The trailing comma in the anonymous object is legal C#. It adds no extra parameter.
            return DbContext.Obter<OfiServicoOSModel>(sql,
                    new
                    {
                        empresa = empresa,
                        revenda = revenda,
                        nroRequisicaoServ = nroRequisicaoServ,
                    }, transaction);
        }

        /// <summary>
        /// Sets SITUACAO to 'F' on the lines of one order, but only on lines that have a matching
        /// row in SIM_OS_SERVICO for the same order. usaGrupoServico decides whether that match is
        /// made directly on SERVICO or through a service group. dbTransaction is required here and
        /// is passed to the update.
        /// </summary>
        public void GravaSituacaoFechadoServicoSimova(int empresa, int revenda, int nroOs, bool usaGrupoServico, DbTransaction dbTransaction)
        {
            // Holds the correlated subquery that is put inside EXISTS below. Its text refers to
            // the outer OFI_SERVICO_OS table by name.
            string subSelect = string.Empty;

            // Group mode: a line matches when its SERVICO equals the GRUPO_SERVICO of a
            // SIM_GRUPO_SERVICO_ITEM row. That item's SERVICO must appear in SIM_OS_SERVICO for
            // the same order. For example, line SERVICO=10 is closed if group 10 contains item 25
            // and order service 25 exists in SIM_OS_SERVICO.
            if (usaGrupoServico)
            {
                // The fragment starts at the selected value "1". It is handed to
                // CNPUtils.MontaSQLTop with the current database from Conexao.BancoDados(), and
                // the result is used as the EXISTS subquery. Only whether a row exists matters,
                // not how many.
                subSelect = CNPUtils.MontaSQLTop(@"1 From SIM_GRUPO_SERVICO_ITEM 
                                                                Inner Join SIM_OS_SERVICO On
                                                                    (SIM_GRUPO_SERVICO_ITEM.EMPRESA = SIM_OS_SERVICO.EMPRESA 
                                                                        and SIM_GRUPO_SERVICO_ITEM.SERVICO = SIM_OS_SERVICO.SERVICO)
                                                            Where OFI_SERVICO_OS.EMPRESA = SIM_OS_SERVICO.EMPRESA 
                                                                and OFI_SERVICO_OS.REVENDA = SIM_OS_SERVICO.REVENDA
                                                                and OFI_SERVICO_OS.NRO_OS = SIM_OS_SERVICO.NRO_OS
                                                                and OFI_SERVICO_OS.SERVICO = SIM_GRUPO_SERVICO_ITEM.GRUPO_SERVICO", Conexao.BancoDados(), false);
            }
            else
            {
                // Direct mode: the line's SERVICO must equal a SIM_OS_SERVICO.SERVICO of the same
                // EMPRESA, REVENDA and NRO_OS.
                subSelect = CNPUtils.MontaSQLTop(@"1 From SIM_OS_SERVICO 
                                                            Where OFI_SERVICO_OS.EMPRESA = SIM_OS_SERVICO.EMPRESA 
                                                                and OFI_SERVICO_OS.REVENDA = SIM_OS_SERVICO.REVENDA
                                                                and OFI_SERVICO_OS.NRO_OS = SIM_OS_SERVICO.NRO_OS
                                                                and OFI_SERVICO_OS.SERVICO = SIM_OS_SERVICO.SERVICO", Conexao.BancoDados(), false);
            }

            // The subquery text is concatenated rather than bound, because it is SQL structure and
            // not a value. Only empresa, revenda and nroOs are parameters.
            var sql = @"update OFI_SERVICO_OS" +
                          "    set SITUACAO = 'F' where EMPRESA = :empresa" +
                          "   and REVENDA = :revenda" +
                          "   and NRO_OS = :nroOs" +
                          "   and exists (" + subSelect + ")";

            // If no line has a match, the statement completes and changes zero rows. The count of
            // changed rows is not returned.
            DbContext.Execute(sql,
                new
                {
                    empresa = empresa,
                    revenda = revenda,
                    nroOs = nroOs
                }, dbTransaction);

        }

        /// <summary>
        /// Returns the lines of one order that belong to one request (NRO_SOLICITACAO). Every key
        /// is required. Besides the fields of ObterListaOfiServicoOs, it also fills
        /// CategoriaServico from the catalog.
        /// </summary>
        public List<OfiServicoOSModel> ObterLista(int pEmpresa, int pRevenda, int pNroOs, int pSolicitacao, IDbTransaction dbTransaction = null)
        {
            // Same inner join with OFI_SERVICO as the other list query, so lines without a catalog
            // row are excluded here too.
            var sql = @" Select             OSO.EMPRESA Empresa,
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
                                            OS.MAODEOBRA MaoDeObra,
                                            OS.MODELO_SERVICO ModeloServico,
                                            OS.CATEGORIA_SERVICO CategoriaServico
                                    From OFI_SERVICO_OS OSO 
                                        inner join OFI_SERVICO OS on
                                            (OSO.EMPRESA = OS.EMPRESA and OSO.SERVICO = OS.SERVICO)
                                    Where OSO.EMPRESA = :Empresa
                                        and OSO.REVENDA = :Revenda
                                        and OSO.NRO_OS = :NroOs
                                        and OSO.NRO_SOLICITACAO = :NroSolicitacao";

            // The anonymous object's property names match the placeholders (:Empresa, :Revenda,
            // :NroOs, :NroSolicitacao), which differ from the p-prefixed method parameters.
            return DbContext.ObterLista<OfiServicoOSModel>(sql,
                new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    NroOs = pNroOs,
                    NroSolicitacao = pSolicitacao
                }, dbTransaction);
        }

        /// <summary>
        /// Copies the barcode from each report item onto the matching service line, identified by
        /// order number and launch number. No transaction is passed, so each update runs on its
        /// own.
        /// </summary>
        public void UpdateOfiServicoOsCodBarras(List<RelOrdemServicoSubOrdemModel> dados, int empresa, int revenda)
        {
            // Runs one UPDATE per item. An empty list changes nothing, and items are applied in
            // list order.
            foreach (var subServico in dados)
            {
                // "COD_BARRAS is null" keeps any barcode already stored. Running this twice, or
                // sending a second item for the same line, leaves the first code in place.
                var sql = @"update OFI_SERVICO_OS
                                    set COD_BARRAS = :CodBarras
                                    where EMPRESA = :empresa
                                      and REVENDA = :revenda
                                      and NRO_OS = :NroOs
                                      and NRO_LANCAMENTO = :NroLancamento
                                      and COD_BARRAS is null ";



                // empresa and revenda come from the method arguments and are the same for every
                // item. NroOs, NroLancamento and CodBarras come from each item.
                DbContext.Execute(sql, new { CodBarras = subServico.CodBarras, empresa, revenda, NroOs = subServico.NroOs, NroLancamento = subServico.NroLancamento });
            }
        }

        /// <summary>
        /// Sets the unit value of the line found by contact, request and request launch number. It
        /// optionally rewrites the discount columns, and which ones change depends on the
        /// combination of zerarDesconto and valorDesconto.
        /// </summary>
        public void AtualizarValorPeloIdAtendimento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, double valUnitario, DbTransaction dbTransaction = null, double valorDesconto = 00, bool zerarDesconto = false)
        {
            // VAL_SERVICO is always set. The discount clauses below are appended to this SET list.
            var sql = @"Update OFI_SERVICO_OS
                           set VAL_SERVICO = :valUnitario";

            // Combined outcomes: zerarDesconto=true with valorDesconto=15 gives PER_DESCONTO=0 and
            // VAL_DESCONTO=15. zerarDesconto=true with 0 sets both columns to 0.
            // zerarDesconto=false with 15 sets VAL_DESCONTO=15 and leaves PER_DESCONTO alone.
            // false with 0 changes only VAL_SERVICO.
            if (zerarDesconto)
            {
                // When a positive value is coming, VAL_DESCONTO is left out here so the statement
                // does not assign the same column twice. The next block sets it.
                sql += valorDesconto > 0 ? @", PER_DESCONTO = 0 " : @", PER_DESCONTO = 0, VAL_DESCONTO = 0 ";
            }
            // A zero or negative valorDesconto never writes VAL_DESCONTO through this branch.
            if (valorDesconto > 0)
            {
                // Only this branch references :valorDesconto, although the value is always bound.
                sql += @", VAL_DESCONTO = :valorDesconto ";
            }
            // The request launch number is matched against NRO_LANCAMENTO_SOL, not NRO_LANCAMENTO,
            // even though the parameter is called nroLancamento.
            sql += @"    where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_SOLICITACAO = :nroSolicitacao
                           and NRO_LANCAMENTO_SOL = :nroLancamento";

            // Every possible placeholder is bound whatever clauses were appended, so the parameter
            // set does not depend on the branch taken.
            DbContext.Execute(sql, new { valUnitario = valUnitario, empresa = empresa, revenda = revenda, contato = contato, nroSolicitacao = nroSolicitacao, nroLancamento = nroLancamento, valorDesconto = valorDesconto }, dbTransaction);
        }

        /// <summary>
        /// Replaces DESCRIPTION text on the line found by contact, request and request launch
        /// number. It uses the same key as AtualizarValorPeloIdAtendimento.
        /// </summary>
        public void AtualizarDescricaoPeloIdAtendimento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, string descricao, DbTransaction dbTransaction = null)
        {
            // As in the value update, :nroLancamento is compared with NRO_LANCAMENTO_SOL.
            var sql = @"Update OFI_SERVICO_OS
                           set DESCRICAO = :descricao
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_SOLICITACAO = :nroSolicitacao
                           and NRO_LANCAMENTO_SOL = :nroLancamento";

            DbContext.Execute(sql, new
            {
                descricao = descricao,
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                nroSolicitacao = nroSolicitacao,
                nroLancamento = nroLancamento
            }, dbTransaction);
        }

        /// <summary>
        /// Writes the PRODUTIVO value on one line addressed by order number and launch number.
        /// </summary>
        public void AtualizaProdutivo(
            int Empresa,
            int Revenda,
            int NroOs,
            int NroLancamento,
            int Produtivo,
            DbTransaction dbTransaction = null)
        {
            // The key here is NRO_OS plus NRO_LANCAMENTO. This differs from the contact/request
            // key used by the "PeloIdAtendimento" updates.
            var sql = @"Update OFI_SERVICO_OS
                           set PRODUTIVO = :Produtivo
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS = :NroOs
                           and NRO_LANCAMENTO = :NroLancamento ";
            DbContext.Execute(sql, new
            {
                Empresa,
                Revenda,
                NroOs,
                NroLancamento,
                Produtivo
            }, dbTransaction);
        }

        /// <summary>
        /// Sets or clears DTA_INICIO_SERVICO on one line identified by order and launch number. The
        /// date goes into the SQL text as a literal for the active database dialect.
        /// </summary>
        public void AtualizaDataServico(
                            int Empresa,
                            int Revenda,
                            int NroOs,
                            int NroLancamento,
                            DateTime? DtaServico,
                            DbTransaction dbTransaction = null)
        {

            // Any database that is not SQL Server is treated as Oracle when the literal is
            // formatted.
            var dialeto = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // A null DtaServico becomes the SQL keyword null, which clears the column. Otherwise
            // CNPUtils.DataHoraPSql formats the date for the chosen dialect.
            var data = DtaServico.HasValue ? CNPUtils.DataHoraPSql(DtaServico, dialeto) : " null ";
            // The date text is concatenated into the SET clause. Only the key columns are
            // placeholders.
            var sql = @"Update OFI_SERVICO_OS
                           set DTA_INICIO_SERVICO = " + data + @"
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS = :NroOs
                           and NRO_LANCAMENTO = :NroLancamento ";



            // Runs the statement with the key values bound to the placeholders in the WHERE
            // clause.
            DbContext.Execute(sql, new
            {
                Empresa,
                Revenda,
                NroOs,
                NroLancamento,
                DtaServico
            }, dbTransaction);
        }


        /// <summary>
        /// Sets the service start date on one line, and only if the line is assigned to the given
        /// mechanic. The date is bound as a parameter, so no dialect-specific literal is built.
        /// </summary>
        public void AtualizarDataServico(
                            int empresa,
                            int revenda,
                            int nroOs,
                            int nroLancamento,
                            int mecanico,
                            DateTime? dtaServico,
                            IDbTransaction transaction = null)
        {
            // The extra MECANICO predicate means a wrong mechanic number changes zero rows instead
            // of another mechanic's line.
            var sql = @"UPDATE OFI_SERVICO_OS 
                               SET DTA_INICIO_SERVICO = :dtaServico
                             WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda
                               AND NRO_OS = :nroOs
                               AND NRO_LANCAMENTO = :nroLancamento
                               AND MECANICO = :mecanico";

            // The anonymous object lists properties in a different order from the placeholders.
            // Binding is by name, so that order does not matter.
            DbContext.ExecuteCommand(sql, new
            {
                empresa,
                revenda,
                mecanico,
                nroOs,
                nroLancamento,
                dtaServico
            }, transaction);
        }

        /// <summary>
        /// Returns the net service total for one request of an order. The result is null when no
        /// line qualifies, because SUM over zero rows yields NULL.
        /// </summary>
        public decimal? ValorTotalServicosOSPorSolicitacao(int empresa, int revenda, int nroOs, int nroSolicitacao, IDbTransaction transaction = null)
        {
            // Per line: QUANTIDADE*VAL_SERVICO minus discount, PIS/COFINS/CSLL, ISS, INSS and
            // IRRF, with missing deductions counted as 0. Example: 2*100=200, discount 10, PIS 1,
            // COFINS 2, ISS 5 gives 200-10-3-5=182. Lines with SITUACAO 'B' or quantity 0 or below
            // are skipped.
            var sql = @"select SUM((OSO.QUANTIDADE * OSO.VAL_SERVICO)
                                   - COALESCE(OSO.VAL_DESCONTO,0)
                                   - (COALESCE(OSO.VAL_PIS_ST, 0) + COALESCE(OSO.VAL_COFINS_ST, 0) + COALESCE(OSO.VAL_CSLL, 0))
                                   - COALESCE(OSO.VAL_ISS_RETIDO,0)
                                   - COALESCE(OSO.VAL_INSS_RETIDO,0)
                                   - COALESCE(OSO.VAL_DESCONTO_IRRF,0)
                                   ) VALOR
                           from OFI_SERVICO_OS OSO
                          where OSO.EMPRESA = :empresa
                            and OSO.REVENDA = :revenda
                            and OSO.NRO_OS = :nroOs
                            and OSO.NRO_SOLICITACAO = :nroSolicitacao
                            and OSO.SITUACAO <> 'B'
                            and OSO.QUANTIDADE > 0";

            // The scalar is read as decimal? so the NULL from an empty sum reaches the caller
            // instead of being turned into 0.
            return DbContext.ExecuteScalar<decimal?>(sql, new { empresa, revenda, nroOs, nroSolicitacao }, transaction);
        }

        /// <summary>
        /// Counts the service lines of a request whose order is in state 8 or 9 for the request's
        /// service type. State 7 also counts for type 'C' at brand "SCA". Callers get the count
        /// itself, not a bool.
        /// </summary>
        public int EnviadoFrenteCaixa(int Empresa, int Revenda, long Contato, int NroSolicitacao, IDbTransaction transaction = null)
        {
            // The dealership module is created only to read its Marca, which decides whether the
            // 'C' clause is appended below.
            GerRevendaModulo revendaModulo = new GerRevendaModulo(Empresa, Revenda);

            // The order is joined to the request by EMPRESA, REVENDA and CONTATO. TIPO_SERVICO_OS
            // on the request selects which of the order's status columns is tested. The condition
            // group opened by "and (" is still open at the end of this string.
            var sql = @"select count(*)
                             from OFI_SERVICO_OS OSE inner join OFI_SOLICITACAO OSO on OSE.EMPRESA = OSO.EMPRESA
                                                                                   and OSE.REVENDA = OSO.REVENDA
                                                                                   and OSE.CONTATO = OSO.CONTATO
                                                                                   and OSE.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                                                     inner join OFI_ORDEM_SERVICO OOS on OOS.EMPRESA = OSO.EMPRESA
                                                                                     and OOS.REVENDA = OSO.REVENDA
                                                                                     and OOS.CONTATO = OSO.CONTATO
                            where OSE.CONTATO = :Contato
                              and OSE.NRO_SOLICITACAO = :NroSolicitacao
                              and OSE.EMPRESA = :Empresa
                              and OSE.REVENDA = :Revenda
                              and (   (OSO.TIPO_SERVICO_OS = 'E' and OOS.SERVICO_EXTERNO IN (8, 9))
                                   or (OSO.TIPO_SERVICO_OS = 'I' and OOS.SERVICO_INTERNO IN (8, 9))
                                   or (OSO.TIPO_SERVICO_OS = 'G' and OOS.SERVICO_GARANTIA IN (8, 9))
                                   or (OSO.TIPO_SERVICO_OS = 'R' and OOS.SERVICO_REVISAO IN (8, 9))";

            // Adds a fifth alternative inside the same OR group. The other four types keep only 8
            // and 9.
            if (CNPMarcas.VerificaMarca(revendaModulo.Marca, "SCA"))
                sql += @" OR (OSO.TIPO_SERVICO_OS = 'C' and OOS.SERVICO_PMS_SCANIA IN (7,8,9)) ";

            // Closes the parenthesis opened before the OR alternatives. Without it the statement
            // would not parse.
            sql += ")";

            // Returns 0 when no line qualifies.
            return DbContext.ExecuteScalar<int>(sql, new { Empresa, Revenda, Contato, NroSolicitacao }, transaction);
        }

        /// <summary>
        /// Sets SITUACAO to 'F' and clears ORDEM_NFSE_DESTE_SERVICO on the lines of the selected
        /// orders whose service type belongs to tipoServicoOS. condicaoNroSolicitacao can narrow
        /// the rows further.
        /// </summary>
        public void AlteraSituacaoeOrdemNFSE(int empresa, int revenda, string OSSelec, string tipoServicoOS, string condicaoNroSolicitacao, IDbTransaction transaction = null)
        {
            // OSSelec is bound as a list, so the IN expands to one value per order. For example,
            // "12, 15" becomes 12 and 15. condicaoNroSolicitacao is appended verbatim after the
            // last predicate, so it must start with its own connector such as AND. Removing the
            // marker leaves its columns unqualified, so they refer to OFI_SERVICO_OS.
            DbContext.Execute(@"UPDATE OFI_SERVICO_OS set SITUACAO = 'F',
                                                                   ORDEM_NFSE_DESTE_SERVICO = NULL
                                          WHERE EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and NRO_OS in :OSSelec
                                            and TIPO_SERVICO in (SELECT TIPO_SERVICO FROM OFI_TIPO_SERVICO WHERE TIPO_SERVICO_OS = :tipoServicoOS)
                                            " + condicaoNroSolicitacao.Replace("{ALIAS_SUBSTITUIR}", ""),
                                        new
                                        {
                                            empresa = empresa,
                                            revenda = revenda,
                                            OSSelec = ListaNumerica(OSSelec),
                                            tipoServicoOS = tipoServicoOS
                                        }, transaction);
        }

        /// <summary>
        /// contatosSelec is a comma-separated list of contacts, bound as a list for the IN.
        /// </summary>
        public void AlteraValServicoOSZero(int empresa, int revenda, string contatosSelec, IDbTransaction transaction = null)
        {

            // Zeroes VAL_SERVICO for the given contacts, but only on lines whose catalog service
            // in OFI_SERVICO for the same company has TIPO_REQUISICAO = 4. The EXISTS subquery is
            // correlated through the outer table name.
            DbContext.Execute(@"UPDATE OFI_SERVICO_OS set VAL_SERVICO = 0 
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and CONTATO in :contatosSelec
                                                and exists (select servico from ofi_servico
                                                             where EMPRESA = OFI_SERVICO_OS.EMPRESA
                                                               and SERVICO = OFI_SERVICO_OS.SERVICO
                                                               and TIPO_REQUISICAO = 4)",
                                        new
                                        {
                                            empresa = empresa,
                                            revenda = revenda,
                                            contatosSelec = ListaNumerica(contatosSelec)
                                        }, transaction);
        }

        /// <summary>
        /// contatosSelec is a comma-separated list of contacts, bound as a list for the IN. Any
        /// "{ALIAS_SUBSTITUIR}" marker in the request condition is removed before it is appended.
        /// </summary>
        public void AlteraValServicoOSComAlias(int empresa, int revenda, string contatosSelec, string tipoServicoOS, string condicaoNroSolicitacao, IDbTransaction transaction = null)
        {
            // Removes the franchise share from the discount and zeroes the franchise column in one
            // statement. Both SET expressions read the values from before the update, so with
            // discount 50 and franchise 20 the result is 30 and 0. A second run subtracts 0 and
            // leaves the values unchanged.
            DbContext.Execute(@"Update OFI_SERVICO_OS set VAL_DESCONTO = VAL_DESCONTO - COALESCE(VAL_DESCONTO_FRANQUIA, 0), 
                                                                       VAL_DESCONTO_FRANQUIA = 0
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and CONTATO in :contatosSelec
                                                and TIPO_SERVICO in (SELECT TIPO_SERVICO FROM OFI_TIPO_SERVICO WHERE TIPO_SERVICO_OS = :tipoServicoOS)
                                                " + condicaoNroSolicitacao.Replace("{ALIAS_SUBSTITUIR}", ""),
                                        new
                                        {
                                            empresa = empresa,
                                            revenda = revenda,
                                            contatosSelec = ListaNumerica(contatosSelec),
                                            tipoServicoOS = tipoServicoOS
                                        }, transaction);
        }

        /// <summary>
        /// Parses comma-separated text such as "3, 7,9" into [3, 7, 9], trimming each item. Empty
        /// text, an empty item such as in "3,,7", or a non-numeric item makes long.Parse throw
        /// FormatException. Null input fails at Split.
        /// </summary>
        private static List<long> ListaNumerica(string valores)
        {
            // long is used so that contact numbers, which are long elsewhere in this class, fit as
            // well as order numbers.
            return valores.Split(',').Select(v => long.Parse(v.Trim())).ToList();
        }
    }
}
