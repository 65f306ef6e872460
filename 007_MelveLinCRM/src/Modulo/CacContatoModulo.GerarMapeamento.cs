/*
 * Reads and updates CAC_CONTATO rows and builds the detail queries for the mapping board. Most
 * methods run one fixed SQL statement through DbContext, binding values by name from an anonymous
 * object or a model and locating the row by the empresa, revenda and contato key.
 * GerarDadosMapeamento first builds shared SQL fragments: the basic columns, the company and
 * dealer filter, an optional user filter, and a campaign-or-year filter for each date column. It
 * then passes those fragments to one per-item builder chosen by the item's Ordem. Each builder
 * adds its own columns and conditions and hands the finished SQL to BuscaPreencheItens, which
 * fills responseItem.
 */
using Dapper;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.SMS;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        #region ClienteDepartamentoModel

        /// <summary>
        /// Obtém o cliente e o departamento do Contato com base na empresa, revenda e contato
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public ClienteDepartamentoModel ObterClienteDepartamento(CacContatoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The column aliases match the property names of ClienteDepartamentoModel, so the
            // mapping can fill Cliente and Departamento. The named parameters are read from the
            // Empresa, Revenda and Contato members of identificadorRegistro.
            string sSql = @"SELECT 
						CLIENTE Cliente, 
						DEPARTAMENTO Departamento 
					FROM CAC_CONTATO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato";

            // The transaction is passed through, so the read can see rows written earlier in the
            // same transaction.
            return DbContext.Obter<ClienteDepartamentoModel>(sSql, identificadorRegistro, transaction);
        }

        #endregion ClienteDepartamentoModel

        #region AtualizaClienteDepartamento

        /// <summary>
        /// Atualiza o o cliente e o departamento do registro na tabela CAC_CONTATO de acordo com a empresa, revenda e contato
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="departamento"></param>
        /// <param name="cliente"></param>
        public void AlteraClienteDepartamentoContato(int empresa, int revenda, long contato, int departamento, long cliente)
        {
            // Only DEPARTAMENTO and CLIENTE change; the key columns in the WHERE clause select the
            // single contact.
            var sSql = @"UPDATE CAC_CONTATO 
                            SET DEPARTAMENTO = :departamento,
                                CLIENTE = :cliente
                         WHERE EMPRESA = :empresa 
                                AND REVENDA = :revenda
                                AND CONTATO = :contato ";

            // No transaction is passed here (default), so this update cannot join a caller's open
            // transaction.
            DbContext.Execute(sSql, new { empresa, revenda, contato, departamento, cliente }, default, true);
        }

        #endregion AtualizaClienteDepartamento

        #region Contato reclamação CARROS NOVOS / VENDA DIRETA

        /// <summary>
        /// Altera os dados para Contato em Reclamação (notas de Cancelamento Indevido - Carros Novos / Venda Direta)
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        public void AlteraContatoRefereNF(int empresa, int revenda, long contato, char? refereOutraNF, long? contatoCancelIndevida, IDbTransaction transaction = null)
        {

            // Writes the reference-to-another-invoice flag and the linked contact number together.
            // A null argument writes NULL into its column.
            string sql = @"UPDATE CAC_CONTATO 
                           SET REFERE_OUTRA_NF = :refereOutraNF,
                               CONTATO_CANCEL_INDEVIDA = :contatoCancelIndevida
                         WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda
                               AND CONTATO = :contato ";
             
            // The anonymous object's member names are the ones the colon-prefixed parameters in
            // the statement refer to.
            DbContext.Execute(sql, new  { empresa, revenda, contato, refereOutraNF, contatoCancelIndevida }, transaction, true);
        }

        /// <summary>
        /// Writes the same two columns as AlteraContatoRefereNF with the same key, but takes its
        /// arguments in a different order.
        /// </summary>
        public void UpdateContatoIndevido(char? nFRefNotaCancel, long? contatoCancelIndevida,
           int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // The flag argument is bound to REFERE_OUTRA_NF under the name nFRefNotaCancel, so the
            // name in the object and in the statement must stay identical.
            string sql = @"update CAC_CONTATO 
                      set  REFERE_OUTRA_NF = :nFRefNotaCancel,   
                           CONTATO_CANCEL_INDEVIDA = :contatoCancelIndevida
                     where empresa = :empresa
                       and revenda = :revenda
                       and CONTATO = :contato";



            // Passes the caller's transaction, so the update commits or rolls back with that
            // transaction's other work.
            DbContext.Execute(sql, new {nFRefNotaCancel, contatoCancelIndevida, empresa, revenda, contato }, transaction, true);
        }

        /// <summary>
        /// Removes the contact row by its full key. Rows in other tables that point to this contact
        /// are not touched here.
        /// </summary>
        public void DeletarContato(int empresa, int revenda, long contato)
        {
            var sSql = @"DELETE FROM CAC_CONTATO 
                                  WHERE EMPRESA = :empresa
                                  AND   REVENDA = :revenda
                                  AND   CONTATO = :contato ";
            // Runs without a transaction (default), so it cannot be rolled back together with work
            // done in a caller's transaction.
            DbContext.Execute(sSql, new {empresa,revenda,contato}, default, true);
        }

        #endregion Contato reclamação CARROS NOVOS / VENDA DIRETA

        #region Venda direta
        /// <summary>
        /// Closes a direct-sale contact, sets NOVO_USADO to 'C' and RESULTADO to 'R'. Unlike
        /// FecharContato, the closing date comes from the caller's data argument, not from the
        /// server clock.
        /// </summary>
        public void FinalizaVendaDireta(int empresa, int revenda, int contato, DateTime data, IDbTransaction transaction = null)
        {
            // All four columns are set in one statement, so the closed situation, the date, the
            // type and the result cannot be left partly written.
            DbContext.Execute(@"UPDATE CAC_CONTATO SET SITUACAO = 'F',
							DTA_FECHAMENTO = :data,
							NOVO_USADO = 'C',
							RESULTADO = 'R'
							WHERE EMPRESA = :empresa
							 AND REVENDA = :revenda
							 AND CONTATO = :contato ", new { empresa, revenda, contato, data }, transaction, true);
        }

        /// <summary>
        /// Reads the contact's form of contact, its original forwarded user and the user linked to
        /// the salesperson of the contact's vehicle proposal.
        /// </summary>
        public InformacaoAplicacaoVendaDireta ObtemInfoVendaDireta(int empresa, int revenda, int contato,
            IDbTransaction transaction = null)
        {
            // Both joins are inner joins. A contact with no VEI_PROPOSTA row, or whose proposal's
            // VENDEDOR has no FAT_VENDEDOR row for the same company and dealer, produces no row at
            // all.
            var sqlBusca = @"SELECT
							C.FORMA_CONTATO FormaContato,
                            C.USUARIO_ENCAMINHADO_ORIGINAL UsuarioOriginal,
							V.USUARIO UsuarioVendedor
						FROM
							CAC_CONTATO C
						INNER JOIN VEI_PROPOSTA P
						ON (P.EMPRESA = C.EMPRESA
								AND P.REVENDA = C.REVENDA
								AND P.CONTATO = C.CONTATO)
						INNER JOIN FAT_VENDEDOR V
						ON (V.EMPRESA = P.EMPRESA
							AND V.REVENDA = P.REVENDA
							AND V.VENDEDOR = P.VENDEDOR)
						WHERE
							C.EMPRESA = :empresa
							AND C.REVENDA = :revenda
							AND C.CONTATO = :contato";
            // The aliases FormaContato, UsuarioOriginal and UsuarioVendedor must match the
            // property names of InformacaoAplicacaoVendaDireta.
            return DbContext.Obter<InformacaoAplicacaoVendaDireta>(sqlBusca, new {
                empresa, revenda, contato
            }, transaction);
        }

        #endregion Venda direta

        #region SMS

        /// <summary>
        /// Loads the SMS fields of a contact. The phone columns map onto the Db-suffixed properties
        /// and the contact description maps onto Mensagem.
        /// </summary>
        public EnvioSMSModel ObterContatoSMS(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // DTA_CONTATO is exposed as DtaHora and the SMS column as SmsId. The property names of
            // EnvioSMSModel must keep these aliases.
            string sql = @"
                        SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PAIS_CELULAR_SMS DdiDb, 
                               DDD_CELULAR_SMS DddDb, 
                               CELULAR_SMS CelularDb,
                               DES_CONTATO Mensagem, 
                               DTA_CONTATO DtaHora, 
                               SMS SmsId, 
                               CONTATO_ORIGEM_SMS ContatoOrigemSms
                        FROM CAC_CONTATO
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND CONTATO = :Contato
                        ";

            // The anonymous object uses capitalised member names to match the :Empresa, :Revenda
            // and :Contato parameters in this statement.
            return DbContext.Obter<EnvioSMSModel>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, transaction);
        }

        /// <summary>
        /// Replaces the contact's description text (DES_CONTATO), which ObterContatoSMS reads back
        /// as the message.
        /// </summary>
        public void AtualizaDescricaoContato(int empresa, int revenda, long contato, string descricao, IDbTransaction transaction = null)
        {
            // The statement names its parameters :Descricao, :Empresa, :Revenda and :Contato.
            string sql = @"
                        UPDATE CAC_CONTATO 
                        SET DES_CONTATO = :Descricao
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND CONTATO = :Contato
                        ";

            // The values are bound from the anonymous object built from the method arguments.
            DbContext.Execute(sql, new { empresa, revenda, contato, descricao }, transaction, true);
        }

        /// <summary>
        /// Records an SMS send result. The same DtaHora value is written as the send date and as
        /// the closing date, and Situacao comes from the caller rather than being fixed to 'F'.
        /// </summary>
        public void AtualizaStatusSMS(AtualizaStatusSMSModel parametros, IDbTransaction transaction = null)
        {
            // SITUACAO and DTA_FECHAMENTO change together with the SMS status, so a status update
            // can also close or reopen the contact.
            string sql = @"UPDATE CAC_CONTATO 
                        SET STATUS_SMS = :Status,
                        DTA_ENVIO_SMS  = :DtaHora, 
                        SITUACAO       = :Situacao, 
                        DTA_FECHAMENTO = :DtaHora";
            // The SMS column is written only when an id is supplied; otherwise the stored SMS
            // value is left as it was rather than being cleared.
            if (parametros.SmsId.HasValue)
            {
                sql += ", SMS = :SmsId ";
            }

            // The WHERE text must be appended after the optional SMS clause, because that clause
            // extends the SET list.
            sql +=  @" WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda 
                        AND CONTATO = :Contato";

            // Every parameter, including SmsId when it is present, is bound by name from the
            // parameters model.
            DbContext.Execute(sql, parametros, transaction, true);

        }

        /// <summary>
        /// Reopens several contacts at once. contatosSelec is a comma-separated list of contact
        /// numbers; for example "12, 34" becomes [12, 34].
        /// </summary>
        public void AlteraSituacaoContatoA( int empresa, int revenda, string contatosSelec, IDbTransaction transaction = null)
        {
           // Each entry is trimmed and parsed with long.Parse, so an empty or non-numeric entry
           // throws before the update runs. The array is passed as a list parameter so that the IN
           // clause receives one value per entry.
           DbContext.Execute(@"UPDATE CAC_CONTATO set SITUACAO = 'A'
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO in :contatosSelec", new { empresa, revenda, contatosSelec = contatosSelec.Split(',').Select(c => long.Parse(c.Trim())).ToArray() }, transaction,true);

        }

        /// <summary>
        /// Writes the reference flag and the linked cancellation column for one contact, without a
        /// transaction.
        /// </summary>
        public void AtualizaContatoCancelIndevido(char nFrefNotaCancel, char? contatoCancelIndevida, int empresa, int revenda, long? contato)
        {
            // Same columns and key as UpdateContatoIndevido, but the first argument is a
            // non-nullable char here.
            string sql = @" update CAC_CONTATO
                         set  REFERE_OUTRA_NF = :nFrefNotaCancel,   
                              CONTATO_CANCEL_INDEVIDA = :contatoCancelIndevida
                        where empresa = :empresa
                          and revenda = :revenda
                          and CONTATO = :contato ";
            // Runs with the default transaction, outside any transaction the caller holds.
            DbContext.Execute(sql, new { nFrefNotaCancel, contatoCancelIndevida, empresa, revenda, contato }, default, true);
        }

        /// <summary>
        /// Closes the contact ('F') and writes the reference flag and linked contact in the same
        /// statement. DTA_FECHAMENTO is not set here, so it keeps whatever value it had.
        /// </summary>
        public void AtualizarSituacaoContatoParaFechado(int empresa, int revenda, long contato, char nfRefNotaCancel, long? contatoCancelIndevida, IDbTransaction transaction = null)
        {
            // Because the situation and the cancellation link are written by one UPDATE, a closed
            // contact cannot end up missing its link when this method succeeds.
            string sql = @"UPDATE CAC_CONTATO 
                    SET SITUACAO = 'F',
                        REFERE_OUTRA_NF = :nfRefNotaCancel,
                        CONTATO_CANCEL_INDEVIDA = :contatoCancelIndevida
                    WHERE EMPRESA = :empresa
                      AND REVENDA = :revenda
                      AND CONTATO = :contato";

            DbContext.Execute(sql, new { nfRefNotaCancel, contatoCancelIndevida, empresa, revenda, contato }, transaction, true);
        }
        #endregion SMS

        #region GestaoQuadroMapeamento

        /// <summary>
        /// Builds one mapping-board item. The shared fragments are computed once and only some of
        /// them are passed on, depending on which date column the selected item filters on.
        /// </summary>
        public void GerarDadosMapeamento(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, IDbTransaction transaction = null)
        {
            // Both user filters stay empty strings when no salespeople are selected, so they add
            // nothing when interpolated into the per-item SQL.
            var sqlUsuariosCC = "";
            var sqlUsuariosProv = "";
            string sqlGeralCampanhaCCDtaContato;
            string sqlGeralCampanhaCCDtaFechamento;
            string sqlGeralCampanhaProv;
            string sqlGeralCampanhaOfiDtaAgend;
            string sqlGeralCampanhaContatoOrigemTrans00;
            string sqlGeralCampanhaContatoOrigemTransPROV;
            string sqlGeralCampanhaOfiDtaAgendTrans00;



            // The shared column list. It refers to the alias CC, so every builder must select FROM
            // CAC_CONTATO CC. Each scalar subquery expects at most one row per contact.
            var camposBasico = @"select  CC.EMPRESA as Empresa
                                               ,CC.REVENDA as Revenda
                                               ,CC.CONTATO as Contato
                                               ,CC.DTA_FECHAMENTO as DtaFechamento
                                               ,(select CLI.NOME from FAT_CLIENTE CLI where CC.CLIENTE = CLI.CLIENTE) as Cliente
                                               ,case CC.SITUACAO
                                                  when 'F' then 'Fechado'
                                                  else 'Aberto'
                                                end as Situacao
                                               ,coalesce((select ORS.DES_REVISAO_SERVICO from OFI_REVISAO_SERVICO ORS where ORS.TIPO_REVISAO_SERVICO = CC.TIPO_REVISAO_SERVICO),
                                                         (select (select ORS.DES_REVISAO_SERVICO
                                                                    from CAC_CONTATO CC2,
                                                                         OFI_REVISAO_SERVICO ORS
                                                                   where ORS.TIPO_REVISAO_SERVICO = CC2.TIPO_REVISAO_SERVICO
                                                                     and CC1.EMPRESA_ORIGEM_TRANS = CC2.EMPRESA
                                                                     and CC1.REVENDA_ORIGEM_TRANS = CC2.REVENDA
                                                                     and CC1.CONTATO_ORIGEM_TRANS = CC2.CONTATO
                                                                 )
                                                            from CAC_CONTATO CC1
                                                           where CC1.EMPRESA = CC.EMPRESA
                                                             and CC1.REVENDA = CC.REVENDA
                                                             and CC1.CONTATO = CC.CONTATO
                                                         )
                                                        ) as DesRevisaoServico
                                               ,CC.ATIVO_PASSIVO as AtivoPassivo
                                               ,(select GU.NOME from GER_USUARIO GU where GU.USUARIO = CC.USUARIO_ENCAMINHADO_ORIGINAL) as Nome
                                               ,(select OA.DTA_AGENDAMENTO from OFI_ATENDIMENTO OA where OA.EMPRESA = CC.EMPRESA and OA.REVENDA = CC.REVENDA and OA.CONTATO = CC.CONTATO) as DtaAgendamento
                                               ,case (select OA.STATUS
                                                        from OFI_ATENDIMENTO OA
                                                       where OA.EMPRESA = CC.EMPRESA
                                                         and OA.REVENDA = CC.REVENDA
                                                         and OA.CONTATO = CC.CONTATO
                                                     ) when 'NC'
                                                  then 'Não'
                                                  else 'Sim'
                                                end as Compareceu
                                               ,(select OOS.NRO_OS from OFI_ORDEM_SERVICO OOS where OOS.EMPRESA = CC.EMPRESA and OOS.REVENDA = CC.REVENDA and OOS.CONTATO = CC.CONTATO) as NroOs
                                               ,(select OA.CHASSI from OFI_ATENDIMENTO OA where OA.EMPRESA = CC.EMPRESA and OA.REVENDA = CC.REVENDA and OA.CONTATO = CC.CONTATO) as Chassi ";
            // Empresa is bound as a parameter, while the dealer list is spliced into the text by
            // AjustaInSelect. The padding spaces let later fragments be appended directly.
            var whereBasico = " where CC.EMPRESA = :Empresa and " + CNPUtils.AjustaInSelect("CC.REVENDA", request.SelRegistroRevendas) + " ";

            // Contact-based queries filter the user who opened the contact (CC.USUARIO_ABRIU).
            // Providence-based queries filter the providence's user (PROV.USUARIO) with the same
            // list.
            if (!string.IsNullOrEmpty(request.SelRegistroVendedores))
            {
                sqlUsuariosCC = " and " + CNPUtils.AjustaInSelect("CC.USUARIO_ABRIU", request.SelRegistroVendedores) + " ";
                sqlUsuariosProv = " and " + CNPUtils.AjustaInSelect("PROV.USUARIO", request.SelRegistroVendedores) + " ";
            }

            // In campaign mode every date filter becomes a campaign filter. In the transfer
            // variants, the campaign is checked on the contact the row was transferred from.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.Campanha)
            {
                sqlGeralCampanhaCCDtaContato = $" and {CNPUtils.AjustaInSelect("CC.CAMPANHA", request.SelRegistroCampanha)}";
                sqlGeralCampanhaCCDtaFechamento = $" and {CNPUtils.AjustaInSelect("CC.CAMPANHA", request.SelRegistroCampanha)}";
                sqlGeralCampanhaProv = $" and {CNPUtils.AjustaInSelect("CC.CAMPANHA", request.SelRegistroCampanha)}";
                sqlGeralCampanhaOfiDtaAgend = $" and {CNPUtils.AjustaInSelect("CC.CAMPANHA", request.SelRegistroCampanha)}";
                // The subquery matches the origin contact by its full three-part key, and it
                // limits that origin contact to the selected campaigns.
                sqlGeralCampanhaContatoOrigemTrans00 = $@" and CC.CONTATO_ORIGEM_TRANS in (select CC1.CONTATO
                                                                                       from CAC_CONTATO CC1
                                                                                      where CC.EMPRESA_ORIGEM_TRANS = CC1.EMPRESA
                                                                                        and CC.REVENDA_ORIGEM_TRANS = CC1.REVENDA
                                                                                        and CC.CONTATO_ORIGEM_TRANS = CC1.CONTATO
                                                                                        and {CNPUtils.AjustaInSelect("CC1.CAMPANHA", request.SelRegistroCampanha)}) ";
                // The providence and agenda transfer variants reuse the same origin-contact
                // campaign filter in this mode.
                sqlGeralCampanhaContatoOrigemTransPROV = sqlGeralCampanhaContatoOrigemTrans00;
                sqlGeralCampanhaOfiDtaAgendTrans00 = sqlGeralCampanhaContatoOrigemTrans00;
            }
            else if (DbContext.IsSqlServer())
            {
                // SQL Server uses year() to compare each date column with AnoReferencia, which is
                // written into the text as a number; for example 2023 gives year(CC.DTA_CONTATO) =
                // 2023.
                sqlGeralCampanhaCCDtaContato = $" and year(CC.DTA_CONTATO) = {request.AnoReferencia} ";
                sqlGeralCampanhaCCDtaFechamento = $" and year(CC.DTA_FECHAMENTO) = {request.AnoReferencia} ";
                sqlGeralCampanhaProv = $" and year(PROV.DTA_PROVIDENCIA) = {request.AnoReferencia} ";
                sqlGeralCampanhaOfiDtaAgend = $" and year(OFI.DTA_AGENDAMENTO) = {request.AnoReferencia} ";
                sqlGeralCampanhaContatoOrigemTrans00 = $" and year(CC.DTA_CONTATO) = {request.AnoReferencia} ";
                sqlGeralCampanhaContatoOrigemTransPROV = $" and year(PROV.DTA_PROVIDENCIA) = {request.AnoReferencia} ";
                sqlGeralCampanhaOfiDtaAgendTrans00 = $" and year(OFI.DTA_AGENDAMENTO) = {request.AnoReferencia} ";
            }
            else
            {
                // Other databases use EXTRACT(year FROM ...) for the same per-column year filters.
                sqlGeralCampanhaCCDtaContato = $" and EXTRACT(year FROM CC.DTA_CONTATO) = {request.AnoReferencia} ";
                sqlGeralCampanhaCCDtaFechamento = $" and EXTRACT(year FROM CC.DTA_FECHAMENTO) = {request.AnoReferencia} ";
                sqlGeralCampanhaProv = $" and EXTRACT(year FROM PROV.DTA_PROVIDENCIA) = {request.AnoReferencia} ";
                sqlGeralCampanhaOfiDtaAgend = $" and EXTRACT(year FROM OFI.DTA_AGENDAMENTO) = {request.AnoReferencia} ";
                sqlGeralCampanhaContatoOrigemTrans00 = $" and EXTRACT(year FROM CC.DTA_CONTATO) = {request.AnoReferencia} ";
                sqlGeralCampanhaContatoOrigemTransPROV = $" and EXTRACT(year FROM PROV.DTA_PROVIDENCIA) = {request.AnoReferencia} ";
                sqlGeralCampanhaOfiDtaAgendTrans00 = $" and EXTRACT(year FROM OFI.DTA_AGENDAMENTO) = {request.AnoReferencia} ";
            }

            // An Ordem value without a case here builds no query and leaves responseItem
            // unchanged.
            switch (responseItem.Ordem)
            {
                case EnumGestaoQuadroMapeamentoItemOrdem.TOTAL_EVENTOS:
                    GerarDadosMapeamentoSQLTotalEventos001(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaCCDtaContato, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.TOTAL_EVENTOS_MESANTERIOR:
                    GerarDadosMapeamentoSQLTotalEventosMesAnterior044(request, responseItem, sqlUsuariosCC, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.AGENDAMENTOS_ADESMARCADOS:
                    // This builder and the non-productive calls builder need both user filters and
                    // two date filters, so their arguments are grouped into a parameter object.
                    var parametrosEventosDescartados = new GerarDadosMapeamentoSqlEventosDescartados002Parametros
                    {
                        Request = request,
                        ResponseItem = responseItem,
                        SqlUsuariosCC = sqlUsuariosCC,
                        SqlUsuariosProv = sqlUsuariosProv,
                        SqlGeralCampanhaCCDtaFechamento = sqlGeralCampanhaCCDtaFechamento,
                        SqlGeralCampanhaProv = sqlGeralCampanhaProv,
                        SqlCamposBasico = camposBasico,
                        SqlWhereBasico = whereBasico
                    };
                    GerarDadosMapeamentoSQLEventosDescartados002(parametrosEventosDescartados, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.LIGACOES_EFETIVAS:
                    GerarDadosMapeamentoSQLLigacoesEfetivas004(request, responseItem, sqlUsuariosProv, sqlGeralCampanhaProv, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.LIGACOES_NAOPRODUTIVAS:
                    var parametrosLigacoesNaoProdutivas = new GerarDadosMapeamentoSqlLigacoesNaoProdutivas005Parametros
                    {
                        Request = request,
                        ResponseItem = responseItem,
                        SqlUsuariosCC = sqlUsuariosCC,
                        SqlUsuariosProv = sqlUsuariosProv,
                        SqlGeralCampanhaCCDtaFechamento = sqlGeralCampanhaCCDtaFechamento,
                        SqlGeralCampanhaProv = sqlGeralCampanhaProv,
                        SqlCamposBasico = camposBasico,
                        SqlWhereBasico = whereBasico
                    };
                    GerarDadosMapeamentoSQLLigacoesNaoProdutivas005(parametrosLigacoesNaoProdutivas, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.ATIVO_CONTATOS_SEM_SUCESSO:
                    GerarDadosMapeamentoSQLAtivoContatosSemSucesso006(request, responseItem, sqlUsuariosProv, sqlGeralCampanhaProv, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.ATIVO_CONTATOS_COM_SUCESSO:
                    GerarDadosMapeamentoSQLAtivoContatosComSucesso007(request, responseItem, sqlUsuariosProv, sqlGeralCampanhaProv, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.ATIVO_CONTATOS_CLIENTE_NAO_AGENDOU:
                    GerarDadosMapeamentoSQLAtivoContatosClienteNaoAgendou008(request, responseItem, sqlUsuariosProv, sqlGeralCampanhaProv, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.ATIVO_CONTATOS_CLIENTE_AGENDOU:
                    GerarDadosMapeamentoSQLAtivoContatosClienteAgendou009(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaContatoOrigemTrans00, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.RECEPTIVO_OUTROS:
                    GerarDadosMapeamentoSQLReceptivoOutros011(request, responseItem, sqlUsuariosProv, sqlGeralCampanhaProv, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.RECEPTIVO_AGENDADO_NAO:
                    GerarDadosMapeamentoSQLReceptivoNaoAgendado012(request, responseItem, sqlUsuariosProv, sqlGeralCampanhaProv, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.RECEPTIVO_AGENDADO_SIM:
                    GerarDadosMapeamentoSQLReceptivoAgendado013(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaContatoOrigemTrans00, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.AGENDAMENTOS_PROGRAMADOS_ATIVO_RECEPTIVO:
                    GerarDadosMapeamentoSQLAgendamentosProgramMesAtivoRecep015(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaOfiDtaAgend, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.REAGENDAMENTOS:
                    GerarDadosMapeamentoSQLReagendamentos036(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaContatoOrigemTrans00, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.EXCLUSAO_AGENDAMENTO:
                    GerarDadosMapeamentoSQLExclusoesAgendamento043(request, responseItem, sqlUsuariosProv, sqlGeralCampanhaContatoOrigemTransPROV, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.COMPARECIDOS_ORIGEM_ATIVO:
                    GerarDadosMapeamentoSQLComparecidosOrigemAtivo039(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaOfiDtaAgendTrans00, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.COMPARECIDOS_ORIGEM_RECEPTIVO:
                    GerarDadosMapeamentoSQLComparecidosOrigemReceptivo040(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaOfiDtaAgend, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.COMPARECIDOS_TOTAIS_COM_OSSEM_OS:
                    GerarDadosMapeamentoSQLComparecidosTotaisComOsSemOs016(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaOfiDtaAgendTrans00, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.PASSANTES:
                    GerarDadosMapeamentoSQLPassantes017(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaCCDtaContato, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.FATURAMENTO:
                    // The billing item has one builder for general mode and another for campaign
                    // mode; only the general one receives the shared column list.
                    if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.Geral)
                    {
                        GerarDadosMapeamentoSQLFaturamento019Geral(request, responseItem, sqlUsuariosCC, whereBasico, camposBasico, transaction);
                    }
                    else
                    {
                        GerarDadosMapeamentoSQLFaturamento019Campanha(request, responseItem, sqlUsuariosCC, whereBasico, transaction);
                    }
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.AGENDADOS_PECAS:
                    GerarDadosMapeamentoSQLAgendadosPecas037(request, responseItem, sqlUsuariosCC, sqlGeralCampanhaContatoOrigemTrans00, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.ITENS_SOLICITADOS:
                    // The requested-items, attended and not-attended builders receive no user or
                    // campaign/year fragments, only the shared columns and base filter.
                    GerarDadosMapeamentoSQLItensSolicitados046(request, responseItem, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.ATENDIDOS:
                    GerarDadosMapeamentoSQLAtendidos047(request, responseItem, camposBasico, whereBasico, transaction);
                    break;
                case EnumGestaoQuadroMapeamentoItemOrdem.NAO_ATENDIDOS:
                    GerarDadosMapeamentoSQLNaoAtendidos045(camposBasico, whereBasico, request, responseItem, transaction);
                    break;
            }
        }

        /// <summary>
        /// Counts active contacts ('A') whose ORIGEM is 'R' or 'O'. In general mode they are
        /// limited to the reference year of DTA_CONTATO; in campaign mode, to the selected
        /// campaigns.
        /// </summary>
        private void GerarDadosMapeamentoSQLTotalEventos001(
            GestaoQuadroMapeamentoRequest request,
            GestaoQuadroMapeamentoItem responseItem,
            string sqlUsuariosCC,
            string sqlGeralCampanhaCCDtaContato,
            string sqlCamposBasico,
            string sqlWhereBasico,
            IDbTransaction transaction)
        {
            // This extra column is placed right after the shared list, so the shared list must end
            // with a column and no trailing comma.
            var camposSQLAdiciona = @" ,CC.DTA_CONTATO as DtaContato ";
                        // The fragments are joined in order: columns, FROM, base WHERE, item
                        // conditions, then the optional user and year/campaign filters, each
                        // starting with "and".
                        var sql001 =
                $@" {sqlCamposBasico}
                          {camposSQLAdiciona}             
                          from CAC_CONTATO CC
                          {sqlWhereBasico}
                          and CC.ATIVO_PASSIVO = 'A' and CC.ORIGEM in ('R','O')
                          {sqlUsuariosCC}
                          {sqlGeralCampanhaCCDtaContato} ";
            // Running the query and filling responseItem are both left to BuscaPreencheItens.
            BuscaPreencheItens(sql001, request, responseItem, transaction: transaction);
        }

        /// <summary>
        /// For each month, lists active contacts that were still open when the month began. Runs
        /// only in general mode; in campaign mode it adds nothing.
        /// </summary>
        private void GerarDadosMapeamentoSQLTotalEventosMesAnterior044(
            GestaoQuadroMapeamentoRequest request,
            GestaoQuadroMapeamentoItem responseItem,
            string sqlUsuariosCC,
            string sqlCamposBasico,
            string sqlWhereBasico,
            IDbTransaction transaction)
        {
            // The current date is taken from DataHoraBD rather than from the application clock.
            FuncoesGerais funcGerais = new FuncoesGerais();
            var dtaHoraAtual = funcGerais.DataHoraBD(null);
            // Campaign mode skips the block entirely, so responseItem gets no rows for this item.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.Geral)
            {
                DateTime dtaInicial;
                var maxMes = 0;
                var anoReferenciaBus = 0;
                // A past reference year scans all twelve months. The current year, or any later
                // year, scans January up to the current month of the current year; for example, in
                // June with AnoReferencia equal to the current year, months 1 to 6 are scanned.
                if (request.AnoReferencia < dtaHoraAtual.Year)
                {
                    maxMes = 12;
                    anoReferenciaBus = request.AnoReferencia;
                }
                else
                {
                    // A reference year later than the current one is replaced by the current year
                    // here.
                    maxMes = dtaHoraAtual.Month;
                    anoReferenciaBus = dtaHoraAtual.Year; ;
                }

                // This item also accepts ORIGEM 'K', unlike the total-events item.
                var camposSQLAdiciona = @" ,CC.DTA_CONTATO as DtaContato ";
                // No year or campaign fragment is added; the per-month date conditions below limit
                // the rows instead.
                var sql001 =
                    $@" {sqlCamposBasico}
                                      {camposSQLAdiciona}             
                                      from CAC_CONTATO CC
                                      {sqlWhereBasico}
                                      and CC.ATIVO_PASSIVO = 'A'
                                      and CC.ORIGEM in ('R','O','K')
                                      {sqlUsuariosCC} ";

                // Runs one query per month, so a past year costs twelve round trips.
                for (var i = 1; i <= maxMes; i++)
                {
                    // Month i starts at midnight on day one; for example, i = 3 in 2022 gives
                    // 2022-03-01 00:00.
                    dtaInicial = new DateTime(anoReferenciaBus, i, 1, 0, 0, 0, DateTimeKind.Local);
                    // A contact counts if it was opened before the month began and was either
                    // closed on or after that day or is not 'F'. For example, a contact opened
                    // 2022-02-20 and closed 2022-03-05 counts for March. The dates are written
                    // into the text by PreparaSqlGravaData.
                    var sqlFinal = sql001 +
                        $@" and ((CC.DTA_FECHAMENTO >= {CNPUtils.PreparaSqlGravaData(dtaInicial)}) or (CC.SITUACAO<> 'F')) and CC.DTA_CONTATO < {CNPUtils.PreparaSqlGravaData(dtaInicial)} ";
                    // mesProcessamento passes the month number, so the rows from each query are
                    // filed under month i.
                    BuscaPreencheItens(sqlFinal, request, responseItem, mesProcessamento: i, transaction: transaction);
                }
            }
        }
    }
}
#endregion GestaoQuadroMapeamento
