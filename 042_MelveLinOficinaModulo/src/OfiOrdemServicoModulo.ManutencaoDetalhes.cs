/*
 * Runs read-only lookups for the detail tabs of one workshop service order (the "OS"). They cover
 * its parts, visit reports, assorted side information, change log and the log of an external
 * warranty integration. Each public method builds SQL text in a StringBuilder and passes it to
 * DbContext with an anonymous object whose property names match the colon-prefixed placeholders.
 * Obter is used where one object is expected and ObterLista where a list is. The methods share no
 * state beyond the inherited BancoDeDados and DbContext, and they can be called in any order. Only
 * the parts query branches on the database type; the other queries are single texts.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Text;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Geral.Modulo;
using MelveLin.DTO.Models;
using MelveLin.IntegracaoContabil;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Returns the parts posted to service order NroOS of company Empresa and dealer Revenda.
        /// The SQL text is chosen by two switches: the database dialect in BancoDeDados, and
        /// whether TipoAtendimento adds the remittance and return invoice columns. Rows are ordered
        /// by NRO_LANCAMENTO. The result is read through Obter into a single
        /// ObterOrdemServicoManutencaoPecasModel.
        /// </summary>
        public ObterOrdemServicoManutencaoPecasModel ObterOrdemServicoManutencaoPecas(Int32 Empresa, Int32 Revenda, Int32 NroOS, String TipoAtendimento = "E")
        {
            StringBuilder comando = new StringBuilder();
            // The match is exact and case-sensitive. Any other value, including null, takes the
            // second branch, which uses an ANSI LEFT OUTER JOIN and CONCAT.
            if (BancoDeDados == "ORACLE")
            {
                // The column aliases must match the model's property names exactly, including
                // ValUnitairio as spelled, or those properties will not be filled. ValDescontoReal
                // treats a missing franchise discount as zero: VAL_DESCONTO 50 with
                // VAL_DESCONTO_FRANQUIA null gives 50.00, and 50 with 20 gives 30.00. The result
                // is cast to NUMERIC(11,2).
                comando.Append("SELECT PECAOS.NRO_LANCAMENTO NroLancamento, PECAOS.KIT Kit,\n                            IE.ITEM_ESTOQUE_PUB ItemEstoquePub, IE.DES_ITEM_ESTOQUE DesItemEstoque, PECAOS.QUANTIDADE Quantidade,\n                            PECAOS.VAL_UNITARIO ValUnitairio, PECAOS.PER_DESCONTO PerDesconto, PECAOS.VAL_DESCONTO ValDesconto,\n                            PECAOS.TIPO_SERVICO TipoServico, TIPO.TIPO_SERVICO_OS TipoServicoOs, MEC.NOME Nome, PECAOS.NRO_REQUISICAO NroRequisicao,\n                            PECAOS.DTA_REQUISICAO DtaRequisicao, CAST((PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) AS NUMERIC (11,2)) ValDescontoReal,\n                            SOL.NRO_ORCAMENTO NroOrcamento, SOL.POLITICA_PRECO_PECA PoliticaPrecoPeca, IR.PCT_MARGEM_LUCRO PctMargemLucro,\n                            (IR.LOCACAO_ZONA + ' ' + IR.LOCACAO_RUA + ' ' + IR.LOCACAO_ESTANTE + ' ' + IR.LOCACAO_PRATELEIRA + ' ' + IR.LOCACAO_NUMERO) Locacao,\n                            SOL.GAR_RECALL_LANRERIA GarRecallLanreria, PECAOS.SITUACAO Situacao ");

                // The four invoice columns are selected only when TipoAtendimento is exactly "E",
                // which is the default. For any other value they are left out of the SELECT list
                // entirely.
                if (TipoAtendimento == "E")
                {
                    // The fragment starts with a comma so that it continues the SELECT list, and
                    // it ends with a space so that the FROM text can follow it directly. Each
                    // correlated subquery joins invoice header to invoice item and matches the
                    // header's CONTATO against the part's remittance or return contact. MIN yields
                    // null when nothing matches. Because number and date are taken as separate
                    // MINs, they can come from different invoices when several match.
                    comando.Append(@", 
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
                        AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) DtaNFRetorno ");
                }

                // The (+) markers make the mechanic an outer join, so a part with no mechanic
                // still appears with Nome null. All the other joins are inner joins. A part whose
                // stock item, dealer item, service type or solicitation row is missing is
                // therefore dropped from the result.
                comando.Append(@"from OFI_PECA_OS PECAOS, PEC_ITEM_ESTOQUE IE, OFI_TIPO_SERVICO TIPO, 
                             OFI_MECANICO MEC, PEC_ITEM_REVENDA IR, OFI_SOLICITACAO SOL 
                             WHERE PECAOS.EMPRESA = :Empresa 
                             AND PECAOS.REVENDA = :Revenda 
                             AND PECAOS.NRO_OS = :NroOS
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
                             ORDER BY PECAOS.NRO_LANCAMENTO");
            }
            else
            {
                // This is the same column list as the Oracle branch, with two differences.
                // ValDescontoReal is not cast here. Locacao is built with CONCAT, and rua, estante
                // and numero are cast to fixed CHAR widths of 2, 3 and 3.
                comando.Append(@"SELECT PECAOS.NRO_LANCAMENTO NroLancamento, PECAOS.KIT Kit, 
                    IE.ITEM_ESTOQUE_PUB ItemEstoquePub, IE.DES_ITEM_ESTOQUE DesItemEstoque, PECAOS.QUANTIDADE Quantidade, 
                    PECAOS.VAL_UNITARIO ValUnitairio, PECAOS.PER_DESCONTO PerDesconto, PECAOS.VAL_DESCONTO ValDesconto, 
                    PECAOS.TIPO_SERVICO TipoServico, TIPO.TIPO_SERVICO_OS TipoServicoOs, MEC.NOME Nome, PECAOS.NRO_REQUISICAO NroRequisicao,
                    PECAOS.DTA_REQUISICAO DtaRequisicao, (PECAOS.VAL_DESCONTO - COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0))  ValDescontoReal, 
                    SOL.NRO_ORCAMENTO NroOrcamento, SOL.POLITICA_PRECO_PECA PoliticaPrecoPeca, IR.PCT_MARGEM_LUCRO PctMargemLucro, 
                    CONCAT(IR.LOCACAO_ZONA, ' ', cast(IR.LOCACAO_RUA as char(2)), ' ', cast(IR.LOCACAO_ESTANTE as char(3)), ' ', IR.LOCACAO_PRATELEIRA, ' ', cast(IR.LOCACAO_NUMERO as char(3))) Locacao, 
                    SOL.GAR_RECALL_LANRERIA GarRecallLanreria, PECAOS.SITUACAO Situacao ");

                // As in the Oracle branch, the invoice columns depend on TipoAtendimento being
                // exactly "E". Keep both branches in step when changing the column list.
                if (TipoAtendimento == "E")
                {
                    // These four subqueries repeat the Oracle ones word for word. Any change to
                    // the invoice matching has to be made in both places.
                    comando.Append(@",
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
                                   AND MC.CONTATO = PECAOS.CONTATO_NF_RETORNO) DtaNFRetorno ");
                }
                // The mechanic is joined with LEFT OUTER JOIN, and the remaining tables follow as
                // comma joins in the same FROM. The LEFT JOIN must stay first so that its ON
                // clause can reference PECAOS. The filters and ORDER BY mirror the Oracle branch.
                comando.Append(@"FROM OFI_PECA_OS PECAOS LEFT OUTER JOIN OFI_MECANICO MEC 
                             ON MEC.EMPRESA = PECAOS.EMPRESA 
                             AND MEC.REVENDA = PECAOS.REVENDA 
                             AND MEC.MECANICO = PECAOS.MECANICO, 
                             PEC_ITEM_ESTOQUE IE, PEC_ITEM_REVENDA IR, OFI_TIPO_SERVICO TIPO, OFI_SOLICITACAO SOL 
                             WHERE PECAOS.EMPRESA = :Empresa 
                             AND PECAOS.REVENDA = :Revenda 
                             AND PECAOS.NRO_OS = :NroOS 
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
                             ORDER BY PECAOS.NRO_LANCAMENTO");

            }

            {
                // The same parameter object serves both dialects, because both texts use :Empresa,
                // :Revenda and :NroOS. The branch adds no parameters of its own.
                var dynamicParams = new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS };

                return DbContext.Obter<ObterOrdemServicoManutencaoPecasModel>(comando.ToString(), dynamicParams);
            }
        }


        /// <summary>
        /// Lists the visit reports recorded for the service order. The filter is on EMPRESA,
        /// REVENDA and NRO_OS of OFI_RELATORIO_VISITA. MUNICIPIO is aliased to Cidade, so the
        /// model's Cidade property receives the municipality.
        /// </summary>
        public List<OfiRelatorioVisitaModel> ObterOrdemServicoManutencaoRelatorioVisita(Int32 Empresa, Int32 Revenda, Int32 NroOS)
        {
            StringBuilder comando = new StringBuilder();
            // This is a regular, non-verbatim string, so \n and \t become real line breaks and
            // tabs in the SQL. They only affect layout.
            comando.Append("Select Empresa,\n\t                                  Revenda,\n\t                                  NRO_RELATORIO NroRelatorio,\n\t                                  DTA_EMISSAO DtaEmissao,\n\t                                  CLIENTE Cliente,\n\t                                  NRO_OS NroOs,\n\t                                  MUNICIPIO Cidade,\n\t                                  MECANICO Mecanico,\n\t                                  DTA_APROVACAO DtaAprovacao,\n\t                                  USU_APROVACAO UsuAprovacao,\n\t                                  DTA_ENVIO DtaEnvio\n                               from OFI_RELATORIO_VISITA where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOS ");


            var dynamicParams = new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS };

            return DbContext.ObterLista<OfiRelatorioVisitaModel>(comando.ToString(), dynamicParams);
        }
        /// <summary>
        /// Builds the "other information" tab from seven separate queries and returns them as one
        /// composite. Three queries read single objects: salesperson and department, test dates,
        /// and follow-up. Four read lists: accessories, questionnaires, and the two checklist
        /// types. Order-level queries filter by NroOS. The questionnaire and checklist queries also
        /// use, or only use, Contato.
        /// </summary>
        public ObterOrdemServicoManutencaoOutrasInformacoesModel ObterOrdemServicoManutencaoOutrasInformacoes(Int32 Empresa, Int32 Revenda, Int32 NroOS, Int32 Contato)
        {
            StringBuilder comando = new StringBuilder();
            // The derived table ATENDE covers every attendance, and the outer join then picks the
            // one whose CONTATO matches the order's. NomeVendedor is filled only for salespeople
            // with ATIVO 'S' or null, and stays null otherwise. NomeDepartamento comes from a
            // correlated lookup in GER_DEPARTAMENTO.
            comando.Append("SELECT ATENDE.VENDEDOR Vendedor,\n\t                                  ATENDE.NomeVendedor,\n\t                                  ATENDE.DEPARTAMENTO Departamento,\n\t                                  ATENDE.NomeDepartamento\n                               from OFI_ORDEM_SERVICO OS \n                               INNER JOIN( SELECT EMPRESA, REVENDA, CONTATO, VENDEDOR, DEPARTAMENTO,\n\t\t                                          (select V.NOME from FAT_VENDEDOR V where V.EMPRESA = ATEN.EMPRESA and V.REVENDA = ATEN.REVENDA and (V.ATIVO = 'S' or V.ATIVO is null) and V.VENDEDOR = ATEN.VENDEDOR ) NomeVendedor,\n\t\t                                          (select Nome from GER_DEPARTAMENTO DP where DP.EMPRESA = ATEN.EMPRESA and DP.REVENDA = ATEN.REVENDA and DP.DEPARTAMENTO = ATEN.DEPARTAMENTO) NomeDepartamento\n                                           FROM OFI_ATENDIMENTO ATEN ) ATENDE ON (OS.EMPRESA = ATENDE.EMPRESA AND OS.REVENDA = ATENDE.REVENDA AND OS.CONTATO = ATENDE.CONTATO) \n                               WHERE OS.Empresa = :Empresa and OS.Revenda = :Revenda and OS.Nro_Os = :NroOS");

            // This object is reused for every query filtered by the order number. Because it has
            // no Contato, the queries that need :Contato get their own objects.
            var parametrosOrdemServico = new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS };

            Vendedores vendedores = DbContext.Obter<Vendedores>(comando.ToString(), parametrosOrdemServico);

            comando = new StringBuilder();
            // The accessory description comes from an inner join. An accessory row on the order
            // without a matching catalogue entry is not returned.
            comando.Append("Select AOS.ACESSORIO_VEICULO AcessorioVeiculo, ACE.DES_ACESSORIO DesAcessorio, AOS.SITUACAO Situacao \n                        from OFI_ACESSORIO_VEICULO_OS AOS, OFI_ACESSORIO_VEICULO ACE \n                        where AOS.EMPRESA = :Empresa and AOS.REVENDA = :Revenda and AOS.NRO_OS = :NroOS and ACE.EMPRESA = AOS.EMPRESA and ACE.REVENDA = AOS.REVENDA and ACE.ACESSORIO_VEICULO = AOS.ACESSORIO_VEICULO");

            List<AcessoriosVeiculosModel> acessorios = DbContext.ObterLista<AcessoriosVeiculosModel>(comando.ToString(), parametrosOrdemServico);

            comando = new StringBuilder();
            // A questionnaire answer is included when it is tied either to this order number or to
            // the given contact. Results are ordered by answer date.
            comando.Append("select R.DTA_RESPOSTA DtaResposta, Q.DES_QUESTIONARIO DesQuestionario\n                        from CAC_RESPOSTA R, CAC_QUESTIONARIO Q \n                        where R.QUESTIONARIO = Q.QUESTIONARIO and R.EMPRESA = Q.EMPRESA and R.EMPRESA = :Empresa and R.REVENDA = :Revenda and (R.NRO_OS = :NroOS or R.CONTATO = :Contato) \n                        order by R.DTA_RESPOSTA");

            var parametrosQuestionarios = new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS, Contato = Contato };

            List<Questionarios> questionarios = DbContext.ObterLista<Questionarios>(comando.ToString(), parametrosQuestionarios);


            comando = new StringBuilder();
            // This reads the order row separately just for the test start and end dates. If the
            // row is not found, testeVeiculo may be null, which the later check guards against.
            comando.Append("SELECT OS.DTA_INICIO_TESTE DtaInicioTeste, OS.DTA_FINAL_TESTE DtaFinalTeste\n                        from OFI_ORDEM_SERVICO OS \n                        WHERE OS.Empresa = :Empresa and OS.Revenda = :Revenda and OS.Nro_Os = :NroOS");

            TesteVeiculo testeVeiculo = DbContext.Obter<TesteVeiculo>(comando.ToString(), parametrosOrdemServico);

            comando = new StringBuilder();
            // Checklists are matched by contact rather than order number, and TIPO 'E' selects one
            // kind. The user join is inner, so a check whose USU_RESPONSAVEL has no GER_USUARIO
            // row is dropped.
            comando.Append("select OCV.DTA_REALIZACAO DtaRealizacao, GUS.NOME Nome\n                        from OFI_CHECK_VEICULO OCV, GER_USUARIO GUS\n                        where OCV.EMPRESA = :Empresa\n                          and OCV.REVENDA = :Revenda\n                          and OCV.CONTATO = :Contato\n                          and OCV.TIPO    = 'E'\n                          and GUS.USUARIO = OCV.USU_RESPONSAVEL\n                        order by OCV.DTA_REALIZACAO");

            var parametrosCheckList = new { Empresa = Empresa, Revenda = Revenda, Contato = Contato };

            List<CheckList> checkListTipoE = DbContext.ObterLista<CheckList>(comando.ToString(), parametrosCheckList);

            // The 'E' checklists hang off the road-test object, so they are lost when the order
            // row was not found and testeVeiculo is null.
            if (testeVeiculo != null)
            {
                testeVeiculo.CheckList = checkListTipoE;
            }

            comando = new StringBuilder();
            // This is the same query with TIPO 'R'. This list goes to the composite's top-level
            // CheckList, while the 'E' list is nested in TesteVeiculo.
            comando.Append("select OCV.DTA_REALIZACAO DtaRealizacao, GUS.NOME Nome\n                        from OFI_CHECK_VEICULO OCV, GER_USUARIO GUS\n                        where OCV.EMPRESA = :Empresa\n                          and OCV.REVENDA = :Revenda\n                          and OCV.CONTATO = :Contato\n                          and OCV.TIPO    = 'R'\n                          and GUS.USUARIO = OCV.USU_RESPONSAVEL\n                        order by OCV.DTA_REALIZACAO");

            List<CheckList> checkListTipoR = DbContext.ObterLista<CheckList>(comando.ToString(), parametrosCheckList);

            comando = new StringBuilder();
            comando.Append("SELECT OS.ACOMPANHAMENTO Acompanhamento\n                        from OFI_ORDEM_SERVICO OS \n                        WHERE OS.Empresa = :Empresa and OS.Revenda = :Revenda and OS.Nro_Os = :NroOS");

            // This is a third read of the same order row, taking only the ACOMPANHAMENTO column.
            PrioridadeAcompanhamentoPosServico prioridadeAcompanhamento = DbContext.Obter<PrioridadeAcompanhamentoPosServico>(comando.ToString(), parametrosOrdemServico);


            // The composite carries whatever each query returned. Single-object parts can be null
            // when their row is absent, and the lists come back from ObterLista as returned.
            return new ObterOrdemServicoManutencaoOutrasInformacoesModel()
            {
                Vendedores = vendedores,
                Acessorios = acessorios,

                Questionarios = questionarios,
                TesteVeiculo = testeVeiculo,
                CheckList = checkListTipoR,
                PrioridadeAcompanhamentoPosServico = prioridadeAcompanhamento,

            };

        }

        /// <summary>
        /// Returns change-log entries with the name of the user who made each one. Entries are
        /// matched by order number, by contact, or by the origin contact of the given contact for
        /// entries that have no order number. They are ordered by SEQUENCIA. The user join is
        /// inner, so entries whose USUARIO has no GER_USUARIO row are dropped.
        /// </summary>
        public List<ObterOrdemServicoManutencaoLogAlteracoesModel> ObterOrdemServicoManutencaoLogAlteracoes(Int32 Empresa, Int32 Revenda, Int32 NroOS, Int32 Contato)
        {
            StringBuilder comando = new StringBuilder();
            comando.Append("SELECT GLL.SEQUENCIA Sequencia,\n\t                                  GLL.CONTATO Contato,\n\t                                  GU.NOME Nome,\n\t                                  GLL.DTA_ALTERACAO DtaAlteracao,\n\t                                  GLL.DES_RESUMIDA DesResumida \n                               FROM GER_LOG_LANCAMENTO GLL \n                               INNER JOIN GER_USUARIO GU ON GLL.USUARIO = GU.USUARIO \n                               WHERE GLL.EMPRESA = :Empresa\n                                 AND GLL.REVENDA = :Revenda\n                                 AND ((GLL.NRO_OS = :NroOS))\n                                  OR GLL.CONTATO = :Contato\n                                  OR (GLL.CONTATO = (select CAC.CONTATO_ORIGEM \n                                                     from CAC_CONTATO CAC\n                                                     where CAC.CONTATO = :Contato\n                                                       and CAC.EMPRESA = :Empresa\n                                                       and CAC.REVENDA = :Revenda\n                                                      AND GLL.NRO_OS IS NULL))\n                               ORDER BY GLL.SEQUENCIA ");

            // Contato is bound three times in the SQL from this single property, and Empresa and
            // Revenda are bound twice.
            var dynamicParams = new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS, Contato = Contato };


            return DbContext.ObterLista<ObterOrdemServicoManutencaoLogAlteracoesModel>(comando.ToString(), dynamicParams);
        }

        /// <summary>
        /// Lists the integration log entries for warranty and claim messages sent for this order.
        /// Log rows are keyed by a DMS id that is built from the dealer's DN number and the order
        /// number.
        /// </summary>
        public List<IntegracaoVWSaga2Model> ObterIntegracaoVWSaga2(Int32 Empresa, Int32 Revenda, Int32 NroOS)
        {
            StringBuilder parametro = new StringBuilder();
            parametro.Append(@"select NUMERO_DN
                               from VWB_PARAMETRO
                               where EMPRESA = :Empresa
                                 and REVENDA = :Revenda");

            var comandoP = new { Empresa = Empresa, Revenda = Revenda };

            // This reads one scalar from the dealer's VWB_PARAMETRO row. A missing row or a blank
            // value leaves idDMS at String.Empty.
            String numeroDN = this.DbContext.Obter<String>(parametro.ToString(), comandoP);

            String idDMS = String.Empty;

            if(!String.IsNullOrEmpty(numeroDN))
            {
                // The parts are joined with no separator. For example, NUMERO_DN "123" with NroOS
                // 4567 gives "DN1234567".
                idDMS = $"DN{numeroDN}{NroOS.ToString()}";
            }


            StringBuilder comando = new StringBuilder();
            // Contato is the bound :NroOS echoed back, not a table column. Status codes E, S and R
            // become Portuguese text; any other code, or a log with no matching command through
            // the LEFT JOIN, gives null. A log row qualifies when ID_SERVICO starts with
            // "WarrantyProcessing ->" or equals "ClaimProcessing".
            comando.Append(@"select :NroOS Contato, ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico, 
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando,  
                                   case ICO.STATUS when 'E' then 'Erro' when 'S' then 'Enviado com sucesso' when 'R' then 'Reenviado' end StatusEnvio, 
                                   case when ILO.ENVIO_MANUAL = 'S' then 'Sim' else 'Não' end EnvioManual, ILO.CONVERSATION_ID ConversationId 
                            from ILS_LOG ILO 
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :idDMS and (ILO.ID_SERVICO like 'WarrantyProcessing ->%' or ILO.ID_SERVICO = 'ClaimProcessing')
                            order by 1 desc");

            var comandoOBJ = new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS, idDMS = idDMS };

            // The list is read straight from ObterLista into IntegracaoVWSaga2Model items, with
            // columns mapped by their aliases.
            return DbContext.ObterLista<IntegracaoVWSaga2Model>(comando.ToString(), comandoOBJ);
        }
    }
}
