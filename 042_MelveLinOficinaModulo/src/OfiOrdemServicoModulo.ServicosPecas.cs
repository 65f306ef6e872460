/*
 * Loads three views of one service order, keyed by empresa, revenda and nroOs: its service lines,
 * its cancelled services and its parts lines. Each method builds a SQL text and passes it with the
 * same three-value anonymous parameter object to the inherited DbContext. ObterLista maps the rows
 * to a list and Obter maps them to one object. The service and parts methods keep two texts,
 * chosen by DbContext.IsOracle(), that differ in join syntax, string concatenation and numeric
 * casts. The methods share no state and can be called in any order.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Returns one row per service line of the order, with data from the service, labor,
        /// service type, mechanic, request, third-party requisition and price-policy tables. The
        /// inner joins and the comma-listed OFI_ATENDIMENTO and OFI_POLITICA_PRECO tables all
        /// filter the result, so a line with no matching service, labor, service type, request,
        /// attendance or policy row is left out. A missing mechanic or third-party requisition only
        /// leaves those columns null. multiServicos affects only the ORDER BY.
        /// </summary>
        public List<OfiAtendimentoAuxiliar> RetornaDadosServicoOficina(int empresa, int revenda, int nroOs, bool multiServicos = false)
        {
            string sql = "";

            // Both texts select the same columns under the same aliases and apply the same
            // filters, so a change to either must be repeated in the other to keep results alike
            // across databases.
            if (base.DbContext.IsOracle())
            {
                // ValorDescontoReal is the line discount net of the franchise discount, with a
                // null franchise read as 0 and cast to NUMERIC(11,2). For example, 50.00 - 12.50
                // gives 37.50, and 50.00 with a null franchise gives 50.00. The service type's
                // price policy takes priority over the attendance's. With
                // TIPO.POLITICA_PRECO_SERVICOS null and OAT.POLITICA_PRECO 3, policy 3 supplies
                // DesPolitica. With the service type set to 7, policy 7 is used whatever the
                // attendance holds.
                sql = @"SELECT 
                                SOS.MAODEOBRA_PAF MaodeobraPaf,
                                SOS.CLAIM_NO_ILS ClaimNoIls,
                                SOS.VAL_DESCONTO ValDesconto,
                                SOS.EMPRESA Empresa,
                                SOS.REVENDA Revenda,
                                SOS.TIPO_REQUISICAO TipoRequisicao,
                                SOS.MECANICO Mecanico,
                                SOS.CONTATO Contato,
                                SOS.NRO_LANCAMENTO NroLancamento,
                                SOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
                                SOS.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                SOS.NRO_OS NroOs,
                                SOS.NRO_SOLICITACAO NroSolicitacao,
                                SOS.SERVICO Servico,
                                SOS.DESCRICAO Descricao,
                                SOS.KIT Kit,
                                SOS.VAL_SERVICO ValorServico,
                                SOS.PER_DESCONTO PerDesconto,
                                SOS.TIPO_SERVICO TipoServico,
                                SOS.SITUACAO Situacao,
                                SOS.QUANTIDADE Quantidade,
                                SOS.OBS_MECANICO ObservacaoMecanico,
                                SOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
                                SERV.MODELO_SERVICO ModeloServico,
                                SERV.MAODEOBRA MaoDeObra,
                                SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                SERV.ADICIONAL_SERVICO AdicionalServico,
                                MO.DES_RESUMIDA DesResumida,
                                TIPO.TIPO_SERVICO_OS TipoServicoOS,
                                MEC.NOME Nome,
                                SOL.NRO_ORCAMENTO NroOrcamento,
                                OPP.DES_POLITICA DesPolitica,
                                CAST((SOS.VAL_DESCONTO - COALESCE(SOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) ValorDescontoReal,
                                REQ.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                REQ.VALOR_CUSTO ValorCusto,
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
                                 SOL.GAR_RECALL_LANRERIA GarRecallLANRERIA,
                                 SOL.SOLICITACAO_SERV_PADRAO SolicitacaoServPadrao,
                                case
                                     WHEN SOL.SOLICITACAO_SERV_PADRAO = 'S' THEN
                                          COALESCE(MO.DES_RESUMIDA, SOS.DESCRICAO)
                                     ELSE
                                          SOS.DESCRICAO
                                 end ConcatDes,
                                 SOL.PSA_FF_TIPO PsaFfTipo
                           from OFI_SERVICO_OS SOS
                                inner join OFI_SERVICO SERV on (SERV.EMPRESA = SOS.EMPRESA and SERV.SERVICO = SOS.SERVICO)
                                inner join OFI_MAODEOBRA MO on (MO.EMPRESA   = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA)
                                inner join OFI_TIPO_SERVICO TIPO on (TIPO.EMPRESA = SOS.EMPRESA and TIPO.REVENDA = SOS.REVENDA and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO)
                                left outer join OFI_MECANICO MEC on (MEC.EMPRESA = SOS.EMPRESA and MEC.REVENDA = SOS.REVENDA and MEC.MECANICO = SOS.MECANICO)
                                inner join OFI_SOLICITACAO SOL on (SOL.EMPRESA = SOS.EMPRESA and SOL.REVENDA = SOS.REVENDA and SOL.CONTATO = SOS.CONTATO and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
                                left join OFI_REQUISICAO_SERVTERC REQ on (SOS.EMPRESA = REQ.EMPRESA AND SOS.REVENDA = REQ.REVENDA AND SOS.NRO_OS = REQ.NRO_OS AND SOS.NRO_LANCAMENTO = REQ.NRO_LANCAMENTO),
                                OFI_ATENDIMENTO OAT, 
                                OFI_POLITICA_PRECO OPP
                          where SOS.EMPRESA = :empresa
                            and SOS.REVENDA = :revenda
                            and SOS.NRO_OS = :nroOs
                            and OAT.EMPRESA = SOS.EMPRESA
                            and OAT.REVENDA = SOS.REVENDA
                            and OAT.CONTATO = SOS.CONTATO
                            and OAT.EMPRESA = OPP.EMPRESA
                            and OAT.REVENDA = OPP.REVENDA
                            and coalesce(TIPO.POLITICA_PRECO_SERVICOS, OAT.POLITICA_PRECO) = OPP.POLITICA_PRECO";

                // With multiServicos the lines come grouped by service code. Otherwise they come
                // in NRO_LANCAMENTO order. Only one sort key is given, so the order among lines
                // sharing a SERVICO is not fixed by the query. The leading space keeps ORDER BY
                // apart from the last WHERE condition.
                if (multiServicos == true)
                {
                    sql += " order by SOS.SERVICO";
                }
                else
                {
                    sql += " order by SOS.NRO_LANCAMENTO";
                }
            }
            else
            {
                // This branch differs from the Oracle one in two ways: ValorDescontoReal is not
                // cast, and the mechanic and requisition outer joins are written before the inner
                // joins. Those inner joins refer only to SOS, SERV and each other, so the rows
                // kept are the same. In DescricaoSituacao a line without a requisition has a null
                // REQ.SITUACAO, which matches no WHEN and becomes ''. ServicoTerceiro is 'SIM'
                // only for TIPO_REQUISICAO 2, and null counts as 'NÃO'. ConcatDes uses the labor
                // short description only when the request's SOLICITACAO_SERV_PADRAO is 'S',
                // falling back to the line description if that is null.
                sql = @"SELECT 
                                SOS.MAODEOBRA_PAF MaodeobraPaf,
                                SOS.CLAIM_NO_ILS ClaimNoIls,
                                SOS.VAL_DESCONTO ValDesconto,
                                SOS.EMPRESA Empresa,
                                SOS.REVENDA Revenda,
                                SOS.TIPO_REQUISICAO TipoRequisicao,
                                SOS.MECANICO Mecanico,
                                SOS.CONTATO Contato,
                                SOS.NRO_LANCAMENTO NroLancamento,
                                SOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
                                SOS.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                SOS.NRO_OS NroOs,
                                SOS.NRO_SOLICITACAO NroSolicitacao,
                                SOS.SERVICO Servico,
                                SOS.DESCRICAO Descricao,
                                SOS.KIT Kit,
                                SOS.VAL_SERVICO ValorServico,
                                SOS.PER_DESCONTO PerDesconto,
                                SOS.TIPO_SERVICO TipoServico,
                                SOS.SITUACAO Situacao,
                                SOS.OBS_MECANICO ObservacaoMecanico,
                                SOS.QUANTIDADE Quantidade,
                                SOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
                                SERV.MODELO_SERVICO ModeloServico,
                                SERV.MAODEOBRA MaoDeObra, 
                                SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                SERV.ADICIONAL_SERVICO AdicionalServico,
                                MO.DES_RESUMIDA DesResumida, 
                                TIPO.TIPO_SERVICO_OS TipoServicoOS, 
                                MEC.NOME Nome, 
                                SOL.NRO_ORCAMENTO NroOrcamento, 
                                OPP.DES_POLITICA DesPolitica,
                                (SOS.VAL_DESCONTO - COALESCE(SOS.VAL_DESCONTO_FRANQUIA,0)) ValorDescontoReal,
                                REQ.NRO_REQUISICAO_SERV NroRequisicaoServ,
                                REQ.VALOR_CUSTO ValorCusto,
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
                                SOL.GAR_RECALL_LANRERIA GarRecallLANRERIA,
                                SOL.SOLICITACAO_SERV_PADRAO SolicitacaoServPadrao,
                                case
                                     WHEN SOL.SOLICITACAO_SERV_PADRAO = 'S' THEN
                                          COALESCE(MO.DES_RESUMIDA, SOS.DESCRICAO)
                                     ELSE
                                          SOS.DESCRICAO
                                 end ConcatDes,
                                 SOL.PSA_FF_TIPO PsaFfTipo
                           from OFI_SERVICO_OS SOS 
                           left outer join OFI_MECANICO MEC on MEC.EMPRESA = SOS.EMPRESA and MEC.REVENDA = SOS.REVENDA and MEC.MECANICO = SOS.MECANICO
                           left join OFI_REQUISICAO_SERVTERC REQ on (SOS.EMPRESA = REQ.EMPRESA AND SOS.REVENDA = REQ.REVENDA AND SOS.NRO_OS = REQ.NRO_OS AND SOS.NRO_LANCAMENTO = REQ.NRO_LANCAMENTO)
                           inner join OFI_SERVICO SERV on (SERV.EMPRESA = SOS.EMPRESA and SERV.SERVICO = SOS.SERVICO)
                           inner join OFI_MAODEOBRA MO on (MO.EMPRESA = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA)
                           inner join OFI_TIPO_SERVICO TIPO on (TIPO.EMPRESA = SOS.EMPRESA and TIPO.REVENDA = SOS.REVENDA and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO)
                           inner join OFI_SOLICITACAO SOL on (SOL.EMPRESA = SOS.EMPRESA and SOL.REVENDA = SOS.REVENDA and SOL.CONTATO = SOS.CONTATO and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO),
                           OFI_ATENDIMENTO OAT, 
                           OFI_POLITICA_PRECO OPP
                           where SOS.EMPRESA = :empresa
                             and SOS.REVENDA = :revenda
                             and SOS.NRO_OS = :nroOs
                             and OAT.EMPRESA = SOS.EMPRESA
                             and OAT.REVENDA = SOS.REVENDA
                             and OAT.CONTATO = SOS.CONTATO
                             and OAT.EMPRESA = OPP.EMPRESA
                             and OAT.REVENDA = OPP.REVENDA
                             and coalesce(TIPO.POLITICA_PRECO_SERVICOS, OAT.POLITICA_PRECO) = OPP.POLITICA_PRECO";

                // Same ordering rule as the Oracle branch: by SERVICO when several services are
                // wanted, by NRO_LANCAMENTO otherwise.
                if (multiServicos == true)
                {
                    sql += " order by SOS.SERVICO";
                }
                else
                {
                    sql += " order by SOS.NRO_LANCAMENTO";
                }
            }

            // The anonymous object's property names empresa, revenda and nroOs match the :empresa,
            // :revenda and :nroOs placeholders used in both texts. Renaming either side breaks the
            // binding.
            return base.DbContext.ObterLista<OfiAtendimentoAuxiliar>(sql, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Reads the cancelled services of the order for display, with the cancellation reason, the
        /// user's name and the labor short description.
        /// </summary>
        public OfiServicoCanceladoAuxiliar RetornaDadosOfiCancelado(int empresa, int revenda, int nroOs)
        {
            // Every join is a LEFT JOIN, so a cancelled line is still returned when its reason,
            // user or service row is missing; those columns then come back null. OMO is reached
            // through OSE, so a missing service also leaves DescResumida null. The text has no
            // ORDER BY and no dialect branch.
            string sql = @"Select OSC.NRO_LANCAMENTO NroLancamento,
                            OMO.DES_RESUMIDA DescResumida, 
                            OSC.QUANTIDADE Quantidade,
                            OSC.VALOR Valor, 
                            OSC.DTA_CANCELAMENTO DtaCancelamento,
                            GUS.NOME Nome,
                            GMO.DES_MOTIVO DesMotivo
                       from OFI_SERVICO_CANCELADO_OS OSC
                       left join GER_MOTIVO GMO
                         on GMO.EMPRESA = OSC.EMPRESA
                        and GMO.REVENDA = OSC.REVENDA
                        and GMO.MOTIVO  = OSC.MOTIVO_CANCELAMENTO
                       left join GER_USUARIO GUS
                         on GUS.USUARIO = OSC.USUARIO
                       left join OFI_SERVICO OSE
                         on OSE.EMPRESA = OSC.EMPRESA
                        and OSE.SERVICO = OSC.SERVICO
                       left outer join OFI_MAODEOBRA OMO 
                         on OMO.EMPRESA   = OSE.EMPRESA
                        and OMO.MAODEOBRA = OSE.MAODEOBRA
                      where OSC.EMPRESA = :empresa
                        and OSC.REVENDA = :revenda
                        and OSC.NRO_OS = :nroOs";

            // Obter yields a single OfiServicoCanceladoAuxiliar from the same three parameters
            // used by the list methods. The query itself can match several cancelled lines of one
            // order.
            return base.DbContext.Obter<OfiServicoCanceladoAuxiliar>(sql, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Returns the parts lines of the order, ordered by NRO_LANCAMENTO, with stock item,
        /// service type, mechanic, request, margin and location data. Four invoice columns are
        /// appended when tipoAtendimento is 'E'. In the Oracle branch this also requires
        /// ofiAtendimento to be true. A null tipoAtendimento never equals 'E', so it leaves them
        /// out.
        /// </summary>
        public List<OfiPecaOS> RetornaDadosOfiPecaOS(int empresa, int revenda, int nroOs, char? tipoAtendimento, bool ofiAtendimento)
        {
            string sql = "";


            // In both texts only the mechanic is outer-joined, so a part without a mechanic keeps
            // a null Nome. A part lacking its stock item, revenda item, service type or request
            // row is not returned. The SELECT list, the optional invoice block and the FROM/WHERE
            // tail are built as separate strings in this fixed order.
            if (base.DbContext.IsOracle())
            {
                // The leading comma of the optional invoice block and the FROM clause are appended
                // after this text. The trailing space after GarRecallLanreria keeps the pieces from
                // running together.
                sql = @"SELECT 
                                SOL.PSA_FF_TIPO PsaFfTipo,
                                PECAOS.VAL_FRETE ValFrete,
                                PECAOS.TIPO_LANCAMENTO TipoLancamento,
                                PECAOS.QTD_DEVOLVIDA QtdDevolvida,
                                PECAOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
                                PECAOS.PECA_EXTERNA_ILS PecaExternaIls,
                                PECAOS.CLAIM_NO_ILS ClaimNoIls,
                                PECAOS.ITEM_ESTOQUE ItemEstoque,
                                PECAOS.CONTATO_NF_REMESSA ContatoNfRemessa,
                                PECAOS.EMPRESA Empresa,
                                PECAOS.REVENDA Revenda,
                                PECAOS.NRO_SOLICITACAO NroSolicitacao,
                                PECAOS.NRO_OS NroOs,
                                PECAOS.NRO_LANCAMENTO NroLancamento,
                                PECAOS.CONTATO Contato,
                                PECAOS.MECANICO Mecanico,
                                PECAOS.KIT Kit,
                                PECAOS.QUANTIDADE Quantidade,
                                PECAOS.VAL_UNITARIO ValUnitario,
                                PECAOS.PER_DESCONTO PerDesconto,
                                PECAOS.VAL_DESCONTO ValDesconto,
                                PECAOS.SITUACAO Situacao,
                                PECAOS.NRO_REQUISICAO NroRequisicao,
                                PECAOS.DTA_REQUISICAO DtaRequisicao,
                                PECAOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
                                IE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                IE.DES_ITEM_ESTOQUE DesItemEstoque,
                                TIPO.TIPO_SERVICO_OS TipoServicoOs,
                                TIPO.TIPO_SERVICO TipoServico,
                                MEC.NOME Nome,
                                SOL.NRO_ORCAMENTO NroOrcamento,
                                SOL.POLITICA_PRECO_PECA PoliticaPrecoPeca,
                                IR.PCT_MARGEM_LUCRO PctMargemLucro, 
                                CAST((PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) as ValDescontoReal,
                                (IR.LOCACAO_ZONA || ' ' || IR.LOCACAO_RUA || ' ' || IR.LOCACAO_ESTANTE || ' ' || IR.LOCACAO_PRATELEIRA || ' ' || IR.LOCACAO_NUMERO) as Locacao,
                                SOL.GAR_RECALL_LANRERIA GarRecallLanreria ";

                // ofiAtendimento is tested only in this Oracle branch. The other branch decides on
                // tipoAtendimento alone, so with ofiAtendimento false the two databases return
                // different column sets for 'E'.
                if (ofiAtendimento)
                {

                    // tipoAtendimento is a nullable char compared with the literal 'E'. Any other
                    // value, or null, gives a result without NroNFRemessa, DtaNFRemessa,
                    // NroNFRetorno and DtaNFRetorno, and those model members are then not filled
                    // from this query.
                    if (tipoAtendimento == 'E')
                    {
                        // Each subquery takes the minimum over invoice headers joined to their
                        // items for the part's empresa and revenda whose CONTATO equals the part's
                        // CONTATO_NF_REMESSA or CONTATO_NF_RETORNO. Number and date are separate
                        // minimums computed independently. If no header matches, the column is
                        // null.
                        sql += @",
                                (SELECT MIN(MC.NUMERO_NOTA_FISCAL) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                                WHERE MC.EMPRESA = MI.EMPRESA
                                  AND MC.REVENDA = MI.REVENDA
                                  AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                  AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                  AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                  AND MC.CONTADOR = MI.CONTADOR
                                  AND MC.EMPRESA = PECAOS.EMPRESA
                                  AND MC.REVENDA = PECAOS.REVENDA
                                  AND MC.CONTATO = PECAOS.CONTATO_NF_REMESSA) as NroNFRemessa,
                          (SELECT MIN(MC.DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                                WHERE MC.EMPRESA = MI.EMPRESA
                                  AND MC.REVENDA = MI.REVENDA
                                  AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                  AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                  AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                  AND MC.CONTADOR = MI.CONTADOR
                                  AND MC.EMPRESA = PECAOS.EMPRESA
                                  AND MC.REVENDA = PECAOS.REVENDA
                                  AND MC.CONTATO = PECAOS.CONTATO_NF_REMESSA) as DtaNFRemessa,
                          (SELECT MIN(MC.NUMERO_NOTA_FISCAL) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                                WHERE MC.EMPRESA = MI.EMPRESA
                                  AND MC.REVENDA = MI.REVENDA
                                  AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                  AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                  AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                  AND MC.CONTADOR = MI.CONTADOR
                                  AND MC.EMPRESA = PECAOS.EMPRESA
                                  AND MC.REVENDA = PECAOS.REVENDA
                                  AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) as NroNFRetorno,
                          (SELECT MIN(MC.DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                                WHERE MC.EMPRESA = MI.EMPRESA
                                  AND MC.REVENDA = MI.REVENDA
                                  AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                  AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                  AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                  AND MC.CONTADOR = MI.CONTADOR
                                  AND MC.EMPRESA = PECAOS.EMPRESA
                                  AND MC.REVENDA = PECAOS.REVENDA
                                  AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) as DtaNFRetorno ";
                    }
                }

                // Outer-joins the mechanic with Oracle's (+) marker on the MEC side of all three
                // conditions. If any of the three markers were removed, parts without a mechanic
                // would disappear from the result. The remaining tables are inner joins expressed
                // as WHERE equalities, and the ORDER BY on NRO_LANCAMENTO closes the text.
                sql += @" from OFI_PECA_OS PECAOS, PEC_ITEM_ESTOQUE IE, OFI_TIPO_SERVICO TIPO,
                                OFI_MECANICO MEC, PEC_ITEM_REVENDA IR, OFI_SOLICITACAO SOL
                          where PECAOS.EMPRESA = :empresa
                            and PECAOS.REVENDA = :revenda
                            and PECAOS.NRO_OS = :nroOs
                            and IE.EMPRESA = PECAOS.EMPRESA
                            and IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE
                            and IR.EMPRESA = PECAOS.EMPRESA
                            and IR.REVENDA = PECAOS.REVENDA
                            and IR.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE
                            and TIPO.EMPRESA = PECAOS.EMPRESA
                            and TIPO.REVENDA = PECAOS.REVENDA
                            and TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO
                            and SOL.EMPRESA = PECAOS.EMPRESA
                            and SOL.REVENDA = PECAOS.REVENDA
                            and SOL.CONTATO = PECAOS.CONTATO
                            and SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO
                            and MEC.EMPRESA (+) = PECAOS.EMPRESA
                            and MEC.REVENDA (+) = PECAOS.REVENDA
                            and MEC.MECANICO (+) = PECAOS.MECANICO
                          order by PECAOS.NRO_LANCAMENTO";
            }
            else
            {
                // Locacao concatenates the five location parts with '+' and single spaces. Rua,
                // estante and numero are cast to fixed-width char, which pads shorter values with
                // spaces. For example, numero '5' becomes '5  ', so the parts line up in fixed
                // columns. ValDescontoReal is the discount minus the franchise discount, with a
                // null franchise read as 0, uncast here. For example, 20.00 - 5.00 gives 15.00.
                sql = @"SELECT 
                                SOL.PSA_FF_TIPO PsaFfTipo,
                                PECAOS.VAL_FRETE ValFrete,
                                PECAOS.TIPO_LANCAMENTO TipoLancamento,
                                PECAOS.QTD_DEVOLVIDA QtdDevolvida,
                                PECAOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
                                PECAOS.PECA_EXTERNA_ILS PecaExternaIls,
                                PECAOS.CLAIM_NO_ILS ClaimNoIls,
                                PECAOS.ITEM_ESTOQUE ItemEstoque,
                                PECAOS.CONTATO_NF_REMESSA ContatoNfRemessa,
                                PECAOS.EMPRESA Empresa,
                                PECAOS.REVENDA Revenda,
                                PECAOS.NRO_SOLICITACAO NroSolicitacao,
                                PECAOS.NRO_OS NroOs,
                                PECAOS.NRO_LANCAMENTO NroLancamento,
                                PECAOS.CONTATO Contato,
                                PECAOS.MECANICO Mecanico,
                                PECAOS.KIT Kit,
                                PECAOS.QUANTIDADE Quantidade,
                                PECAOS.VAL_UNITARIO ValUnitario,
                                PECAOS.PER_DESCONTO PerDesconto,
                                PECAOS.VAL_DESCONTO ValDesconto,
                                PECAOS.SITUACAO Situacao,
                                PECAOS.NRO_REQUISICAO NroRequisicao,
                                PECAOS.DTA_REQUISICAO DtaRequisicao,
                                PECAOS.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
                                IE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                IE.DES_ITEM_ESTOQUE DesItemEstoque, 
                                TIPO.TIPO_SERVICO_OS TipoServicoOs,
                                TIPO.TIPO_SERVICO TipoServico,
                                MEC.NOME Nome,
                                (PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) ValDescontoReal,
                                SOL.NRO_ORCAMENTO NroOrcamento,
                                SOL.POLITICA_PRECO_PECA PoliticaPrecoPeca,
                                IR.PCT_MARGEM_LUCRO PctMargemLucro,
                                (CAST(IR.LOCACAO_ZONA AS varchar(1000))+ ' ' + CAST(IR.LOCACAO_RUA AS char(2))+ ' ' + CAST(IR.LOCACAO_ESTANTE AS char(3))+ ' ' + CAST(IR.LOCACAO_PRATELEIRA AS varchar(1000))+ ' ' + CAST(IR.LOCACAO_NUMERO AS char(3))) Locacao,
                                SOL.GAR_RECALL_LANRERIA GarRecallLanreria ";

                // Unlike the Oracle branch, only tipoAtendimento is tested here, so ofiAtendimento
                // has no effect on this text.
                if (tipoAtendimento == 'E')
                {
                    // These are the same four invoice subqueries as in the Oracle text, with
                    // aliases given without AS. The leading comma joins them to the SELECT list,
                    // whose last column ends with a space.
                    sql += @",
                             (SELECT MIN(MC.NUMERO_NOTA_FISCAL) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                               WHERE MC.EMPRESA = MI.EMPRESA
                                 AND MC.REVENDA = MI.REVENDA
                                 AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                 AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                 AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                 AND MC.CONTADOR = MI.CONTADOR
                                 AND MC.EMPRESA = PECAOS.EMPRESA
                                 AND MC.REVENDA = PECAOS.REVENDA
                                 AND MC.CONTATO = PECAOS.CONTATO_NF_REMESSA) NroNFRemessa,
                             (SELECT MIN(MC.DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                               WHERE MC.EMPRESA = MI.EMPRESA
                                 AND MC.REVENDA = MI.REVENDA
                                 AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                 AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                 AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                 AND MC.CONTADOR = MI.CONTADOR
                                 AND MC.EMPRESA = PECAOS.EMPRESA
                                 AND MC.REVENDA = PECAOS.REVENDA
                                 AND MC.CONTATO = PECAOS.CONTATO_NF_REMESSA) DtaNFRemessa,
                             (SELECT MIN(MC.NUMERO_NOTA_FISCAL) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                               WHERE MC.EMPRESA = MI.EMPRESA
                                 AND MC.REVENDA = MI.REVENDA
                                 AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                 AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                 AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                 AND MC.CONTADOR = MI.CONTADOR
                                 AND MC.EMPRESA = PECAOS.EMPRESA
                                 AND MC.REVENDA = PECAOS.REVENDA
                                 AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) NroNFRetorno,
                             (SELECT MIN(MC.DTA_ENTRADA_SAIDA) FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI
                               WHERE MC.EMPRESA = MI.EMPRESA
                                 AND MC.REVENDA = MI.REVENDA
                                 AND MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                                 AND MC.SERIE_NOTA_FISCAL = MI.SERIE_NOTA_FISCAL
                                 AND MC.TIPO_TRANSACAO = MI.TIPO_TRANSACAO
                                 AND MC.CONTADOR = MI.CONTADOR
                                 AND MC.EMPRESA = PECAOS.EMPRESA
                                 AND MC.REVENDA = PECAOS.REVENDA
                                 AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) DtaNFRetorno ";
                }

                // The ANSI LEFT OUTER JOIN is attached directly to PECAOS because its ON clause
                // may only refer to tables inside that join. The other tables follow as
                // comma-listed sources filtered in WHERE. Moving MEC after them, or referring to
                // IE, IR, TIPO or SOL in its ON, would change or break the query.
                sql += @" from OFI_PECA_OS PECAOS left outer join OFI_MECANICO MEC
                             on MEC.EMPRESA  = PECAOS.EMPRESA
                            and MEC.REVENDA  = PECAOS.REVENDA
                            and MEC.MECANICO = PECAOS.MECANICO,
                                PEC_ITEM_ESTOQUE IE, PEC_ITEM_REVENDA IR, OFI_TIPO_SERVICO TIPO, OFI_SOLICITACAO SOL
                          where PECAOS.EMPRESA  = :empresa
                            and PECAOS.REVENDA  = :revenda
                            and PECAOS.NRO_OS   = :nroOs
                            and IE.EMPRESA      = PECAOS.EMPRESA
                            and IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE
                            and IR.EMPRESA      = PECAOS.EMPRESA
                            and IR.REVENDA      = PECAOS.REVENDA
                            and IR.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE
                            and TIPO.EMPRESA    = PECAOS.EMPRESA
                            and TIPO.REVENDA    = PECAOS.REVENDA
                            and TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO
                            and SOL.EMPRESA       = PECAOS.EMPRESA
                            and SOL.REVENDA       = PECAOS.REVENDA
                            and SOL.CONTATO       = PECAOS.CONTATO
                            and SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO
                          order by PECAOS.NRO_LANCAMENTO";
            }

            // The same anonymous object binds :empresa, :revenda and :nroOs in whichever text was
            // built. The optional invoice subqueries add no parameters of their own.
            return base.DbContext.ObterLista<OfiPecaOS>(sql, new { empresa, revenda, nroOs });
        }
    }
}
