/*
 * Finds a vehicle by chassis or plate, and renames a vehicle's chassis number across the database.
 * BuscarVeiculo reads the vehicle from OFI_FICHA_SEGUIMENTO and then adds the brand-type flag from
 * SelecionaTipoMarca and the current owner. ProcessarAlteracaoChassi runs one transaction on its
 * own Conexao in a fixed order. First it makes sure the new chassis has a follow-up row, cloned by
 * MontaInsertFichaSeguimento. Next it settles the tables where rows for both chassis could
 * collide, then renames CHASSI in every other table that has that column. It deletes the old
 * follow-up row last, after its dependents have moved.
 */
using System;
using MelveLin.Utils;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Oficina.Modulo;
using System.Data.SqlClient;
using System.Collections.Generic;
using MelveLin.Veiculo.Modulo;

using Newtonsoft.Json.Linq;


namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Stateless: every method builds SQL text with String.Format and runs it through Conexao,
    /// either the shared instance or a new one per change.
    /// </summary>
    public class OfiAlteracaoNumeroChassiModulo
    {
        /// <summary>
        /// Returns null when no follow-up record matches. Otherwise the model comes back with its
        /// brand-type flag and, if one exists, the current owner filled in.
        /// </summary>
        public OfiVeiculoAlteracaoChassiModel BuscarVeiculo(OfiFiltroVeiculoAlteracaoChassiModel filtro)
        {
            // Joins the follow-up record to its model on EMPRESA and MODELO. The optional filters
            // below are appended to this WHERE clause.
            String sql = @"SELECT F.CHASSI CHASSI,
                               F.PLACA PLACA,
                               F.COD_FROTA NUMEROFROTA,
                               F.ANO_FABRICACAO ANOFABRICACAO,
                               F.ANO_MODELO ANOMODELO,
                               M.DES_MODELO MODELOVEICULO
                        FROM OFI_FICHA_SEGUIMENTO F,
                             VEI_MODELO M
                        WHERE M.EMPRESA = F.EMPRESA
                          AND M.MODELO = F.MODELO ";


            // Each filter is added only when given. With both Chassi and Placa empty, no filter is
            // added and the query spans every follow-up record. With both given, a record must
            // match both.
            if (!String.IsNullOrEmpty(filtro.Chassi))
            {
                // Single quotes are doubled to fit inside the quoted literal, e.g. AB'C becomes
                // 'AB''C'.
                sql += String.Format(" AND F.CHASSI = '{0}' ", filtro.Chassi.Replace("'", "''"));
            }

            if (!String.IsNullOrEmpty(filtro.Placa))
            {
                sql += String.Format(" AND F.PLACA = '{0}' ", filtro.Placa.Replace("'", "''"));
            }

            OfiVeiculoAlteracaoChassiModel veiculo =
                Conexao.GetInstance().Obter<OfiVeiculoAlteracaoChassiModel>(sql, true);

            if (veiculo != null)
            {
                // True unless the revenda's TIPO_MARCA is Q or T; see SelecionaTipoMarca.
                veiculo.TipoMarcaChassi = SelecionaTipoMarca(filtro.Empresa, filtro.Revenda);

                // Uses the chassis read back from the database, not the filter, so a plate-only
                // search still finds the owner. Only rows flagged PROPRIETARIO_ATUAL = 'S'
                // qualify, and they are ordered by acquisition date.
                String sqlCliente = String.Format(@"SELECT CLI.NOME NOME,
                                                           CLI.CLIENTE CLIENTE
                                                    FROM OFI_FICHA_PROPRIETARIO FICHA,
                                                         FAT_CLIENTE CLI
                                                    WHERE FICHA.CHASSI = '{0}'
                                                      AND CLI.CLIENTE = FICHA.CLIENTE
                                                      AND FICHA.PROPRIETARIO_ATUAL = 'S'
                                                    ORDER BY FICHA.PROPRIETARIO_ATUAL DESC,
                                                             FICHA.DTA_AQUISICAO", veiculo.Chassi?.Replace("'", "''"));

                OfiDadosClientes cliente = Conexao.GetInstance().Obter<OfiDadosClientes>(sqlCliente, false);

                // With no current owner, Cliente and NomeCliente stay as Obter left them.
                if (cliente != null)
                {
                    veiculo.Cliente = cliente.Cliente;
                    veiculo.NomeCliente = cliente.Nome;
                }
            }

            return veiculo;
        }

        /// <summary>
        /// Moves every record of ChassiAnterior onto ChassiNovo. All changes commit together or are
        /// rolled back together, and any failure is rethrown to the caller.
        /// </summary>
        public void ProcessarAlteracaoChassi(OfiAlteracaoNumeroChassiModel alteracao)
        {
            // Compared before escaping, on the raw values. With equal values, the final delete of
            // the old follow-up row would remove the only one. The request is rejected with status
            // 412 before any connection is opened.
            if(alteracao.ChassiAnterior == alteracao.ChassiNovo)
            {
                throw new BeltaroException("Parâmetros inválidos: não é permitido usar o mesmo número de Chassi para origem e destino da alteração.", "", null, 412, "", null);
            }

            // The caller's model is overwritten with the escaped values. Every statement below
            // uses them as they are, so they must not be escaped again.
            alteracao.ChassiAnterior = alteracao.ChassiAnterior?.Replace("'", "''");
            alteracao.ChassiNovo = alteracao.ChassiNovo?.Replace("'", "''");

            // A separate connection from Conexao.GetInstance(), so the transaction below covers
            // only statements sent through conn.
            Conexao conn = new Conexao();

            try
            {
                String sql;
                String sqlClienteUsuario;
                String sqlTabelasComChassi;

                // Everything from here to FazCommit runs inside this transaction.
                conn.IniciaTransacao();

                // GetScalar returns one CAMPANHA value or null/empty when the chassis has no
                // recall row.
                String chassiRecall = conn.GetScalar<String>(String.Format(@"SELECT CAMPANHA FROM OFI_RECALL_VEICULO WHERE CHASSI = '{0}'", 
                    alteracao.ChassiAnterior), null);

                String chassiRecallNovo = conn.GetScalar<String>(String.Format(@"SELECT CAMPANHA FROM OFI_RECALL_VEICULO WHERE CHASSI = '{0}'",
                                            alteracao.ChassiNovo), null);

                String chassiDelete = String.Empty;

                // Runs only when both chassis have a recall campaign. If the campaigns are equal,
                // the old chassis's row is dropped because the new one already has it. If they
                // differ, the new chassis's row is dropped and the old row is renamed later by the
                // catalog-driven update. Example: C1/C1 deletes the old row; C1/C2 deletes the new
                // row and keeps C1.
                if (!String.IsNullOrWhiteSpace(chassiRecall) && !String.IsNullOrEmpty(chassiRecallNovo))
                {
                    if(chassiRecall == chassiRecallNovo)
                    {
                        chassiDelete = alteracao.ChassiAnterior;
                    }
                    else
                    {
                        chassiDelete = alteracao.ChassiNovo;
                    }
                }

                // When the new chassis has no follow-up row, one is cloned from the old row with
                // only CHASSI changed.
                String chassiSeguimento = conn.GetScalar<String>(string.Format(@"SELECT CHASSI FROM OFI_FICHA_SEGUIMENTO WHERE CHASSI = '{0}'", alteracao.ChassiNovo), null);

                if (String.IsNullOrEmpty(chassiSeguimento))
                {
                    // MontaInsertFichaSeguimento reads the old row through Conexao.GetInstance(),
                    // not through conn.
                    String insert = MontaInsertFichaSeguimento(alteracao.ChassiAnterior, alteracao.ChassiNovo);
                    conn.ManipulasiData(insert);
                }

                if (!String.IsNullOrEmpty(chassiDelete))
                {
                    conn.ManipulasiData(String.Format(@"DELETE FROM OFI_RECALL_VEICULO WHERE CHASSI = '{0}'", chassiDelete));
                }

                // Clears the new chassis's rows first, so after the rename below the new chassis
                // holds only what the old one had.
                conn.ManipulasiData(String.Format(@"DELETE INT_CHAMADA_RECALL WHERE CHASSI = '{0}'", alteracao.ChassiNovo));

                conn.ManipulasiData(String.Format(@"UPDATE INT_CHAMADA_RECALL SET CHASSI = '{0}' WHERE CHASSI = '{1}'", 
                                                          alteracao.ChassiNovo, alteracao.ChassiAnterior));

                // Same clear-then-rename pattern as INT_CHAMADA_RECALL.
                conn.ManipulasiData(String.Format(@"DELETE INT_RECALL_VEICULO WHERE CHASSI = '{0}'", alteracao.ChassiNovo));

                conn.ManipulasiData(String.Format(@"UPDATE INT_RECALL_VEICULO SET CHASSI = '{0}' WHERE CHASSI = '{1}'", 
                                                          alteracao.ChassiNovo, alteracao.ChassiAnterior));

                // Renamed directly with no conflict check. CAC_INTERESSE is excluded from the
                // catalog update further down.
                conn.ManipulasiData(String.Format(@"UPDATE CAC_INTERESSE SET CHASSI = '{0}' WHERE CHASSI = '{1}'",
                                                          alteracao.ChassiNovo, alteracao.ChassiAnterior));

                // Lists each (EMPRESA, REVENDA, PASTA_SELECAO, SELECAO, CLIENTE) group that
                // contains both chassis. The COUNT is above 1 only when the old and new chassis
                // appear in the same selection.
                sql = String.Format(@" SELECT 
                                                            EMPRESA, 
                                                            REVENDA, 
                                                            PASTA_SELECAO, 
                                                            SELECAO, 
                                                            CLIENTE, 
                                                            count(SELECAO) CONTADORSELECAO
                                                        FROM 
                                                            CAC_VEICULO_SEL
                                                        WHERE 
                                                            CHASSI IN ('{0}', '{1}')
                                                        GROUP BY 
                                                            EMPRESA, REVENDA, PASTA_SELECAO, SELECAO, CLIENTE 
                                                        HAVING 
                                                            count(SELECAO) > 1 ", alteracao.ChassiNovo, alteracao.ChassiAnterior);


                DataTable tabelaSel = conn.GetData(sql, null, false).Tables[0];

                // Removes the old chassis from those shared selections before the rename, so a
                // selection never ends up listing the new chassis twice. Example: selection 5 of
                // client 10 holding both chassis gives count 2, and the old row is deleted. A
                // selection holding only the old chassis gives count 1 and is simply renamed.
                foreach (DataRow linhaTabelaSel in tabelaSel.Rows)
                {
                    // The key values are numeric, so they go in unquoted; only CHASSI is quoted.
                    String sqlDeleteSel = String.Format(@"DELETE FROM 
                                                                    CAC_VEICULO_SEL
                                                                WHERE
                                                                    EMPRESA = {0}
                                                                    AND REVENDA = {1}
                                                                    AND PASTA_SELECAO = {2}
                                                                    AND SELECAO = {3}
                                                                    AND CLIENTE = {4}
                                                                    AND CHASSI  = '{5}'",
                                                                linhaTabelaSel["EMPRESA"].ToString(),
                                                                linhaTabelaSel["REVENDA"].ToString(),
                                                                linhaTabelaSel["PASTA_SELECAO"].ToString(),
                                                                linhaTabelaSel["SELECAO"].ToString(),
                                                                linhaTabelaSel["CLIENTE"].ToString(),
                                                                alteracao.ChassiAnterior);

                    conn.ManipulasiData(sqlDeleteSel);
                }


                conn.ManipulasiData(String.Format(@"UPDATE CAC_VEICULO_SEL SET CHASSI = '{0}' WHERE CHASSI = '{1}'",
                    alteracao.ChassiNovo, alteracao.ChassiAnterior));

                // Deletes the new chassis's optionals that match an old-chassis optional on
                // EMPRESA, MODELO and OPCIONAL. After the rename below, the old chassis's rows are
                // the ones kept for those keys.
                sqlClienteUsuario = String.Format(@"DELETE FROM 
	                                                        OFI_FICHA_OPCIONAL 
                                                        WHERE 
	                                                        CHASSI = '{0}'
	                                                        AND EMPRESA IN 
	                                                        (SELECT 
		                                                        OFI.EMPRESA  
	                                                        FROM 
		                                                        OFI_FICHA_OPCIONAL OFI 
	                                                        WHERE 
		                                                        OFI.CHASSI = '{1}'
		                                                        AND OFI_FICHA_OPCIONAL.EMPRESA  = OFI.EMPRESA
		                                                        AND OFI_FICHA_OPCIONAL.MODELO   = OFI.MODELO
		                                                        AND OFI_FICHA_OPCIONAL.OPCIONAL = OFI.OPCIONAL)",
                                                     alteracao.ChassiNovo, alteracao.ChassiAnterior);

                conn.ManipulasiData(sqlClienteUsuario);

                conn.ManipulasiData(String.Format(@"UPDATE OFI_FICHA_OPCIONAL SET CHASSI = '{0}' WHERE CHASSI = '{1}'",
                    alteracao.ChassiNovo, alteracao.ChassiAnterior));

                // The owner data moves only when the new chassis has no owner rows of its own.
                // Otherwise the new chassis's owners are kept and the old ones are discarded.
                String chassiFichaProprietario = conn.GetScalar<String>(
                            String.Format(@"SELECT CHASSI FROM OFI_FICHA_PROPRIETARIO WHERE CHASSI = '{0}'",
                            alteracao.ChassiNovo), null);

                // The user links of the old chassis are read first, deleted, then re-inserted
                // under the new chassis after the owner rows are renamed.
                if (String.IsNullOrEmpty(chassiFichaProprietario))
                {
                    DataSet tabelaProprietario = conn.GetData(
                        String.Format(@"SELECT CHASSI, CLIENTE, CLIENTE_USUARIO, PRINCIPAL FROM OFI_FICHA_PROPRIETARIO_USUARIO WHERE CHASSI = '{0}'",
                                alteracao.ChassiAnterior), null, false);

                    if (tabelaProprietario.Tables[0].Rows.Count > 0)
                    {
                        conn.ManipulasiData(String.Format(@"DELETE FROM OFI_FICHA_PROPRIETARIO_USUARIO WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));
                    }

                    conn.ManipulasiData(String.Format(@"UPDATE OFI_FICHA_PROPRIETARIO SET CHASSI = '{0}' WHERE CHASSI = '{1}'",
                    alteracao.ChassiNovo, alteracao.ChassiAnterior));

                    // Iterates the snapshot read before the delete, so every removed link is
                    // recreated once with ChassiNovo.
                    foreach (DataRow linhaPropietario in tabelaProprietario.Tables[0].Rows)
                    {
                        // CLIENTE and CLIENTE_USUARIO are written unquoted as numbers. PRINCIPAL
                        // is quoted with its single quotes doubled.
                        String insertProprietario = String.Format(@"INSERT INTO OFI_FICHA_PROPRIETARIO_USUARIO 
                                                                                (CHASSI, CLIENTE, CLIENTE_USUARIO, PRINCIPAL) 
                                                                               VALUES 
                                                                                 ('{0}', {1}, {2}, '{3}')",
                                                                            alteracao.ChassiNovo,
                                                                            linhaPropietario["CLIENTE"].ToString(),
                                                                            linhaPropietario["CLIENTE_USUARIO"].ToString(),
                                                                            linhaPropietario["PRINCIPAL"].ToString().Replace("'", "''"));

                        conn.ManipulasiData(insertProprietario);
                    }
                }
                else
                {
                    // The new chassis already has owners, so the old chassis's links and owner
                    // rows are deleted instead of moved.
                    conn.ManipulasiData(String.Format(@"DELETE OFI_FICHA_PROPRIETARIO_USUARIO WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));
                    conn.ManipulasiData(String.Format(@"DELETE OFI_FICHA_PROPRIETARIO WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));
                }


                // ZENTEMEX_CHASSI is excluded from the catalog update. The old row is copied to
                // the new chassis only when none exists, and the old row is left in place.
                String chassiZentemexChassi = conn.GetScalar<string>(
                    string.Format(@"SELECT CHASSI FROM ZENTEMEX_CHASSI  WHERE CHASSI = '{0}'", alteracao.ChassiNovo), null);

                if (String.IsNullOrEmpty(chassiZentemexChassi))
                {
                    String insertZentemexChassi = String.Format(@"INSERT INTO ZENTEMEX_CHASSI 
                                                            (CHASSI, MODELO_BASICO, MODELO_COMERCIAL, DTA_VENDA, CONSUMIDOR_FINAL) 
                                                            SELECT 
                                                             '{0}', MODELO_BASICO, MODELO_COMERCIAL, DTA_VENDA, CONSUMIDOR_FINAL
                                                            FROM 
                                                                ZENTEMEX_CHASSI K 
                                                            WHERE
                                                                K.CHASSI = '{1}'", alteracao.ChassiNovo, alteracao.ChassiAnterior);

                    conn.ManipulasiData(insertZentemexChassi);
                }

                {
                    // Checks for old-chassis periodic rows with STATUS 'R' whose KILOMETRAGEM the
                    // new chassis does not already have. Note the argument order: {0} is the old
                    // chassis and {1} the new one.
                    String chassiPeriodico = conn.GetScalar<String>(
                        string.Format(@"SELECT
                                                                            CHASSI
                                                                        FROM
                                                                            OFI_FICHA_PERIODICOS 
                                                                        WHERE
                                                                           CHASSI = '{0}'
                                                                           AND STATUS = 'R' 
                                                                           AND KILOMETRAGEM NOT IN (SELECT OFP.KILOMETRAGEM FROM OFI_FICHA_PERIODICOS OFP WHERE OFP.CHASSI = '{1}') ",
                                                                            alteracao.ChassiAnterior, alteracao.ChassiNovo), null);

                    if (!String.IsNullOrEmpty(chassiPeriodico))
                    {
                        // Moves only those non-overlapping 'R' rows to the new chassis. Rows at a
                        // mileage already present on the new chassis stay on the old one until the
                        // delete below.
                        String updatePeriodico = String.Format(@"UPDATE OFI_FICHA_PERIODICOS
                                                                             SET CHASSI = '{1}'
                                                                            WHERE CHASSI = '{0}'
                                                                             AND STATUS = 'R'
                                                                             AND KILOMETRAGEM NOT IN (SELECT OFP.KILOMETRAGEM 
					                                                                              FROM OFI_FICHA_PERIODICOS OFP 
						                                                                            WHERE OFP.CHASSI = '{1}') ",
                                                                                 alteracao.ChassiAnterior, alteracao.ChassiNovo);

                        conn.ManipulasiData(updatePeriodico);
                    }
                }

                // Drops every old periodic row still left. Example: old has R at 10000 and 20000
                // and new has 20000; the 10000 row moves, and the old 20000 row and any non-R rows
                // are deleted.
                conn.ManipulasiData(String.Format(@"DELETE FROM OFI_FICHA_PERIODICOS WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));

                // The conversion follow-up is handled only when the old chassis has rows here. The
                // copy does not check whether the new chassis already has rows.
                String chassiFichaConversao = conn.GetScalar<String>(String.Format(@"SELECT CHASSI FROM OFI_FICHA_CONVERSAO_ACOMP_OS WHERE CHASSI = '{0}'", alteracao.ChassiAnterior), null);

                if (!String.IsNullOrEmpty(chassiFichaConversao))
                {
                    // Copies every column of each old row, putting ChassiNovo in CHASSI.
                    String insertFichaConversao = String.Format(@"insert into OFI_FICHA_CONVERSAO_ACOMP_OS (EMPRESA,REVENDA,CHASSI,NRO_OS,RECORRENCIA,ITENS_RECORRENTES,DETALHES,AGENTE_DIAG,DTA_INICIAL,DTA_TERMINO,DIFICULDADE,ITENS_DIFICULDADE,AGENTE_STATUS,DTA_STATUS_VEICULO,PROVER_AUXILIO_TECNICO,ITENS_PROVER_AUXILIO,VISITA_TECNICA,ITENS_VISITA_TECNICA,AGENTE_SOLICITACAO,DTA_SOLICITACAO,EMITE_RELATORIO,ITENS_EMITE_RELATORIO,GARANTIA,ITENS_GARANTIA,AGENTE_RELATORIO,DTA_DO_RELATORIO,AGENDA_SERVICO,DTA_SERVICO,VER_SOLICITACAO_CLIENTE,VER_PREENCHIMENTO,AGENTE_QUALIDADE,DTA_QUALIDADE,REVISAR_DOCUMENTACAO,CONFERE_CONDICAO,LIBRETE_PORTA_LUVAS,SEPARA_PECA_SUBSTITUIDA,TELEFONAR,DTA_PRIMEIRO_CONTATO,DTA_SEGUNDO_CONTATO,EXPLICA_SERVICO,EXPLICA_CUSTO,ACOMPANHAMENTO_CLIENTE,MOSTRA_PECA_SUBSTITUIDA,RETIRA_CAPA,RESULTADO,AGENTE_ENTREGA,DTA_ENTREGA)
                                                                                                              select EMPRESA,REVENDA,'{0}', NRO_OS,RECORRENCIA,ITENS_RECORRENTES,DETALHES,AGENTE_DIAG,DTA_INICIAL,DTA_TERMINO,DIFICULDADE,ITENS_DIFICULDADE,AGENTE_STATUS,DTA_STATUS_VEICULO,PROVER_AUXILIO_TECNICO,ITENS_PROVER_AUXILIO,VISITA_TECNICA,ITENS_VISITA_TECNICA,AGENTE_SOLICITACAO,DTA_SOLICITACAO,EMITE_RELATORIO,ITENS_EMITE_RELATORIO,GARANTIA,ITENS_GARANTIA,AGENTE_RELATORIO,DTA_DO_RELATORIO,AGENDA_SERVICO,DTA_SERVICO,VER_SOLICITACAO_CLIENTE,VER_PREENCHIMENTO,AGENTE_QUALIDADE,DTA_QUALIDADE,REVISAR_DOCUMENTACAO,CONFERE_CONDICAO,LIBRETE_PORTA_LUVAS,SEPARA_PECA_SUBSTITUIDA,TELEFONAR,DTA_PRIMEIRO_CONTATO,DTA_SEGUNDO_CONTATO,EXPLICA_SERVICO,EXPLICA_CUSTO,ACOMPANHAMENTO_CLIENTE,MOSTRA_PECA_SUBSTITUIDA,RETIRA_CAPA,RESULTADO,AGENTE_ENTREGA,DTA_ENTREGA 
                                                                                                                from OFI_FICHA_CONVERSAO_ACOMP_OS
                                                                                                               where CHASSI = '{1}'", alteracao.ChassiNovo, alteracao.ChassiAnterior);

                    conn.ManipulasiData(insertFichaConversao);

                    String insertFichaConversaoAcompItem = String.Format(@"insert into OFI_FICHA_CONVERSAO_ACOMP_ITEM (EMPRESA,REVENDA,CHASSI,NRO_OS,LCTO,CODIGO,CODIGO_COMPLEMENTO,DESCRICAO,IDENTIFICADOR)
                                                                                                                    select EMPRESA,REVENDA,'{0}', NRO_OS,LCTO,CODIGO,CODIGO_COMPLEMENTO,DESCRICAO,IDENTIFICADOR
                                                                                                                from OFI_FICHA_CONVERSAO_ACOMP_ITEM
                                                                                                               where CHASSI = '{1}'", alteracao.ChassiNovo, alteracao.ChassiAnterior);

                    conn.ManipulasiData(insertFichaConversaoAcompItem);

                    // Items are deleted before their OS rows, the reverse of the insert order.
                    conn.ManipulasiData(String.Format(@"DELETE FROM OFI_FICHA_CONVERSAO_ACOMP_ITEM WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));
                    conn.ManipulasiData(String.Format(@"DELETE FROM OFI_FICHA_CONVERSAO_ACOMP_OS WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));
                }


                // Same copy-then-delete approach for the invoice header and its entry lines. The
                // entries are deleted before the header.
                if (!String.IsNullOrEmpty(conn.GetScalar<String>(String.Format(@"SELECT CHASSI FROM OFI_FICHA_CONVERSAO_CAPA WHERE CHASSI = '{0}'", alteracao.ChassiAnterior), null)))
                {
                    String insertFichaConversaoCapa = String.Format(@"insert into OFI_FICHA_CONVERSAO_CAPA (EMPRESA,REVENDA,CHASSI,NUMERO_NOTA_FISCAL,SERIE_NOTA_FISCAL,DTA_ENTRADA_EMISSAO,TIPO_TRANSACAO,DTA_ENTRADA_ABERTURA_OS,NRO_OS,KM)
                                                                                                           select EMPRESA,REVENDA,'{0}', NUMERO_NOTA_FISCAL,SERIE_NOTA_FISCAL,DTA_ENTRADA_EMISSAO,TIPO_TRANSACAO,DTA_ENTRADA_ABERTURA_OS,NRO_OS,KM
                                                                                                             from OFI_FICHA_CONVERSAO_CAPA
                                                                                                            where CHASSI = '{1}'", alteracao.ChassiNovo, alteracao.ChassiAnterior);

                    conn.ManipulasiData(insertFichaConversaoCapa);

                    String insertFichaConversaoCapaLanc = String.Format(@"insert into OFI_FICHA_CONVERSAO_LANC (EMPRESA,REVENDA,CHASSI,NUMERO_NOTA_FISCAL,SERIE_NOTA_FISCAL,DTA_ENTRADA_EMISSAO,LCTO,CODIGO,DESCRICAO,IDENTIFICACAO,QUANTIDADE,VAL_TOTAL)
                                                                                                           select EMPRESA,REVENDA,'{0}', NUMERO_NOTA_FISCAL,SERIE_NOTA_FISCAL,DTA_ENTRADA_EMISSAO,LCTO,CODIGO,DESCRICAO,IDENTIFICACAO,QUANTIDADE,VAL_TOTAL
                                                                                                             from OFI_FICHA_CONVERSAO_LANC
                                                                                                            where CHASSI = '{1}'", alteracao.ChassiNovo, alteracao.ChassiAnterior);

                    conn.ManipulasiData(insertFichaConversaoCapaLanc);

                    conn.ManipulasiData(String.Format(@"DELETE FROM OFI_FICHA_CONVERSAO_LANC WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));
                    conn.ManipulasiData(String.Format(@"DELETE FROM OFI_FICHA_CONVERSAO_CAPA WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));
                }

                // The tables below are either already handled above or kept on the old chassis:
                // ZENTEMEX_SG_CAPA and the SCA_* garantia tables. Every other table with a CHASSI
                // column is renamed in one pass.
                sqlTabelasComChassi = String.Empty;

                // The catalog differs by engine: "ORACLE" reads USER_TAB_COLUMNS, and any other
                // value reads INFORMATION_SCHEMA. Both compare names in upper case.
                if (conn.BancoDeDados == "ORACLE")
                {
                    sqlTabelasComChassi = @"SELECT DISTINCT UTC.TABLE_NAME TABELA
                                               FROM USER_TAB_COLUMNS UTC
                                                    inner join USER_TABLES UTA on
                                                      (UTC.TABLE_NAME = UTA.TABLE_NAME)
                                               WHERE upper(UTC.COLUMN_NAME) = 'CHASSI'
                                               and upper(UTC.TABLE_NAME) not in ('OFI_FICHA_SEGUIMENTO','CAC_INTERESSE','CAC_VEICULO_SEL','OFI_FICHA_OPCIONAL','OFI_FICHA_PROPRIETARIO',
                                                   'ZENTEMEX_SG_CAPA','ZENTEMEX_CHASSI','OFI_FICHA_PERIODICOS','OFI_FICHA_CONVERSAO_ACOMP_OS','OFI_FICHA_CONVERSAO_ACOMP_ITEM',
                                                   'OFI_FICHA_CONVERSAO_CAPA','OFI_FICHA_CONVERSAO_LANC','SCA_RETORNO_GARANTIA','SCA_STATUS_GARANTIA','SCA_RECLAMACAO_GARANTIA')";

                }
                else
                {
                    sqlTabelasComChassi = @"SELECT DISTINCT UTC.TABLE_NAME TABELA
                                               FROM INFORMATION_SCHEMA.COLUMNS UTC
                                                    inner join INFORMATION_SCHEMA.TABLES UTA on
                                                      (UTC.TABLE_NAME = UTA.TABLE_NAME)
                                               where upper(UTC.COLUMN_NAME) = 'CHASSI'
                                               and upper(UTC.TABLE_NAME) not in ('OFI_FICHA_SEGUIMENTO','CAC_INTERESSE','CAC_VEICULO_SEL','OFI_FICHA_OPCIONAL','OFI_FICHA_PROPRIETARIO',
                                                   'ZENTEMEX_SG_CAPA','ZENTEMEX_CHASSI','OFI_FICHA_PERIODICOS','OFI_FICHA_CONVERSAO_ACOMP_OS','OFI_FICHA_CONVERSAO_ACOMP_ITEM',
                                                   'OFI_FICHA_CONVERSAO_CAPA','OFI_FICHA_CONVERSAO_LANC','SCA_RETORNO_GARANTIA','SCA_STATUS_GARANTIA','SCA_RECLAMACAO_GARANTIA')";
                }

                // The result also includes tables already cleared above, such as
                // OFI_RECALL_VEICULO and the INT_* tables. Their UPDATE then moves whatever old
                // rows remain.
                DataTable tabelaUpdate = conn.GetData(sqlTabelasComChassi, null, false).Tables[0];

                foreach (DataRow linha in tabelaUpdate.Rows)
                {
                    // The table name comes from the catalog and goes in unquoted. The chassis
                    // values are the escaped ones.
                    conn.ManipulasiData(String.Format(@"UPDATE {0} SET CHASSI = '{1}' WHERE CHASSI = '{2}'",
                                                                   linha["TABELA"].ToString(),
                                                                   alteracao.ChassiNovo,
                                                                   alteracao.ChassiAnterior));
                }

                // Deleted last so that the follow-up row of the old chassis exists while every
                // dependent table above is moved.
                conn.ManipulasiData(String.Format(@"DELETE FROM OFI_FICHA_SEGUIMENTO WHERE CHASSI = '{0}'", alteracao.ChassiAnterior));

                // Commits before closing. Nothing after this point can roll the change back.
                conn.FazCommit();
                conn.FechaConexao();
            }
            catch (Exception)
            {
                try
                {
                    conn.FazRollback();
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
                conn.FechaConexao();
                throw;
            }
        }

        /// <summary>
        /// Reads the revenda's TIPO_MARCA through GerRevendaModulo. Q or T gives false, and any
        /// other value, including null or empty, gives true.
        /// </summary>
        public bool SelecionaTipoMarca(int empresa, int revenda)
        {
            String tipoMarca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "TIPO_MARCA");

            if (tipoMarca == "Q" || tipoMarca == "T")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an INSERT that copies the first OFI_FICHA_SEGUIMENTO row of chassiAtual with
        /// CHASSI set to chassiNovo. The old chassis must have a follow-up row; with none, Rows[0]
        /// throws and the caller's transaction rolls back.
        /// </summary>
        private String MontaInsertFichaSeguimento(String chassiAtual, String chassiNovo)
        {
            String sql = String.Format(@"SELECT * FROM OFI_FICHA_SEGUIMENTO WHERE CHASSI = '{0}'", chassiAtual);

            // Reads outside any transaction, through the shared instance.
            DataTable fichaSeguimento = Conexao.GetInstance().GetData(sql, null, false).Tables[0];

            String colunaFicha = String.Empty;
            String valorFicha = String.Empty;

            // Column types written as bare numbers. Int32/int and Int64/long are the same types,
            // so the list holds duplicates with no effect.
            List<Type> tiposCampoInteiro = new List<Type>();
            tiposCampoInteiro.Add(typeof(Int32));
            tiposCampoInteiro.Add(typeof(Int16));
            tiposCampoInteiro.Add(typeof(int));
            tiposCampoInteiro.Add(typeof(Int64));
            tiposCampoInteiro.Add(typeof(long));


            // Column names and values are appended in table order with a trailing comma each, so
            // both lists stay aligned. The final return trims the last comma.
            foreach (DataColumn colunaConsulta in fichaSeguimento.Columns)
            {
              
                Type tipoColuna  = colunaConsulta.DataType;

                colunaFicha += String.Format(@"{0},", colunaConsulta.ColumnName);

                if (tipoColuna == typeof(string) || tipoColuna == typeof(char))
                {
                    // An empty string and DBNull both give "" from ToString, so both are written
                    // as NULL.
                    if (String.IsNullOrEmpty(fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString()))
                    {
                        valorFicha += "NULL,";
                    }
                    else
                    {
                        // Only a string-typed column named exactly CHASSI is swapped for the new
                        // number. The new number was already escaped by the caller.
                        if (colunaConsulta.ColumnName == "CHASSI")
                        {
                            valorFicha += String.Format("'{0}',", chassiNovo);
                        }
                        else
                        {
                            valorFicha += String.Format("'{0}',", fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString().Replace("'", "''"));
                        }
                    }
                }
                else if (tiposCampoInteiro.Any(t => t == tipoColuna))
                {
                    // Integers are written without quotes, or NULL when empty.
                    valorFicha += String.IsNullOrEmpty(fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString()) ? "NULL," : String.Format("{0},", fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString());
                }
                else if (tipoColuna == typeof(decimal) || tipoColuna == typeof(double))
                {

                    // Commas become dots so a value printed as 12,5 under a comma-decimal culture
                    // is written as 12.5.
                    valorFicha += !String.IsNullOrEmpty(fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString()) ? String.Format("{0},", fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString().Replace(',', '.')) : "null,";
                }
                else if (tipoColuna == typeof(DateTime) || tipoColuna == typeof(TimeSpan))
                {
                    // The value is re-parsed from its string form and formatted for the current
                    // database type by CNPUtils.DataPSql. Empty values become null.
                    String dataFicha = String.IsNullOrEmpty(fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString()) ? "null" : CNPUtils.DataPSql(DateTime.Parse(fichaSeguimento.Rows[0][colunaConsulta.ColumnName].ToString()), Conexao.GetInstance().BancoDeDados);

                    valorFicha += String.Format("{0},", dataFicha);
                }
                else
                {
                    valorFicha += "dddd";
                }

            }

            // Remove(Length - 1) drops the trailing comma from each list, e.g. "A,B," becomes
            // "A,B".
            return String.Format(@"INSERT INTO OFI_FICHA_SEGUIMENTO ({0}) VALUES ({1})", colunaFicha.Remove(colunaFicha.Length - 1), valorFicha.Remove(valorFicha.Length - 1));
        }

    }
}
