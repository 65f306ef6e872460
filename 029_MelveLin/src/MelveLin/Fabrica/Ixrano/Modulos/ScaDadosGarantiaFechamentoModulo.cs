/*
 * Read-only lookups that support closing warranty returns: each method runs hand-written SQL
 * through the shared DbContext, with an optional transaction passed to every call. A return row in
 * SCA_RETORNO_GARANTIA is tied to its warranty row in SCA_DADOS_GARANTIA by matching company,
 * dealer and service order, and by comparing SDG.NRO_RR with an expression built from the return's
 * year and its RR number left-padded to seven digits. The padding syntax is picked per call, LPAD
 * on Oracle and REPLICATE plus CAST otherwise. The methods do not depend on each other, except
 * that the validation list first loads a warranty record through the wrapped
 * ScaDadosGarantiaModulo and reuses its keys.
 */
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Query module for warranty-return closing screens; it adds no state of its own beyond the
    /// helper module and the context inherited from BaseModulo.
    /// </summary>
    public class ScaDadosGarantiaFechamentoModulo : BaseModulo
    {
        /// <summary>
        /// Helper used only by ObterListaDadosGarantiaValidacao to load a warranty record by id
        /// before the sibling query runs.
        /// </summary>
        private readonly ScaDadosGarantiaModulo scaDadosGarantiaModulo;

        /// <summary>
        /// Chains to the context-taking constructor with null, leaving the choice of context to
        /// BaseModulo.
        /// </summary>
        public ScaDadosGarantiaFechamentoModulo() : this(null) { }

        /// <summary>
        /// The base constructor runs first, so DbContext is already set when the helper module is
        /// built.
        /// </summary>
        public ScaDadosGarantiaFechamentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Passes the DbContext property rather than the raw argument, so the helper works on
            // whatever context the base settled on, including in the null-argument case.
            scaDadosGarantiaModulo = new ScaDadosGarantiaModulo(DbContext);
        }

        /// <summary>
        /// Lists warranty returns for the closing grid, optionally narrowed by company, dealer,
        /// service order and a partial RR text. Each row carries the latest situation of the linked
        /// warranty record, or 'ABERTA' when there is none. Fechada is the text 'true' only when
        /// that situation code is 'AT'.
        /// </summary>
        public List<ScaDadosGarantiaFechamentoResult> BuscaDadosGarantiaFechamento(ScaDadosGarantiaFechamentoRequest filtro, IDbTransaction transaction = null)
        {
            // SQL Server form of the padding: for NRO_RR_REVENDA 123, LEN is 3, so REPLICATE adds
            // four zeros and the result is '0000123'. For numbers longer than seven digits the
            // count goes negative, and REPLICATE then yields NULL.
            string replicateNroRr = "REPLICATE('0', (7-LEN(SRG.NRO_RR_REVENDA))) + cast(SRG.NRO_RR_REVENDA as varchar)";
            // Oracle form of the same padding: 123 becomes '0000123'. LPAD cuts values longer than
            // seven characters down to seven.
            string lpadNroRr = "lpad(SRG.NRO_RR_REVENDA, 7, 0)";

            // Every join is a left join, so a return still lists when no warranty record, update
            // or situation matches. The correlated MAX(SEQUENCIA) subquery keeps only the newest
            // update row per warranty, which gives at most one situation per return.
            string query = $@"select SRG.ID_RETORNO_GARANTIA IdRetornoGarantia,
                                   SRG.EMPRESA Empresa,
                                   SRG.REVENDA Revenda,
                                   SRG.NRO_OS NroOs,
                                   SRG.NRO_RR_REVENDA NroRr,
                                   COALESCE(SRR.DESC_SITUACAO_RR, 'ABERTA') SituacaoRr,
                                   case when (COALESCE(SRR.COD_SITUACAO_RR, 'A') = 'AT') then 'true'
                                   else 'false' end Fechada
                              from SCA_RETORNO_GARANTIA SRG
                              left join SCA_DADOS_GARANTIA SDG on (SDG.EMPRESA = SRG.EMPRESA
                                                               and SDG.REVENDA = SRG.REVENDA
                                                               and SDG.NRO_OS = SRG.NRO_OS
                                                               and SDG.NRO_RR = {CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "SRG.ANO_REVENDA", 
                                                                                                                   DbContext.IsOracle() ? lpadNroRr : replicateNroRr)})
                              left join SCA_DADOS_GARANTIA_ATUALIZACAO GA on (GA.ID_GARANTIA = SDG.ID_GARANTIA
                                                                          and GA.SEQUENCIA = (select MAX(GA2.SEQUENCIA)
                                                                                                from SCA_DADOS_GARANTIA_ATUALIZACAO GA2
                                                                                               where GA2.ID_GARANTIA = SDG.ID_GARANTIA))
                              left join SCA_CAD_SITUACAO_RR SRR on (SRR.ID_SITUACAO_RR = GA.ID_SITUACAO_RR)";

            // Holds the connector for the next filter: the first condition added gets " where "
            // and the rest get " and ". With no filters set, the query stays unfiltered.
            string and = " where ";
            // Zero or negative numeric filters count as unset and add no condition.
            if (filtro.Empresa > 0)
            {
                query += $"{and}SRG.EMPRESA = :Empresa";
                and = " and ";
            }
            if (filtro.Revenda > 0)
            {
                query += $"{and}SRG.REVENDA = :Revenda";
                and = " and ";
            }
            if (filtro.NroOs > 0)
            {
                query += $"{and}SRG.NRO_OS = :NroOs";
                and = " and ";
            }
            // A null or empty RR filter adds nothing. Since this is the last condition, the
            // connector is not advanced after it.
            if (!string.IsNullOrEmpty(filtro.NroRr))
            {
                // Changes the caller's request object in place. "0123" becomes "%0123%", so it
                // matches any combined year-plus-number value that contains those characters.
                // Calling again with the same object wraps it again, but "%%0123%%" still matches
                // the same rows.
                filtro.NroRr = "%" + filtro.NroRr + "%";
                // Applies the LIKE to the same year-plus-padded-number expression used in the
                // join, not to the raw NRO_RR_REVENDA column, so typed zeros from the padding
                // count.
                query += $"{and}{CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "SRG.ANO_REVENDA",
                                                                               DbContext.IsOracle() ? lpadNroRr : replicateNroRr)} LIKE :NroRr";
            }
            // The filter object itself supplies the named parameters, so :Empresa, :Revenda,
            // :NroOs and :NroRr must match its property names.
            return DbContext.ObterLista<ScaDadosGarantiaFechamentoResult>(query, filtro, transaction);
        }

        /// <summary>
        /// Builds the full closing detail for one return in four queries on the same id: the
        /// header, the invoices linked to the service order, the part items, then the labour items.
        /// Throws when the header is not found.
        /// </summary>
        public ScaDadosGarantiaFechamentoDetalheResult BuscaDadosGarantiaDetalhesFechamentoIndividual(long idRetornoGarantia, IDbTransaction transaction = null)
        {
            string replicateNroRr = "REPLICATE('0', (7-LEN(SRG.NRO_RR_REVENDA))) + cast(SRG.NRO_RR_REVENDA as varchar)";
            string lpadNroRr = "lpad(SRG.NRO_RR_REVENDA, 7, 0)";

            // The header uses inner joins to dealer, service order, service visit and contact, so
            // a missing row in any of them gives no result and triggers the exception below.
            // Consultant and client data are left-joined and may come back null. NroRrTitulo is
            // the year-plus-padded-number expression. The document number takes the company CGC
            // first and falls back to the individual's CPF cast to text.
            string query = $@"select SRG.ID_RETORNO_GARANTIA IdRetornoGarantia,
                                   {CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "SRG.ANO_REVENDA",
                                                                                    DbContext.IsOracle() ? lpadNroRr : replicateNroRr)} NroRrTitulo,
                                   SRG.REVENDA Revenda,
                                   GR.NOME_FANTASIA NomeRevenda,
                                   SRG.ANO_REVENDA Ano,
                                   SRG.NRO_RR_REVENDA Numero,
                                   OA.VENDEDOR Consultor,
                                   FV.NOME NomeConsultor,
                                   COALESCE(FPJ.CGC, CAST(FPF.CPF AS VARCHAR(14))) CpfCpnjCliente,
                                   FC.NOME NomeCliente,
                                   SRG.NRO_OS OrigemNroOs,
                                   SRG.TIPO_NOTA TipoNotaCredito,
                                   SRG.NUMERO_NOTA_FISCAL NroNotaFiscalCredito,
                                   SRG.DTA_NOTA DtaNotaCredito
                              from SCA_RETORNO_GARANTIA SRG
                             inner join GER_REVENDA GR on (SRG.EMPRESA = GR.EMPRESA
                                                       and SRG.REVENDA = GR.REVENDA)
                             inner join OFI_ORDEM_SERVICO oos on (SRG.EMPRESA = OOS.EMPRESA
                                                              and SRG.REVENDA = OOS.REVENDA
                                                              and SRG.NRO_OS  = OOS.NRO_OS)
                             inner join OFI_ATENDIMENTO OA on (OOS.EMPRESA = OA.EMPRESA
                                                           and OOS.REVENDA = OA.REVENDA
                                                           and OOS.CONTATO = OA.CONTATO)
                             inner join CAC_CONTATO CC on (OA.EMPRESA = CC.EMPRESA
                                                       and OA.REVENDA = CC.REVENDA
                                                       and OA.CONTATO = CC.CONTATO)
                              left join FAT_VENDEDOR FV on (OA.EMPRESA = FV.EMPRESA
                                                        and OA.REVENDA = FV.REVENDA
                                                        and OA.VENDEDOR = FV.VENDEDOR)
                              left join FAT_CLIENTE FC on (CC.CLIENTE = FC.CLIENTE)
                              left join FAT_PESSOA_FISICA FPF on (CC.CLIENTE = FPF.CLIENTE)
                              left join FAT_PESSOA_JURIDICA FPJ on (CC.CLIENTE = FPJ.CLIENTE)
                             where SRG.ID_RETORNO_GARANTIA = :IdRetornoGarantia";

            // The id is the only parameter. The later queries reuse it rather than anything read
            // from this row.
            var registro = DbContext.Obter<ScaDadosGarantiaFechamentoDetalheResult>(query, new { IdRetornoGarantia = idRetornoGarantia }, transaction);

            // A missing header stops the method before any of the follow-up queries run.
            if (registro == null)
            {
                // Reports the failure with status 412 and the id in the message.
                throw new BeltaroException($"Não foi possível localizar a O.S. e RR com base no Id de Retorno {idRetornoGarantia}", null, 412, "", null);
            }

            // Finds invoices from billing headers with status 'F' that share the service order's
            // contact. Item and service lines are left-joined, so a row can carry a part invoice,
            // a service invoice, both, or neither. DISTINCT works on the pair, so one part invoice
            // may come back once for each different service invoice.
            query = @"select DISTINCT FMI.NUMERO_NOTA_FISCAL NroNotaFiscalPeca,
                            FMS.NUMERO_NOTA_FISCAL NroNotaFiscalServico
                       from SCA_RETORNO_GARANTIA SRG
                      inner join OFI_ORDEM_SERVICO OOS on (SRG.EMPRESA = OOS.EMPRESA
                                                       and SRG.REVENDA = OOS.REVENDA
                                                       and SRG.NRO_OS  = OOS.NRO_OS)
                      inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = OOS.EMPRESA
                                                        and FMC.REVENDA = OOS.REVENDA
                                                        and FMC.CONTATO = OOS.CONTATO)
                       left join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
                                                        and FMI.REVENDA = FMC.REVENDA
                                                        and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                        and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                        and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                        and FMI.CONTADOR = FMC.CONTADOR)
                       left join FAT_MOVIMENTO_SERVICO FMS on (FMS.EMPRESA = FMC.EMPRESA
                                                           and FMS.REVENDA = FMC.REVENDA
                                                           and FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                           and FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                           and FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                           and FMS.CONTADOR = FMC.CONTADOR)
                      where SRG.ID_RETORNO_GARANTIA = :IdRetornoGarantia
                        and FMC.STATUS = 'F'";

            var nfsVinculadasOs = DbContext.ObterLista<ScaDadosGarantiaFechamentoNotasVinculadasResult>(query, new { IdRetornoGarantia = idRetornoGarantia }, transaction);

            // Keeps only positive part invoice numbers; null turns into 0 and is dropped.
            // Duplicates stay, so the rows (10, 20) and (10, 21) give [10, 10].
            registro.NroNotasFiscaisPecasVinculadas = nfsVinculadasOs.Where(x => x.NroNotaFiscalPeca.GetValueOrDefault(0) > 0)
                                                                     .Select(x => x.NroNotaFiscalPeca.GetValueOrDefault(0)).ToList();

            // Same filter for service invoice numbers taken from the same rows: the rows (10, 20)
            // and (0, 21) give [20, 21].
            registro.NroNotasFiscaisServicosVinculadas = nfsVinculadasOs.Where(x => x.NroNotaFiscalServico.GetValueOrDefault(0) > 0)
                                                                        .Select(x => x.NroNotaFiscalServico.GetValueOrDefault(0)).ToList();

            // Part items for the return. The inner join to PEC_ITEM_ESTOQUE casts ITEM_IXRANO to
            // varchar(20) to compare it with ITEM_ESTOQUE_PUB, so items with no stock match within
            // the return's company are left out. QtdeDiferenca is claimed minus approved, for
            // example 5 - 3 = 2. Rows are tagged 'P'.
            query = @"select PIE.CATEGORIA Linha,
                            PC.DES_CATEGORIA DescLinha,
                            PIE.ITEM_ESTOQUE_PUB Item,
                            PIE.DES_ITEM_ESTOQUE DescItem,
                            SRGIP.QTD_RECLAMADA_PECA QtdeReclamado,
                            SRGIP.QTD_APROVADA_PECA QtdePago,
                            (SRGIP.QTD_RECLAMADA_PECA - SRGIP.QTD_APROVADA_PECA) QtdeDiferenca,
                            'P' Tipo,
                            SRGIP.ID_RETORNO_GARANTIA_ITENS_PEC IdRetornoGarantiaItensPec
                       from SCA_RETORNO_GARANTIA SRG
                      inner join SCA_RETORNO_GARANTIA_ITENS_PEC SRGIP on (SRG.ID_RETORNO_GARANTIA = SRGIP.ID_RETORNO_GARANTIA)        
                      inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = SRG.EMPRESA
                                                      and PIE.ITEM_ESTOQUE_PUB = cast(SRGIP.ITEM_IXRANO as varchar(20)))
                       left join PEC_CATEGORIA PC on (PIE.EMPRESA = PC.EMPRESA
                                                  and PIE.CATEGORIA = PC.CATEGORIA)
                      where SRGIP.ID_RETORNO_GARANTIA = :IdRetornoGarantia";

            // Parts fill the list first. The labour rows are appended to this same list
            // afterwards, so parts come before services.
            registro.Itens = DbContext.ObterLista<ScaDadosGarantiaFechamentoItensResult>(query, new { IdRetornoGarantia = idRetornoGarantia }, transaction);

            // Labour items for the return, tagged 'S'. The category is reached through the chain
            // service order, visit, vehicle chassis on OFI_FICHA_SEGUIMENTO, vehicle model and its
            // service model. The grouped subquery takes MIN(CATEGORIA_SERVICO) so each labour code
            // gets one category per company and service model. Because every join is inner, a
            // labour item whose chain does not resolve is left out.
            query = @"select OS.CATEGORIA_SERVICO Linha,
                            OCS.DES_CATEGORIA DescLinha,
                            SRGIM.MAODEOBRA Item,
                            SRGIM.DES_MAODEOBRA DescItem,
                            SRGIM.QTD_RECLAMADA_MO QtdeReclamado,
                            SRGIM.QTD_APROVADA_MO QtdePago,
                           (SRGIM.QTD_RECLAMADA_MO - SRGIM.QTD_APROVADA_MO) QtdeDiferenca,
                            'S' Tipo,
                            SRGIM.ID_RETORNO_GARANTIA_ITENS_MO IdRetornoGarantiaItensMo
                       from SCA_RETORNO_GARANTIA SRG
                      inner join SCA_RETORNO_GARANTIA_ITENS_MO SRGIM on (SRG.ID_RETORNO_GARANTIA = SRGIM.ID_RETORNO_GARANTIA)
                      inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = SRG.EMPRESA
                                                       and OOS.REVENDA = SRG.REVENDA
                                                       and OOS.NRO_OS = SRG.NRO_OS)
                      inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA
                                                    and OA.REVENDA = OOS.REVENDA
                                                    and OA.CONTATO = OOS.CONTATO)
                      inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OA.CHASSI)
                      inner join VEI_MODELO VM on (VM.EMPRESA = OFS.EMPRESA
                                               and VM.MODELO = OFS.MODELO)
                      inner join (select OS.EMPRESA,
                                         OS.MODELO_SERVICO,
                                         OS.MAODEOBRA,
                                         MIN(OS.CATEGORIA_SERVICO) CATEGORIA_SERVICO
                                    from OFI_SERVICO OS
                                   group by OS.EMPRESA,
                                            OS.MODELO_SERVICO,
                                            OS.MAODEOBRA) OS on (OS.EMPRESA = VM.EMPRESA
                                                             and OS.MODELO_SERVICO = VM.MODELO_SERVICO
                                                             and OS.MAODEOBRA = SRGIM.MAODEOBRA)
                      inner join OFI_CATEGORIA_SERVICO OCS on (OCS.EMPRESA = OS.EMPRESA
                                                           and OCS.CATEGORIA_SERVICO = OS.CATEGORIA_SERVICO)
                      where SRG.ID_RETORNO_GARANTIA = :IdRetornoGarantia";

            // Appends to the list set from the parts query, so Itens holds both kinds, told apart
            // by Tipo.
            registro.Itens.AddRange(DbContext.ObterLista<ScaDadosGarantiaFechamentoItensResult>(query, new { IdRetornoGarantia = idRetornoGarantia }, transaction));

            return registro;
        }

        /// <summary>
        /// Collects the keys needed to close the service order for a return. Each of the four
        /// client roles takes the override set on the service type and falls back to the contact's
        /// client when that override is null. Returns null when no row matches.
        /// </summary>
        public ProcessaFechamentoOsRequest RetornaDadosFechamentoOsRr(long idRetornoGarantia, IDbTransaction transaction = null)
        {
            string replicateNroRr = "REPLICATE('0', (7-LEN(SRG.NRO_RR_REVENDA))) + cast(SRG.NRO_RR_REVENDA as varchar)";
            string lpadNroRr = "lpad(SRG.NRO_RR_REVENDA, 7, 0)";

            // All joins are inner, so the return needs a matching warranty record, service order,
            // contact, solicitation and service type. The solicitation is chosen by the warranty
            // record's NRO_SOLICITACAO, which ties the result to one solicitation of the order.
            string query = $@"select SRG.EMPRESA Empresa,
                                   SRG.REVENDA Revenda,
                                   SDG.NRO_OS NroOs,
                                   SDG.NRO_SOLICITACAO NroSolicitacao,
                                   OOS.CONTATO Contato,
                                   OS.TIPO_SERVICO TipoOs,
                                   OS.TIPO_SERVICO_OS TipoServicoOs,
                                   case when OTS.CLIENTE_EMISSAO_NF_PECAS is null then CC.CLIENTE
                                        else OTS.CLIENTE_EMISSAO_NF_PECAS
                                   end as ClienteNf,
                                   case when OTS.CLIENTE_FATURAMENTO_PECAS is null then CC.CLIENTE
                                        else OTS.CLIENTE_FATURAMENTO_PECAS
                                   end as ClienteFaturamento,
                                   case when OTS.CLIENTE_EMISSAO_NF_SERVICOS is null then CC.CLIENTE
                                        else OTS.CLIENTE_EMISSAO_NF_SERVICOS
                                   end as ClienteNfSer,
                                   case when OTS.CLIENTE_FATURAMENTO_SERVICOS is null then CC.CLIENTE
                                        else OTS.CLIENTE_FATURAMENTO_SERVICOS
                                   end as ClienteFaturamentoServico,
                                   OTS.SCA_CONTRATO_MANUTENCAO ScaContratoManutencao
                              from SCA_RETORNO_GARANTIA SRG
                             inner join SCA_DADOS_GARANTIA SDG on (SRG.EMPRESA = SDG.EMPRESA
                                                               and SRG.REVENDA = SDG.REVENDA
                                                               and SRG.NRO_OS = SDG.NRO_OS
                                                               and {CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "SRG.ANO_REVENDA",
                                                                                                                   DbContext.IsOracle() ? lpadNroRr : replicateNroRr)} = SDG.NRO_RR)
                             inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = SDG.EMPRESA
                                                              and OOS.REVENDA = SDG.REVENDA
                                                              and OOS.NRO_OS = SDG.NRO_OS)
                             inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA
                                                       and CC.REVENDA = OOS.REVENDA
                                                       and CC.CONTATO = OOS.CONTATO)
                             inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OOS.EMPRESA
                                                           and OS.REVENDA = OOS.REVENDA
                                                           and OS.CONTATO = OOS.CONTATO
                                                           and OS.NRO_SOLICITACAO = SDG.NRO_SOLICITACAO)
                             inner join OFI_TIPO_SERVICO OTS on (OTS.EMPRESA = OS.EMPRESA
                                                             and OTS.REVENDA = OS.REVENDA
                                                             and OTS.TIPO_SERVICO = OS.TIPO_SERVICO)
                             where SRG.ID_RETORNO_GARANTIA = :IdRetornoGarantia";

            // Obter maps the single row by column alias onto the request object's properties.
            var registro = DbContext.Obter<ProcessaFechamentoOsRequest>(query, new { IdRetornoGarantia = idRetornoGarantia }, transaction);

            // The current user is set only when a row was found, so a null result passes through
            // unchanged.
            if (registro != null)
            {
                registro.Usuario = Convert.ToInt32(ContextRequest.ContextUser());
            }

            return registro;
        }

        /// <summary>
        /// Resolves a return id to the id of its warranty record through the same
        /// year-plus-padded-number match.
        /// </summary>
        public long RetornaIdDadosGarantia(long idRetornoGarantia, IDbTransaction transaction = null)
        {
            string replicateNroRr = "REPLICATE('0', (7-LEN(SRG.NRO_RR_REVENDA))) + cast(SRG.NRO_RR_REVENDA as varchar)";
            string lpadNroRr = "lpad(SRG.NRO_RR_REVENDA, 7, 0)";

            // An inner join, so a return with no matching warranty record gives no row.
            string query = $@"select SDG.ID_GARANTIA IdGarantia
                              from SCA_RETORNO_GARANTIA SRG
                             inner join SCA_DADOS_GARANTIA SDG on (SRG.EMPRESA = SDG.EMPRESA
                                                               and SRG.REVENDA = SDG.REVENDA
                                                               and SRG.NRO_OS = SDG.NRO_OS
                                                               and {CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "SRG.ANO_REVENDA",
                                                                                                                   DbContext.IsOracle() ? lpadNroRr : replicateNroRr)} = SDG.NRO_RR)
                             where SRG.ID_RETORNO_GARANTIA = :IdRetornoGarantia";

            // Reads the scalar as nullable and turns a missing value into 0, so callers must treat
            // 0 as "not found".
            return DbContext.ObterScalar<long?>(query, new { IdRetornoGarantia = idRetornoGarantia }, transaction).GetValueOrDefault(0);
        }

        /// <summary>
        /// Loads the warranty record for idGarantia, then lists every warranty record on the same
        /// company, dealer, service order and solicitation, the given one included. Each row
        /// carries its latest situation code and the linked return id, if any.
        /// </summary>
        public List<ScaDadosGarantiaValidacaoResult> ObterListaDadosGarantiaValidacao(long idGarantia, IDbTransaction transaction = null)
        {
            // Only IdGarantia is set on the lookup model. The company, dealer, order and
            // solicitation come back from this call and drive the second query.
            var dadosGarantia = scaDadosGarantiaModulo.ObterRegistroScaDadosGarantia(new ScaDadosGarantiaBaseModel()
            {
                IdGarantia = idGarantia
            }, transaction);

            string replicateNroRr = "REPLICATE('0', (7-LEN(SRG.NRO_RR_REVENDA))) + cast(SRG.NRO_RR_REVENDA as varchar)";
            string lpadNroRr = "lpad(SRG.NRO_RR_REVENDA, 7, 0)";

            // Starts from the service order so that all warranty records of that order and
            // solicitation appear. Situation and return are left-joined, so CodSituacaoRr and
            // IdRetornoGarantia can be null. The MAX(SEQUENCIA) subquery keeps the newest update
            // per record. Rows are ordered by ID_GARANTIA.
            string query = $@"select SDG.ID_GARANTIA IdGarantia,
                                   SDG.NRO_RR NroRr,
                                   SDG.NRO_RR_ORIGEM NroRrOrigem,
                                   SRR.COD_SITUACAO_RR CodSituacaoRr,
                                   SDG.RECONSIDERACAO Reconsideracao,
                                   SRG.ID_RETORNO_GARANTIA IdRetornoGarantia
                              from OFI_ORDEM_SERVICO OOS
                             inner join SCA_DADOS_GARANTIA SDG on (SDG.EMPRESA = OOS.EMPRESA
                                                               and SDG.REVENDA = OOS.REVENDA
                                                               and SDG.NRO_OS = OOS.NRO_OS)
                              left join SCA_DADOS_GARANTIA_ATUALIZACAO GA on (GA.ID_GARANTIA = SDG.ID_GARANTIA
                                                                          and GA.SEQUENCIA = (select MAX(GA2.SEQUENCIA)
                                                                                                from SCA_DADOS_GARANTIA_ATUALIZACAO GA2
                                                                                               where GA2.ID_GARANTIA = SDG.ID_GARANTIA))
                              left join SCA_CAD_SITUACAO_RR SRR on (SRR.ID_SITUACAO_RR = GA.ID_SITUACAO_RR)
                              left join SCA_RETORNO_GARANTIA SRG on (SRG.EMPRESA = SDG.EMPRESA
                                                                 and SRG.REVENDA = SDG.REVENDA
                                                                 and SRG.NRO_OS = SDG.NRO_OS
                                                                 and { CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "SRG.ANO_REVENDA",
                                                                                                                       DbContext.IsOracle() ? lpadNroRr : replicateNroRr)} = SDG.NRO_RR)
                             where OOS.EMPRESA = :Empresa
                               and OOS.REVENDA = :Revenda
                               and OOS.NRO_OS = :NroOs
                               and SDG.NRO_SOLICITACAO = :NroSolicitacao
                             order by SDG.ID_GARANTIA";

            // The anonymous type takes its property names from dadosGarantia, which must match the
            // :Empresa, :Revenda, :NroOs and :NroSolicitacao placeholders.
            var parametros = new
            {
                dadosGarantia.Empresa,
                dadosGarantia.Revenda,
                dadosGarantia.NroOs,
                dadosGarantia.NroSolicitacao,
            };

            return DbContext.ObterLista<ScaDadosGarantiaValidacaoResult>(query, parametros, transaction);
        }

        /// <summary>
        /// Gathers the data for the closing check screen: order, solicitation, service type,
        /// maintenance code, and the four client roles, each with its name. Each client follows the
        /// same rule as RetornaDadosFechamentoOsRr: the service-type override first, otherwise the
        /// contact's client.
        /// </summary>
        public ScaDadosGarantiaFechamentoConferenciaResult RetornaDadosOsSolicitacaoConferencia(long idRetornoGarantia, IDbTransaction transaction = null)
        {
            string replicateNroRr = "REPLICATE('0', (7-LEN(SRG.NRO_RR_REVENDA))) + cast(SRG.NRO_RR_REVENDA as varchar)";
            string lpadNroRr = "lpad(SRG.NRO_RR_REVENDA, 7, 0)";

            // Each name follows its client: the contact's FAT_CLIENTE row when the override is
            // null, otherwise the left-joined FAT_CLIENTE row for that override, so a name can be
            // null while its code is set. SCA_CAD_MANUTENCAO_FLEXIBLE is left-joined, so
            // CodigoModulo is null when the warranty record has no matching maintenance row. The
            // core joins are inner, so a missing warranty record, order, contact, solicitation or
            // service type gives no result.
            string query = $@"select SRG.EMPRESA Empresa,
                                   SRG.REVENDA Revenda,
                                   OOS.CONTATO Contato,
                                   SDG.NRO_OS NroOs,
                                   SDG.NRO_RR NroRr,
                                   SDG.NRO_SOLICITACAO NroSolicitacao,
                                   OS.DES_SOLICITACAO DesSoliticao,
                                   OS.TIPO_SERVICO TipoServico,
                                   OS.TIPO_SERVICO_OS TipoServicoOs,
                                   SCMF.COD_MANUTENCAO CodigoModulo,
                                   case when OTS.CLIENTE_EMISSAO_NF_PECAS is null then CC.CLIENTE
                                        else OTS.CLIENTE_EMISSAO_NF_PECAS
                                   end as ClienteNfPecas,
                                   case when OTS.CLIENTE_EMISSAO_NF_PECAS is null then FC.NOME
                                        else FCNFP.NOME
                                   end as NomeClienteNfPecas,
                                   case when OTS.CLIENTE_FATURAMENTO_PECAS is null then CC.CLIENTE
                                        else OTS.CLIENTE_FATURAMENTO_PECAS
                                   end as ClienteFaturamentoPecas,
                                   case when OTS.CLIENTE_FATURAMENTO_PECAS is null then FC.NOME
                                        else FCFP.NOME
                                   end as NomeClienteFaturamentoPecas,
                                   case when OTS.CLIENTE_EMISSAO_NF_SERVICOS is null then CC.CLIENTE
                                        else OTS.CLIENTE_EMISSAO_NF_SERVICOS
                                   end as ClienteNfServico,
                                   case when OTS.CLIENTE_EMISSAO_NF_SERVICOS is null then FC.NOME
                                        else FCNFS.NOME
                                   end as NomeClienteNfServico,
                                   case when OTS.CLIENTE_FATURAMENTO_SERVICOS is null then CC.CLIENTE
                                        else OTS.CLIENTE_FATURAMENTO_SERVICOS
                                   end as ClienteFaturamentoServico,
                                   case when OTS.CLIENTE_FATURAMENTO_SERVICOS is null then FC.NOME
                                        else FCFS.NOME
                                   end as NomeClienteFaturamentoServico,
                                   OTS.SCA_CONTRATO_MANUTENCAO ScaContratoManutencao
                              from SCA_RETORNO_GARANTIA SRG
                             inner join SCA_DADOS_GARANTIA SDG on (SRG.EMPRESA = SDG.EMPRESA
                                                               and SRG.REVENDA = SDG.REVENDA
                                                               and SRG.NRO_OS = SDG.NRO_OS
                                                               and { CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, "SRG.ANO_REVENDA",
                                                                                                                     DbContext.IsOracle() ? lpadNroRr : replicateNroRr)} = SDG.NRO_RR)
                             inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = SDG.EMPRESA
                                                              and OOS.REVENDA = SDG.REVENDA
                                                              and OOS.NRO_OS = SDG.NRO_OS)
                             inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA
                                                       and CC.REVENDA = OOS.REVENDA
                                                       and CC.CONTATO = OOS.CONTATO)
                             inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OOS.EMPRESA
                                                           and OS.REVENDA = OOS.REVENDA
                                                           and OS.CONTATO = OOS.CONTATO
                                                           and OS.NRO_SOLICITACAO = SDG.NRO_SOLICITACAO)
                             inner join OFI_TIPO_SERVICO OTS on (OTS.EMPRESA = OS.EMPRESA
                                                             and OTS.REVENDA = OS.REVENDA
                                                             and OTS.TIPO_SERVICO = OS.TIPO_SERVICO)
                              left join SCA_CAD_MANUTENCAO_FLEXIBLE SCMF on (SCMF.ID_MANUTENCAO = SDG.ID_MANUTENCAO)
                              left join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                              left join FAT_CLIENTE FCNFP on (FCNFP.CLIENTE = OTS.CLIENTE_EMISSAO_NF_PECAS)
                              left join FAT_CLIENTE FCFP on (FCFP.CLIENTE = OTS.CLIENTE_FATURAMENTO_PECAS)
                              left join FAT_CLIENTE FCNFS on (FCNFS.CLIENTE = OTS.CLIENTE_EMISSAO_NF_SERVICOS)
                              left join FAT_CLIENTE FCFS on (FCFS.CLIENTE = OTS.CLIENTE_FATURAMENTO_SERVICOS)
                             where SRG.ID_RETORNO_GARANTIA = :idRetornoGarantia";

            // The anonymous property is lower-case idRetornoGarantia to match the
            // :idRetornoGarantia placeholder in this query. Returns whatever Obter yields when no
            // row matches, with no exception raised here.
            return DbContext.Obter<ScaDadosGarantiaFechamentoConferenciaResult>(query, new { idRetornoGarantia = idRetornoGarantia }, transaction);
        }
    }
}
