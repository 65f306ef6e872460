/*
 * Read-only queries behind a service order's maintenance view: part lines, service lines,
 * cancelled services, active and cancelled requests, header fields, sellers, the closing and
 * cancellation log, and vehicle test data. Each method builds SQL with named parameters such as
 * :empresa and passes it with an anonymous object whose member names match those parameters to
 * DbContext.Obter for one row or ObterLista for a list. The column aliases are written in the
 * model property casing. The parts query also merges a total from ofiPecaOSModulo with rounded
 * profitability figures from the caller, and picks its FROM syntax by BancoDeDados.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Builds the parts summary in three stages: totals and profitability first, then the SQL
        /// text, then the line list. rentTotalPecas must not be null, because its members are read
        /// directly. tipoAtendimento is "E" by default, which adds the remittance and return
        /// invoice columns.
        /// </summary>
        public ObterOrdemServicoManutencaoPecasModel ObterOrdemServicoManutencaoPecas(int empresa, int revenda, int nroOS, ObterRentabilidadebyPecasModel rentTotalPecas, string tipoAtendimento = "E")
        {
            // The SQL is assembled piece by piece: the fixed select list, the optional invoice
            // subqueries, then a FROM/WHERE block for the current database dialect.
            string sql;

            ObterOrdemServicoManutencaoPecasModel pecas = new ObterOrdemServicoManutencaoPecasModel();
            // When the returned total is null, TotalPecas keeps the model's default value instead
            // of being set.
            decimal? totalPecas = ofiPecaOSModulo.ObterTotalPecasOS(empresa, revenda, nroOS);
            if (totalPecas != null)
                pecas.TotalPecas = Math.Round((decimal)totalPecas, 2);

            // The four profitability figures are copied from the caller's model, rounded the same
            // way. They are not computed here.
            pecas.RentabilidadePecasExternas = Math.Round(rentTotalPecas.RentabilidadePecasExternas, 2);
            pecas.RentabilidadePecasRevisao = Math.Round(rentTotalPecas.RentabilidadePecasRevisao, 2);
            pecas.TotalPecasExternas = Math.Round(rentTotalPecas.TotalPecasExternas, 2);
            pecas.TotalPecasRevisao = Math.Round(rentTotalPecas.TotalPecasRevisao, 2);

            // ValDescontoReal subtracts the franchise discount, which counts as 0 when null, and
            // casts the result to two decimals. For example, 50 - null gives 50.00 and 50 - 12.5
            // gives 37.50. Locacao joins the five location columns with single spaces through
            // SQLConcatCampos, which receives BancoDeDados so it can emit the right syntax. The
            // string ends in a space so the next fragment does not run into the last alias.
            sql = "SELECT PECAOS.NRO_LANCAMENTO NroLancamento, \n                                   PECAOS.KIT Kit,\n                                   IE.ITEM_ESTOQUE_PUB ItemEstoquePub, \n                                   IE.DES_ITEM_ESTOQUE DesItemEstoque, \n                                   PECAOS.QUANTIDADE Quantidade,\n                                   PECAOS.VAL_UNITARIO ValUnitario, \n                                   PECAOS.PER_DESCONTO PerDesconto, \n                                   PECAOS.VAL_DESCONTO ValDesconto,\n                                   PECAOS.TIPO_SERVICO TipoServico, \n                                   PECAOS.NRO_SOLICITACAO NroSolicitacao, \n                                   TIPO.TIPO_SERVICO_OS TipoServicoOs, \n                                   MEC.MECANICO Mecanico,\n                                   MEC.NOME Nome, \n                                   PECAOS.NRO_REQUISICAO NroRequisicao,\n                                   PECAOS.DTA_REQUISICAO DtaRequisicao, \n                                   CAST((PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) ValDescontoReal,\n                                   SOL.NRO_ORCAMENTO NroOrcamento, \n                                   SOL.POLITICA_PRECO_PECA PoliticaPrecoPeca, \n                                   IR.PCT_MARGEM_LUCRO PctMargemLucro,\n                                   " + CNPUtils.SQLConcatCampos(BancoDeDados, new string[] { "IR.LOCACAO_ZONA", "' '", "IR.LOCACAO_RUA", "' '", "IR.LOCACAO_ESTANTE", "' '", "IR.LOCACAO_PRATELEIRA", "' '", "IR.LOCACAO_NUMERO" }) + " Locacao,\n                                   SOL.GAR_RECALL_LANRERIA GarRecallLanreria,\n                                   PECAOS.SITUACAO Situacao,\n                                   PECAOS.CLAIM_NO_ILS ClaimNoIls,\n                                   PECAOS.PECA_EXTERNA_ILS PecaExternaIls ";
            // The match is exact and case-sensitive. Any other value, including null, leaves out
            // the four invoice columns, and the matching model properties keep their defaults.
            if (tipoAtendimento == "E")
            {
                // Four correlated subqueries join the movement header and item on their full key
                // and keep only the same company and dealer. The first two match the header
                // contact to CONTATO_NF_REMESSA and the last two to CONTATO_NF_RETORNO. MIN runs
                // on the number and the date separately, so each is the smallest of its own
                // column. When no invoice matches, both are NULL. The leading comma continues the
                // select list, and the trailing space separates it from FROM.
                sql += ", \n                        (SELECT MIN(MC.NUMERO_NOTA_FISCAL) \n                        FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI \n                        WHERE MC.EMPRESA = MI.EMPRESA \n                        AND MC.REVENDA = MI.REVENDA \n                        AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL \n                        AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL \n                        AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO \n                        AND MC.CONTADOR = MI.CONTADOR \n                        AND MC.EMPRESA = PECAOS.EMPRESA \n                        AND MC.REVENDA = PECAOS.REVENDA \n                        AND MC.CONTATO = PECAOS.CONTATO_NF_REMESSA) NroNFRemessa, \n                        (SELECT MIN(MC.DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI \n                        WHERE MC.EMPRESA = MI.EMPRESA \n                        AND MC.REVENDA = MI.REVENDA \n                        AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL \n                        AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL \n                        AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO \n                        AND MC.CONTADOR = MI.CONTADOR \n                        AND MC.EMPRESA = PECAOS.EMPRESA \n                        AND MC.REVENDA = PECAOS.REVENDA \n                        AND MC.CONTATO = PECAOS.CONTATO_NF_REMESSA) DtaNFRemessa, \n                        (SELECT MIN(MC.NUMERO_NOTA_FISCAL) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI \n                        WHERE MC.EMPRESA = MI.EMPRESA \n                        AND MC.REVENDA = MI.REVENDA \n                        AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL \n                        AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL \n                        AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO \n                        AND MC.CONTADOR = MI.CONTADOR \n                        AND MC.EMPRESA = PECAOS.EMPRESA \n                        AND MC.REVENDA = PECAOS.REVENDA \n                        AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) NroNFRetorno, \n                        (SELECT MIN(MC.DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI \n                        WHERE MC.EMPRESA = MI.EMPRESA \n                        AND MC.REVENDA = MI.REVENDA \n                        AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL \n                        AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL \n                        AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO \n                        AND MC.CONTADOR = MI.CONTADOR \n                        AND MC.EMPRESA = PECAOS.EMPRESA \n                        AND MC.REVENDA = PECAOS.REVENDA \n                        AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) DtaNFRetorno ";
            }

            // Only the exact text "ORACLE" takes this branch. Every other value uses the ANSI join
            // form below. Both branches filter, join and order the same way.
            if (BancoDeDados == "ORACLE")
            {
                // The (+) markers make the mechanic an outer join, so parts with no mechanic still
                // appear with null Mecanico and Nome. The joins to item, item per dealer, service
                // type and request are inner. A part line that has no matching row in any of them
                // is dropped.
                sql += @"from OFI_PECA_OS PECAOS, PEC_ITEM_ESTOQUE IE, OFI_TIPO_SERVICO TIPO, 
                             OFI_MECANICO MEC, PEC_ITEM_REVENDA IR, OFI_SOLICITACAO SOL 
                             WHERE PECAOS.EMPRESA = :empresa 
                             AND PECAOS.REVENDA = :revenda 
                             AND PECAOS.NRO_OS = :nroOS
                             AND IE.EMPRESA = PECAOS.EMPRESA 
                             AND IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                             AND IR.EMPRESA = PECAOS.EMPRESA 
                             AND IR.REVENDA = PECAOS.REVENDA 
                             AND IR.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                             AND TIPO.EMPRESA = PECAOS.EMPRESA 
                             AND TIPO.REVENDA = PECAOS.REVENDA 
                             AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO 
                             AND SOL.EMPRESA = PECAOS.EMPRESA 
                             AND SOL.REVENDA = PECAOS.REVENDA 
                             AND SOL.CONTATO = PECAOS.CONTATO 
                             AND SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO 
                             AND MEC.EMPRESA (+) = PECAOS.EMPRESA 
                             AND MEC.REVENDA (+) = PECAOS.REVENDA 
                             AND MEC.MECANICO (+) = PECAOS.MECANICO 
                             ORDER BY PECAOS.NRO_LANCAMENTO";
            }
            else
            {
                // The ON clause of the LEFT OUTER JOIN refers only to PECAOS and MEC. The
                // comma-listed tables after it are not in scope there, so their conditions must
                // stay in WHERE.
                sql += @"FROM OFI_PECA_OS PECAOS LEFT OUTER JOIN OFI_MECANICO MEC 
                             ON MEC.EMPRESA = PECAOS.EMPRESA 
                             AND MEC.REVENDA = PECAOS.REVENDA 
                             AND MEC.MECANICO = PECAOS.MECANICO, 
                             PEC_ITEM_ESTOQUE IE, PEC_ITEM_REVENDA IR, OFI_TIPO_SERVICO TIPO, OFI_SOLICITACAO SOL 
                             WHERE PECAOS.EMPRESA = :empresa 
                             AND PECAOS.REVENDA = :revenda 
                             AND PECAOS.NRO_OS = :nroOS 
                             AND IE.EMPRESA = PECAOS.EMPRESA 
                             AND IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                             AND IR.EMPRESA = PECAOS.EMPRESA 
                             AND IR.REVENDA = PECAOS.REVENDA 
                             AND IR.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                             AND TIPO.EMPRESA = PECAOS.EMPRESA 
                             AND TIPO.REVENDA = PECAOS.REVENDA 
                             AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO 
                             AND SOL.EMPRESA = PECAOS.EMPRESA 
                             AND SOL.REVENDA = PECAOS.REVENDA 
                             AND SOL.CONTATO = PECAOS.CONTATO 
                             AND SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO 
                             ORDER BY PECAOS.NRO_LANCAMENTO";
            }

            // The anonymous object's names empresa, revenda and nroOS supply :empresa, :revenda
            // and :nroOS. The rows come back in launch-number order.
            pecas.ObterPecas = DbContext.ObterLista<ObterPecas>(sql, new { empresa, revenda, nroOS });
            return pecas;
        }

        /// <summary>
        /// Lists the service lines of an order with their labour, type, price policy and
        /// third-party requisition status. The parameter names are capitalised to match :Empresa,
        /// :Revenda and :NroOS in the SQL.
        /// </summary>
        public List<ObterOrdemServicoManutencaoServicosModel> ObterOrdemServicoManutencaoServicos(int Empresa, int Revenda, int NroOS)
        {
            // The mechanic and the third-party requisition are left joins, so services without
            // them remain. Service, labour, type and request are inner joins. The price policy
            // uses the service type's policy when it is set and the attendance policy otherwise.
            // For example, a null type policy and an attendance policy of 3 select policy 3. A
            // missing requisition gives NULL SITUACAO, which maps to an empty DescricaoSituacao.
            // ServicoTerceiro is 'SIM' only when TIPO_REQUISICAO is 2.
            var sql =
              @"SELECT SOS.NRO_LANCAMENTO NroLancamento, 
                                   SOS.NRO_SOLICITACAO NroSolicitacao, 
                                   SOS.KIT Kit,
                                   SERV.MODELO_SERVICO ModeloServico, 
                                   SERV.MAODEOBRA MaoDeObra, 
                                   SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia, 
                                   SERV.ADICIONAL_SERVICO AdicionalServico,
                                   SOS.DESCRICAO Descricao, 
                                   SOS.QUANTIDADE Quantidade, 
                                   SOS.VAL_SERVICO ValServico, 
                                   SOS.PER_DESCONTO PerDesconto,
                                   (SOS.VAL_DESCONTO - COALESCE(SOS.VAL_DESCONTO_FRANQUIA,0)) ValDescontoReal,
                                   SOS.VAL_DESCONTO ValDesconto, 
                                   SOS.TIPO_SERVICO TipoServico, 
                                   OPP.DES_POLITICA DesPolitica, 
                                   SOS.SITUACAO Situacao,
                                   MEC.NOME Nome, 
                                   SOS.OBS_MECANICO ObsMecanico, 
                                   SOS.CLAIM_NO_ILS ClaimNoIls, 
                                   REQ.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                   MO.DES_RESUMIDA DesResumida, 
                                   TIPO.TIPO_SERVICO_OS TipoServicoOs, 
                                   MEC.NOME Nome, 
                                   SOS.TIPO_REQUISICAO TipoRequisicao,
                                   SOL.NRO_ORCAMENTO NroOrcamento, 
                                   SOL.PSA_FF_TIPO PsaFfTipo,
                                   case REQ.SITUACAO 
                                     when 'P' then 'Pendente' 
                                     when 'D' then 'Serviço Deletado' 
                                     when 'A' then 'Aprovada' 
                                     when 'F' then 'Nota Faturada' 
                                     when 'N' then 'Reprovada' 
                                     else '' 
                                   end DescricaoSituacao,
                                   case SOS.TIPO_REQUISICAO
                                     when 2 then 'SIM'
                                     else 'NÃO' 
                                   end ServicoTerceiro, 
                                   SOL.GAR_RECALL_LANRERIA GarRecallLanreria,
                                   SOS.MECANICO Mecanico
                            from OFI_SERVICO_OS SOS
                            left outer join OFI_MECANICO MEC on MEC.EMPRESA = SOS.EMPRESA and MEC.REVENDA = SOS.REVENDA and MEC.MECANICO = SOS.MECANICO 
                            left join OFI_REQUISICAO_SERVTERC REQ on (SOS.EMPRESA = REQ.EMPRESA AND SOS.REVENDA = REQ.REVENDA AND SOS.NRO_OS = REQ.NRO_OS AND SOS.NRO_LANCAMENTO = REQ.NRO_LANCAMENTO) 
                            inner join OFI_SERVICO SERV on (SERV.EMPRESA = SOS.EMPRESA and SERV.SERVICO = SOS.SERVICO) 
                            inner join OFI_MAODEOBRA MO on (MO.EMPRESA = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA) 
                            inner join OFI_TIPO_SERVICO TIPO on (TIPO.EMPRESA = SOS.EMPRESA and TIPO.REVENDA = SOS.REVENDA and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO) 
                            inner join OFI_SOLICITACAO SOL on (SOL.EMPRESA  = SOS.EMPRESA 
                                                           and SOL.REVENDA  = SOS.REVENDA 
                                                           and SOL.CONTATO  = SOS.CONTATO 
                                                           and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO), 
                            OFI_ATENDIMENTO OAT, OFI_POLITICA_PRECO OPP 
                             where SOS.EMPRESA = :Empresa
                               and SOS.REVENDA = :Revenda
                               and SOS.NRO_OS  = :NroOS
                               and OAT.EMPRESA = SOS.EMPRESA
                               and OAT.REVENDA = SOS.REVENDA
                               and OAT.CONTATO = SOS.CONTATO
                               and OAT.EMPRESA = OPP.EMPRESA
                               and OAT.REVENDA = OPP.REVENDA
                               and coalesce(TIPO.POLITICA_PRECO_SERVICOS, OAT.POLITICA_PRECO) = OPP.POLITICA_PRECO
                             order by SOS.NRO_LANCAMENTO";

            // Returns every matching service line as a list. ObterLista receives the parameter
            // object with the same capitalised names.
            return DbContext.ObterLista<ObterOrdemServicoManutencaoServicosModel>(sql, new { Empresa, Revenda, NroOS });
        }

        /// <summary>
        /// Lists the cancelled services of an order in the same model type as the active services.
        /// Its aliases, such as Valor, DtaCancelamento and DesMotivo, are a different set from the
        /// active query's.
        /// </summary>
        public List<ObterOrdemServicoManutencaoServicosModel> ObterOrdemServicoManutencaoServicosCancelados(int Empresa, int Revenda, int NroOS)
        {
            // Every join is a left join. A cancelled line still appears when its reason, user,
            // service or labour row is missing, and those columns come back null. Because there is
            // no ORDER BY, the row order is left to the database.
            var sql = @"Select OSC.NRO_LANCAMENTO NroLancamento, 
                                      OMO.DES_RESUMIDA Descricao, 
                                      OSC.QUANTIDADE Quantidade,
                                      OSC.VALOR Valor, 
                                      OSC.DTA_CANCELAMENTO DtaCancelamento, 
                                      GUS.NOME Nome, 
                                      GMO.DES_MOTIVO DesMotivo
                               from OFI_SERVICO_CANCELADO_OS OSC
                               left join GER_MOTIVO GMO on GMO.EMPRESA = OSC.EMPRESA and GMO.REVENDA = OSC.REVENDA and GMO.MOTIVO  = OSC.MOTIVO_CANCELAMENTO
                               left join GER_USUARIO GUS on GUS.USUARIO = OSC.USUARIO 
                               left join OFI_SERVICO OSE on OSE.EMPRESA = OSC.EMPRESA and OSE.SERVICO = OSC.SERVICO
                               left outer join OFI_MAODEOBRA OMO on OMO.EMPRESA   = OSE.EMPRESA and OMO.MAODEOBRA = OSE.MAODEOBRA
                               where OSC.EMPRESA = :Empresa and OSC.REVENDA = :Revenda and OSC.NRO_OS  = :NroOS";

            return DbContext.ObterLista<ObterOrdemServicoManutencaoServicosModel>(sql, new { Empresa, Revenda, NroOS });
        }

        /// <summary>
        /// Reads the order's per-kind service flags, end dates, due dates and authorisers. It then
        /// attaches the request list for the order's contact.
        /// </summary>
        public ObterOrdemServicoManutencaoSolicitacoesAtivasModel ObterOrdemServicoManutencaoSolicitacoesAtivas(int empresa, int revenda, int nroOS, bool orcamento = false)
        {
            // A new OfiSolicitacaoModulo over the same DbContext replaces the shared field on
            // every call, before it is used below.
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            // Each due date is the emission date plus the configured day count for that kind. It
            // is set only when the day count and the service value are both above 0. For example,
            // emission on day 10 with 5 days gives day 15, and 0 days gives NULL. The inner join
            // to OFI_PARAMETRO returns no row when the order's company and dealer have no
            // parameter row. Authorisers are resolved to login names.
            var sql = @"Select OS.SERVICO_EXTERNO ServicoExterno, 
	                                  OS.DTA_FIM_EXTERNO DtaFimExterno,
	                                  CASE WHEN (PAR.DIAS_VENCIMENTO_OS_E > 0 AND OS.SERVICO_EXTERNO > 0) THEN OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_E ELSE NULL END VencimentoOsE,
                                      (SELECT US.LOGIN FROM GER_USUARIO US WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_E) AutorizanteOsE,
                                      OS.SERVICO_INTERNO ServicoInterno, 
                                      OS.DTA_FIM_INTERNO DtaFimInterno,
	                                  CASE WHEN (PAR.DIAS_VENCIMENTO_OS_I > 0 AND OS.SERVICO_INTERNO > 0) THEN OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_I ELSE NULL END VencimentoOsI,
	                                  (SELECT US.LOGIN FROM GER_USUARIO US WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_I) AutorizanteOsI,
	                                  OS.SERVICO_REVISAO ServicoRevisao, 
                                      OS.DTA_FIM_REVISAO DtaFimRevisao,
	                                  CASE WHEN (PAR.DIAS_VENCIMENTO_OS_R > 0 AND OS.SERVICO_REVISAO > 0) THEN OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_R ELSE NULL END VencimentoOsR,
	                                  (SELECT US.LOGIN FROM GER_USUARIO US WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_R) AutorizanteOsR,
	                                  OS.SERVICO_GARANTIA ServicoGarantia,
                                      OS.DTA_FIM_GARANTIA DtaFimGarantia,
	                                  CASE WHEN (PAR.DIAS_VENCIMENTO_OS_G > 0 AND OS.SERVICO_GARANTIA > 0) THEN OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G ELSE NULL END VencimentoOsG,
	                                  (SELECT US.LOGIN FROM GER_USUARIO US WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_G) AutorizanteOsG,
	                                  OS.CONTATO Contato
                               from OFI_ORDEM_SERVICO OS
                               INNER JOIN (SELECT EMPRESA, REVENDA, DIAS_VENCIMENTO_OS_R, DIAS_VENCIMENTO_OS_G, DIAS_VENCIMENTO_OS_I, DIAS_VENCIMENTO_OS_E 
			                               FROM OFI_PARAMETRO) PAR ON PAR.EMPRESA = OS.EMPRESA AND PAR.REVENDA = OS.REVENDA
                               where OS.EMPRESA = :empresa
                                 and OS.REVENDA = :revenda
                                 and OS.NRO_OS = :nroOS";

            // The header must be read first. Its Contato and the model itself are both passed to
            // ObterOfiSolicitacoes.
            ObterOrdemServicoManutencaoSolicitacoesAtivasModel solicitacoesAtivas = DbContext.Obter<ObterOrdemServicoManutencaoSolicitacoesAtivasModel>(sql, new { empresa, revenda, nroOS });
            List<OfiSolicitacoes> listaSolicitacoes = ofiSolicitacaoModulo.ObterOfiSolicitacoes(empresa, revenda, solicitacoesAtivas.Contato, solicitacoesAtivas);
            // A null result leaves OfiSolicitacaosAtivas as it was on the model.
            if (listaSolicitacoes != null)
                solicitacoesAtivas.OfiSolicitacaosAtivas = listaSolicitacoes;

            return solicitacoesAtivas;
        }

        /// <summary>
        /// Keyed by contact, not by order number. The query returns only requests whose SITUACAO
        /// equals 8, and only when the contact exists in CAC_CONTATO.
        /// </summary>
        public List<ObterOrdemServicoManutencaoSolicitacoesCanceladasModel> ObterOrdemServicoManutencaoSolicitacoesCanceladas(int Empresa, int Revenda, int Contato)
        {
            // Two scalar subqueries read the reason's description and its cancellation text from
            // GER_MOTIVO. Both are NULL when the request has no matching reason.
            var sql = @"Select SOL.NRO_SOLICITACAO NroSolicitacao,
                               	      SOL.DES_SOLICITACAO DesSolicitacao,
                               	      SOL.TIPO_SERVICO TipoServico,
                               	      SOL.TIPO_SERVICO_OS TipoServicoOs, 
                                      (Select DES_MOTIVO from GER_MOTIVO where EMPRESA = SOL.EMPRESA and REVENDA = SOL.REVENDA and MOTIVO = SOL.MOTIVO_CANCELAMENTO) DesMotivo,
                                      (Select DES_CANCELAMENTO from GER_MOTIVO where EMPRESA = SOL.EMPRESA and REVENDA = SOL.REVENDA and MOTIVO = SOL.MOTIVO_CANCELAMENTO) DesCancelamento
                               from OFI_SOLICITACAO SOL, CAC_CONTATO CT
                               where CT.EMPRESA = :Empresa and CT.REVENDA = :Revenda and CT.CONTATO = :Contato 
                                     and SOL.EMPRESA = CT.EMPRESA and SOL.REVENDA = CT.REVENDA and SOL.CONTATO = CT.CONTATO and SOL.SITUACAO = 8 
                               order by SOL.NRO_SOLICITACAO";
            return DbContext.ObterLista<ObterOrdemServicoManutencaoSolicitacoesCanceladasModel>(sql, new { Empresa, Revenda, Contato });
        }

        /// <summary>
        /// Reads the order's parts profitability percentage, contact and number.
        /// </summary>
        public DtsOrdemServico ObterdtsOrdemServico(int empresa, int revenda, int nroOS)
        {
            var sql = @"SELECT PER_RENTABILIDADE_PECAS PerRentabilidadePecas,
                               	      CONTATO Contato,
                               	      NRO_OS NroOs
                               FROM OFI_ORDEM_SERVICO 
                               WHERE EMPRESA = :empresa
                                 and REVENDA = :revenda
                                 and NRO_OS = :nroOS";

            return DbContext.Obter<DtsOrdemServico>(sql, new { empresa, revenda, nroOS });
        }

        /// <summary>
        /// Resolves the seller and department of the attendance linked to the order through its
        /// contact.
        /// </summary>
        public Vendedores ObterVendedores(int empresa, int revenda, int nroOS)
        {
            // The seller's name is filled only when ATIVO is 'S' or null. Otherwise NomeVendedor
            // is null, but Vendedor still holds the code. The inner join gives no row when the
            // order has no attendance. NomeVendedor and NomeDepartamento need no alias because the
            // derived table already uses those names.
            var sql = @"SELECT ATENDE.VENDEDOR Vendedor,
	                                  ATENDE.NomeVendedor,
	                                  ATENDE.DEPARTAMENTO Departamento,
	                                  ATENDE.NomeDepartamento
                               from OFI_ORDEM_SERVICO OS 
                               INNER JOIN( SELECT EMPRESA, REVENDA, CONTATO, VENDEDOR, DEPARTAMENTO,
		                                          (select V.NOME from FAT_VENDEDOR V where V.EMPRESA = ATEN.EMPRESA and V.REVENDA = ATEN.REVENDA and (V.ATIVO = 'S' or V.ATIVO is null) and V.VENDEDOR = ATEN.VENDEDOR ) NomeVendedor,
		                                          (select Nome from GER_DEPARTAMENTO DP where DP.EMPRESA = ATEN.EMPRESA and DP.REVENDA = ATEN.REVENDA and DP.DEPARTAMENTO = ATEN.DEPARTAMENTO) NomeDepartamento
                                           FROM OFI_ATENDIMENTO ATEN ) ATENDE ON (OS.EMPRESA = ATENDE.EMPRESA AND OS.REVENDA = ATENDE.REVENDA AND OS.CONTATO = ATENDE.CONTATO) 
                               WHERE OS.Empresa = :empresa and OS.Revenda = :revenda and OS.Nro_Os = :nroOS";

            return DbContext.Obter<Vendedores>(sql, new { empresa, revenda, nroOS });
        }
        /// <summary>
        /// Returns who closed each part of the order and when, together with its cancellation and
        /// reopening.
        /// </summary>
        public LogOS ObterLogOs(int empresa, int revenda, int nroOS)
        {
            // Each user id is turned into a name by its own scalar subquery, and a null id gives a
            // null name. The external, warranty, revision, internal and franchise closings each
            // have a user and date pair, as do cancellation and reopening. The dates are returned
            // as stored.
            var sql = @"SELECT ( Select NOME from GER_USUARIO where USUARIO = OS.USU_FECHAMENTO_EXT ) UsuFechamentoExt,
                        	   OS.DTA_FECHAMENTO_EXT DtaFechamentoExt, 
                        	   ( Select NOME from GER_USUARIO where USUARIO = OS.USU_FECHAMENTO_GAR ) UsuFechamentoGar,
                        	   OS.DTA_FECHAMENTO_GAR DtaFechamentoGar, 
                        	   ( Select NOME from GER_USUARIO where USUARIO = OS.USU_FECHAMENTO_REV ) UsuFechamentoRev,
                        	   OS.DTA_FECHAMENTO_REV DtaFechamentoRev, 
                        	   ( Select NOME from GER_USUARIO where USUARIO = OS.USU_FECHAMENTO_INT ) UsuFechamentoInt,
                        	   OS.DTA_FECHAMENTO_INT DtaFechamentoInt, 
                        	   ( Select NOME from GER_USUARIO where USUARIO = OS.USU_FECHAMENTO_FRANQUIA ) UsuFechamentoFranquia,
                        	   OS.DTA_FECHAMENTO_FRANQUIA DtaFechamentoFranquia, 
                        	   ( Select NOME from GER_USUARIO where USUARIO = OS.USU_CANCELAMENTO_OS ) UsuCancelamentoOs,
                        	   OS.DTA_CANCELAMENTO_OS DtaCancelamentoOs, 
                        	   ( Select NOME from GER_USUARIO where USUARIO = OS.USU_REABERTURA_OS ) UsuReaberturaOs,
                        	   OS.DTA_REABERTURA_OS DtaReaberturaOs
                        from OFI_ORDEM_SERVICO OS 
                        WHERE OS.Empresa = :empresa and OS.Revenda = :revenda and OS.Nro_Os = :nroOS";

            return DbContext.Obter<LogOS>(sql, new { empresa, revenda, nroOS });
        }
        /// <summary>
        /// Reads the vehicle test window and the name of the responsible user.
        /// </summary>
        public TesteVeiculo ObterTesteVeiculo(int empresa, int revenda, int nroOS, IDbTransaction transaction = null)
        {
            var sql = @"SELECT OS.DTA_INICIO_TESTE DtaInicioTeste, OS.DTA_FINAL_TESTE DtaFinalTeste,
                               ( Select NOME from GER_USUARIO where USUARIO = OS.USU_RESPONSAVEL_TESTE ) UsuResponsavelTeste
                        from OFI_ORDEM_SERVICO OS 
                        WHERE OS.Empresa = :empresa and OS.Revenda = :revenda and OS.Nro_Os = :nroOS";

            // The optional transaction is passed on so the read can run inside the caller's
            // transaction. When it is null, the read runs on its own.
            return DbContext.Obter<TesteVeiculo>(sql, new { empresa, revenda, nroOS }, transaction);
        }
    }
}
