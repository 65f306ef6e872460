/*
 * Manages per-mechanic efficiency targets and builds a monthly efficiency report for workshop
 * service orders. Target rows (a percentage per mechanic and service type) are listed, inserted
 * with a generated registry number inside a transaction, updated and deleted through DbContext.
 * Insert and update both pass through ValidaCampos, which enforces the 100–150 range and one row
 * per mechanic and service type. The report runs two SQL queries for one year: one row per order
 * with its overall efficiency, and one row per service line and mechanic. It then colors each
 * order by efficiency band, sorts orders into the selected months, reports months left empty and
 * attaches each order's lines by order number. A separate upsert stores the reason and corrective
 * action per contact, solicitation and mechanic, and the service-line query reads them back.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static MelveLin.DTO.Models.Oficina.OfiEficienciaDadosOSResponse;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Every method sends its SQL through the inherited DbContext, with :Name placeholders filled
    /// from the properties of the object passed alongside the statement.
    /// </summary>
    public class OfiEficienciaMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// Returns all efficiency targets of one company and revenda, ordered by mechanic and then
        /// by service-type letter; the list is empty when none exist.
        /// </summary>
        public List<OfiEficienciaMecanicoAux> GetDadosGerais(int Empresa, int Revenda)
        {
            string sqlGeral;

            // The CASE maps the one-letter TIPO_SELROZO code to a display name, so a letter
            // outside the seven listed yields a null NomeServico. The correlated subquery reads
            // the mechanic's name from OFI_MECANICO for the same company, revenda and mechanic,
            // and is null when no such mechanic row exists.
            sqlGeral = @"SELECT 
                                em.EMPRESA as Empresa,
                                em.REVENDA as Revenda,
                                em.NRO_REGISTRO as NroRegistro,
                                em.MECANICO as Mecanico,
                                em.TIPO_SELROZO as TipoSelrozo,
                                em.PERCENTUAL_EFICIENCIA as PercentualEficiencia,
                                (CASE 
                                WHEN em.TIPO_SELROZO = 'L' THEN 'LAVAGEM'
                                WHEN em.TIPO_SELROZO = 'Q' THEN 'LQS'
                                WHEN em.TIPO_SELROZO = 'D' THEN 'DIAGNOSTICO'
                                WHEN em.TIPO_SELROZO = 'A' THEN 'ALINHAMENTO'
                                WHEN em.TIPO_SELROZO = 'R' THEN 'REVISAO'
                                WHEN em.TIPO_SELROZO = 'M' THEN 'REPARO GERAL'
                                WHEN em.TIPO_SELROZO = 'C' THEN 'ACESSORIO'
                                END) AS NomeServico,
                                (SELECT NOME FROM OFI_MECANICO 
                                        where EMPRESA = em.EMPRESA
                                        and REVENDA = em.REVENDA
                                        and MECANICO = em.MECANICO) AS NomeMecanico 
                            FROM OFI_EFICIENCIA_MECANICO em
                                        where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        order by MECANICO, TIPO_SELROZO  ";

            // The anonymous object supplies :Empresa and :Revenda by property name.
            return DbContext.ObterLista<OfiEficienciaMecanicoAux>(sqlGeral, new { Empresa, Revenda });
        }


        /// <summary>
        /// Throws BeltaroException with status 412 at the first rule that fails, so a caller gets
        /// one message at a time. The optional transaction lets the duplicate lookup run inside the
        /// caller's transaction, as PostEficienciaMecanico does; without one the lookup runs on its
        /// own.
        /// </summary>
        public void ValidaCampos(OfiEficienciaMecanicoModel model, IDbTransaction transaction = null)
        {
            // This check must come before the range test: a null would pass it, because lifted
            // comparisons against null are false in C#.
            if (model.PercentualEficiencia == null)
                throw new BeltaroException("O Percentual de Eficiência não foi informado!", null, 412);

            // Both bounds are inclusive: 100 and 150 are accepted, 99 and 151 are rejected.
            if (model.PercentualEficiencia < 100 || model.PercentualEficiencia > 150)
                throw new BeltaroException("O Percentual de Eficiência deve possuir valores entre 100% e 150%!", null, 412);

            // Looks for a row with the same company, revenda, mechanic and service type; the check
            // below keeps that combination unique.
            string sqlVerificaMecanicoExistente =   @"SELECT NRO_REGISTRO
                             FROM OFI_EFICIENCIA_MECANICO
                                      where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and MECANICO = :Mecanico
                                      and TIPO_SELROZO = :TipoSelrozo";

            // When no row matches, the null result becomes 0, so the comparison below never
            // handles null.
            int MecanicoExistente = DbContext.ExecuteScalar<int?>(sqlVerificaMecanicoExistente, model, transaction) ?? 0;
            // A row that is found counts as a conflict only when it is a different record. On
            // update the model carries its own NroRegistro, so finding itself passes. On insert
            // the number was just generated, so any hit conflicts. Example: row 7 exists for
            // mechanic 12 and type 'R'; updating row 7 passes, while inserting with new number 9
            // fails.
            if ((MecanicoExistente > 0) && (MecanicoExistente != model.NroRegistro))
            {
                throw new BeltaroException("Mecânico já possui registro para o tipo de serviço selecionado!", null, 412);
            }


        }

        /// <summary>
        /// Inserts a new target row in a single transaction. The transaction is committed only
        /// after the insert succeeds and is rolled back if numbering, validation or the insert
        /// throws.
        /// </summary>
        public void PostEficienciaMecanico(OfiEficienciaMecanicoModel model)
        {
            // The transaction is opened before the try, so the catch block always has it available
            // for the rollback.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                FuncoesGerais funcoesGerais = new FuncoesGerais(DbContext);

                // Asks FuncoesGerais for the next NRO_REGISTRO of this company and revenda, inside
                // the transaction, and overwrites any number the caller sent. The number must be
                // set before ValidaCampos runs, because the duplicate check compares existing rows
                // against model.NroRegistro.
                model.NroRegistro = funcoesGerais.BuscaProximoNumeroTran(model.Empresa, model.Revenda, "OFI_EFICIENCIA_MECANICO", "NRO_REGISTRO", 1, "", 0, transaction);

                // A validation failure throws here, and the catch below rolls back whatever the
                // transaction has done so far.
                ValidaCampos(model, transaction);

                // The column list and the placeholders are in matching order; :NroRegistro carries
                // the number assigned above.
                string sqlPost = $@"INSERT INTO OFI_EFICIENCIA_MECANICO
                            ( EMPRESA , REVENDA , MECANICO , TIPO_SELROZO , NRO_REGISTRO, PERCENTUAL_EFICIENCIA )
                            values
                            ( :Empresa, :Revenda, :Mecanico, :TipoSelrozo, :NroRegistro, :PercentualEficiencia)";

                // The model's property names fill the named placeholders of the insert.
                DbContext.Execute(sqlPost, model, transaction);
                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                // Every exception triggers a rollback. The bare throw then rethrows the original
                // exception with its stack to the caller.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }


        /// <summary>
        /// Updates an existing target identified by company, revenda and NroRegistro; the mechanic,
        /// service type and percentage can all change.
        /// </summary>
        public void PutEficienciaMecanico(OfiEficienciaMecanicoModel model, int mecanicoAntigo)
        {
            // Validation runs before the update and outside any transaction. Because the duplicate
            // check skips this record by its NroRegistro, moving it to a mechanic and type already
            // held by another row is rejected.
            ValidaCampos(model);

            // EMPRESA, REVENDA and NRO_REGISTRO appear only in the WHERE clause, so they are never
            // changed here. When no row matches, nothing is updated and this method raises no
            // error.
            string sqlPut = @"UPDATE OFI_EFICIENCIA_MECANICO SET
                            MECANICO = :Mecanico,
							TIPO_SELROZO = :TipoSelrozo,
                            PERCENTUAL_EFICIENCIA = :PercentualEficiencia
                       where 
							EMPRESA = :Empresa and
                            REVENDA = :Revenda and
                            NRO_REGISTRO = :NroRegistro ";

            // The anonymous object supplies each placeholder of the statement by property name.
            DbContext.Execute(sqlPut, new { model.Empresa, model.Revenda, model.NroRegistro, model.Mecanico, model.TipoSelrozo, model.PercentualEficiencia, mecanicoAntigo  });
        }

        /// <summary>
        /// Deletes one target row only when all four values match. If the mechanic differs from the
        /// stored one, the row stays in place and this method raises no error.
        /// </summary>
        public void DeleteEficienciaMecanico(int NroRegistro, int Empresa, int Revenda, int Mecanico)
        {
            // Mechanic is part of the WHERE clause together with the registry number, so the
            // caller must pass the row's current mechanic.
            string sqlDelete = @"DELETE FROM OFI_EFICIENCIA_MECANICO
                        where
                        EMPRESA = :Empresa and
                        REVENDA = :Revenda and
                        MECANICO = :Mecanico and
                        NRO_REGISTRO = :NroRegistro";

            DbContext.Execute(sqlDelete, new { Empresa, Revenda, Mecanico, NroRegistro });
        }

        /// <summary>
        /// Builds the efficiency report for the year and months in request. It first checks that at
        /// least one month is chosen, then composes and runs the order-level and service-line
        /// queries, then colors, sorts and links the results in memory.
        /// </summary>
        public OfiEficienciaDadosOSResponse ObterDadosConsulta(OfiEficienciaDadosRequest request)
        {
            // Collects the names of selected months that end up with no orders, each appended as
            // "Name, ".
            string mensagem = "";
            OfiEficienciaDadosOSResponse response;
            List<OfiEficienciaDadosServicoResponseItem> retornoItemOs;

            #region Validações

            // Valida mês selecionado
            if (request.Meses.Janeiro == false && request.Meses.Fevereiro == false && request.Meses.Marco == false &&
                request.Meses.Abril == false && request.Meses.Maio == false && request.Meses.Junho == false &&
                request.Meses.Julho == false && request.Meses.Agosto == false && request.Meses.Setembro == false &&
                request.Meses.Outubro == false && request.Meses.Novembro == false && request.Meses.Dezembro == false)
                throw new BeltaroException("Nenhum mês foi marcado para exibir informações!", null, 412);
            #endregion

            #region Consulta Ordens de Serviço
            // All three fragments stay empty unless third-party services are excluded, so by
            // default the subqueries below are unfiltered. The first two add an OFI_SERVICO join
            // aliased SE to the quantity and hours subqueries. The third is the condition on SE,
            // and it may only be inserted where such a join exists.
            string filtroTerceiroSolicitacoes = "";
            string filtroTerceiroServico = "";
            string filtroTerceiro = "";
            if (request.NaoConsiderarServicosTerceiros)
            {
                filtroTerceiroSolicitacoes = " inner join OFI_SERVICO SE ON SE.EMPRESA = OSO.EMPRESA and SE.SERVICO = OSO.SERVICO ";
                filtroTerceiroServico = " inner join OFI_SERVICO SE ON SE.EMPRESA = CDT.EMPRESA and SE.SERVICO = CDT.SERVICO ";
                // Excludes services whose TIPO_REQUISICAO is 2. Rows with a null TIPO_REQUISICAO
                // drop out as well, because a <> comparison with null is not true in SQL.
                filtroTerceiro = " and SE.TIPO_REQUISICAO <> 2 ";
            }

            // Order efficiency is the total QUANTIDADE of lines whose solicitation has SITUACAO 9,
            // divided by the total HORA_REAL booked on the order in OFI_CDT, times 100. The result
            // is cast to DECIMAL(8,2) and suffixed with '%'. A zero hour total is replaced by 1.
            // No CDT rows, or no qualifying lines, give a null that becomes 0. Example: 3 units
            // over 2.5 hours gives 120.00%.
            var consultaSolicitacoes = $@"select OOS.NRO_OS as NroOs,
                                   OOS.DTA_EMISSAO as DataEmissao,
                                   OOS.DTA_ENCERRAMENTO as DataEncerramento,
                                   CLI.NOME as Cliente,
                                   OA.PLACA as Placa,
                                   concat(coalesce(cast(((select SUM(OSO.QUANTIDADE)
                                                            from OFI_ORDEM_SERVICO OOS2
                                                           inner join OFI_SERVICO_OS OSO    on     OSO.EMPRESA = OOS2.EMPRESA
                                                                                               and OSO.REVENDA = OOS2.REVENDA
                                                                                               and OSO.NRO_OS  = OOS2.NRO_OS
                                                           inner join OFI_SOLICITACAO SOL2  on     SOL2.EMPRESA = OOS2.EMPRESA
                                                                                               and SOL2.REVENDA = OOS2.REVENDA
                                                                                               and SOL2.CONTATO = OOS2.CONTATO
                                                                                               and SOL2.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                                                         {filtroTerceiroSolicitacoes}
                                                           where OOS2.EMPRESA = OOS.EMPRESA
                                                             and OOS2.REVENDA = OOS.REVENDA
                                                         {filtroTerceiro}
                                                             and OOS2.NRO_OS = OOS.NRO_OS
                                                             and SOL2.SITUACAO = 9) / (select case when SUM(CDT.HORA_REAL) = 0 then 1 else SUM(CDT.HORA_REAL) end
                                                                                       from OFI_CDT CDT
                                                         {filtroTerceiroServico}
                                                                                        where CDT.EMPRESA = OOS.EMPRESA
                                                                                          and CDT.REVENDA = OOS.REVENDA
                                                         {filtroTerceiro}
                                                                                          and CDT.NRO_OS  = OOS.NRO_OS
                                                                                      )
                                                         ) * 100 as DECIMAL(8,2)),0),'%') as PercEficiencia,
                                    DEP.NOME as Departamento
                               from OFI_ORDEM_SERVICO OOS
                               inner join OFI_ATENDIMENTO OA        on      OA.EMPRESA = OOS.EMPRESA
                                                                        and OA.REVENDA = OOS.REVENDA
                                                                        and OA.CONTATO = OOS.CONTATO
                               inner join OFI_SOLICITACAO SOL       on           SOL.EMPRESA = OOS.EMPRESA
                                                                             and SOL.REVENDA = OOS.REVENDA
                                                                             and SOL.CONTATO = OOS.CONTATO
                               left outer join CAC_CONTATO CAC      on          CAC.EMPRESA = OA.EMPRESA
                                                                            and CAC.REVENDA = OA.REVENDA
                                                                            and CAC.CONTATO = OA.CONTATO
                               left outer join FAT_CLIENTE CLI      on CLI.CLIENTE = CAC.CLIENTE
                               left outer join GER_DEPARTAMENTO DEP on     DEP.EMPRESA = OA.EMPRESA
                                                                       and DEP.REVENDA = OA.REVENDA
                                                                        and DEP.DEPARTAMENTO = OA.DEPARTAMENTO ";

            // With the exclusion on, the outer query also joins each order to its service lines
            // and their OFI_SERVICO rows. An order then survives only if at least one line passes
            // the condition added below, and the extra rows this join creates are collapsed by the
            // final GROUP BY. These joins must be appended before the WHERE text.
            if (request.NaoConsiderarServicosTerceiros)
            {
                consultaSolicitacoes += @"  inner join OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA and
                                                                  OSO.REVENDA = OOS.REVENDA and
                                                                  OSO.NRO_OS = OOS.NRO_OS)
                           inner join OFI_SERVICO SE on (SE.EMPRESA = OSO.EMPRESA and
                                                              SE.SERVICO = OSO.SERVICO)";
            }

            // Only solicitations with SITUACAO 9 qualify. :Empresa, :Revenda and the later :Ano
            // are read from request's properties.
            consultaSolicitacoes += @" where OOS.EMPRESA = :Empresa
                               and OOS.REVENDA = :Revenda
                               and SOL.SITUACAO = 9 ";
            // The outer exclusion condition is added only together with the join from the earlier
            // block, because it names that block's SE alias.
            if (request.NaoConsiderarServicosTerceiros)
            {
                consultaSolicitacoes += @" and SE.TIPO_REQUISICAO <> 2 ";
            }

            // Adds the year filter in the dialect of the connected database: EXTRACT on Oracle,
            // YEAR() otherwise. Months are not filtered in SQL; they are split out in memory
            // further down.
            if (DbContext.IsOracle())
                consultaSolicitacoes += " and EXTRACT(YEAR FROM OOS.DTA_EMISSAO) = :Ano ";
            else
                consultaSolicitacoes += " and YEAR(OOS.DTA_EMISSAO) = :Ano ";


            // An EXISTS test keeps orders in which any service line has one of the requested
            // mechanics, without adding rows to the outer query. CNPUtils.AjustaInSelect supplies
            // the condition text on OSO.MECANICO from CodigoMecanico. A null or empty
            // CodigoMecanico applies no mechanic filter.
            if (!String.IsNullOrEmpty(request.CodigoMecanico))
            {
                consultaSolicitacoes = consultaSolicitacoes +
                                        " and exists (select MECANICO " +
                                        "                                      from OFI_SERVICO_OS OSO " +
                                        "                                      where OSO.EMPRESA = OOS.EMPRESA " +
                                        "                                        and OSO.REVENDA = OOS.REVENDA " +
                                        "                                        and OSO.NRO_OS = OOS.NRO_OS " +
                                        "                                        and " + CNPUtils.AjustaInSelect("OSO.MECANICO", request.CodigoMecanico, "in", 995, true) +
                                        "                                     ) ";
            }

            // Department filter on DEP.DEPARTAMENTO. Because DEP comes from a left join, orders
            // without a department drop out whenever this filter is present.
            if (!String.IsNullOrEmpty(request.SelRegistroDepartamento))
            {
                consultaSolicitacoes = consultaSolicitacoes + "and " + CNPUtils.AjustaInSelect("DEP.DEPARTAMENTO", request.SelRegistroDepartamento, "in", 995, true);
            }

            // Requires at least one OFI_SERVICO_SOLICITADO row for the solicitation. It then
            // groups by every selected non-aggregate column, so the one-row-per-solicitation join
            // with SOL, plus the line join when third parties are excluded, collapses back to one
            // row per order. The efficiency subquery depends only on the order, so grouping leaves
            // it unchanged. Rows are sorted by order number.
            consultaSolicitacoes = consultaSolicitacoes +
            "         and exists (select NRO_LANCAMENTO " +
            "                                             from OFI_SERVICO_SOLICITADO OSS " +
            "                                            where OSS.EMPRESA = OOS.EMPRESA " +
            "                                              and OSS.REVENDA = OOS.REVENDA " +
            "                                              and OSS.CONTATO = OOS.CONTATO " +
            "                                              and OSS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO)" +
            "                             group by OOS.NRO_OS, " +
                                                    "OOS.EMPRESA, " +
                                                    "OOS.REVENDA, " +
                                                    "OOS.CONTATO, " +
                                                    "OOS.DTA_EMISSAO, " +
                                                    "OOS.DTA_ENCERRAMENTO, " +
                                                    "CLI.NOME, " +
                                                    "OA.PLACA, " +
                                                    "DEP.NOME " +
            "                             order by OOS.NRO_OS ";

            #endregion

            #region Consulta Itens Os (Serviços das Ordens de Serviço)
            // First half, Tipo '1': one row per OFI_SERVICO_OS line, credited to the line's own
            // mechanic. HoraReal sums all hours on the line and HoraTrabalhadaMec only that
            // mechanic's hours. Eficiencia is QUANTIDADE over the line's hours times 100, with the
            // same zero-to-1 and null-to-0 rules (2 units over 1.6 hours gives 125.00%). Total is
            // VAL_SERVICO × QUANTIDADE − VAL_DESCONTO, so 150 × 2 − 30 = 270. Motivo and Acao stay
            // null until a control row is stored.
            string consultaServicos = $@" select CAST('1' AS VARCHAR(1)) as Tipo, 
                                                     OS.DTA_EMISSAO as DataEmissao,
													 OS.NRO_OS as NroOs, 
													 SOS.CONTATO as Contato, 
													 SOS.NRO_SOLICITACAO as NroSolicitacao, 
													 SOS.NRO_LANCAMENTO as NroLancamento, 
													 SE.MODELO_SERVICO as ModeloServico, 
													 SE.MAODEOBRA as MaoObra, 
													 SOS.DESCRICAO as Descricao, 
													 SOS.TIPO_SERVICO as TipoServico, 
                                                     SE.UNIDADE_TEMPO as HoraPadrao, 
                                                     SOS.QUANTIDADE as Quantidade, 
                                                     (select sum(CDT.HORA_REAL)
													    from OFI_CDT CDT 
													   where CDT.EMPRESA = SOS.EMPRESA 
                                                         and CDT.REVENDA = SOS.REVENDA 
                                                         and CDT.NRO_OS  = SOS.NRO_OS 
												         and CDT.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO) as HoraReal, 
                                                     (select sum(CDT.HORA_REAL) 
                                                        from OFI_CDT CDT 
                                                       where CDT.EMPRESA = SOS.EMPRESA 
                                                         and CDT.REVENDA = SOS.REVENDA 
                                                         and CDT.NRO_OS  = SOS.NRO_OS 
                                                         and CDT.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO 
                                                         and CDT.MECANICO = SOS.MECANICO) as HoraTrabalhadaMec, 
                                                     concat(coalesce(cast(SOS.QUANTIDADE / (select case when SUM(CDT.HORA_REAL) = 0 then 1 else SUM(CDT.HORA_REAL) end
                                                                                              from OFI_CDT CDT 
																							 where CDT.EMPRESA = Sos.EMPRESA 
																							   and CDT.REVENDA = Sos.REVENDA 
																							   and CDT.NRO_OS  = Sos.NRO_OS 
																							   and cdt.nro_lancamento = Sos.nro_lancamento) * 100 as DECIMAL(8,2)),0),'%') as Eficiencia, 
                                                     SOS.SITUACAO as Situacao, 
                                                     MEC.MECANICO as CodigoMecanico, 
                                                     MEC.NOME as NomeMecanico, 
                                                     ((SOS.VAL_SERVICO * SOS.QUANTIDADE) - SOS.VAL_DESCONTO) as Total, 
                                                     MCE.DES_MOTIVO_VARIACAO as Motivo, 
                                                     MCE.DES_ACAO_CORRETIVA as Acao
                                                from OFI_SERVICO_OS SOS left outer join OFI_TIPO_SERVICO TS on TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO 
																						left outer join OFI_ORDEM_SERVICO OS on OS.EMPRESA = SOS.EMPRESA and OS.REVENDA = SOS.REVENDA and OS.NRO_OS  = SOS.NRO_OS 
																						left outer join OFI_ATENDIMENTO ATE on ATE.EMPRESA = OS.EMPRESA and ATE.REVENDA = OS.REVENDA and ATE.CONTATO = OS.CONTATO 
																						left outer join GER_DEPARTAMENTO DEP on DEP.EMPRESA = ATE.EMPRESA and DEP.REVENDA = ATE.REVENDA and DEP.DEPARTAMENTO = ATE.DEPARTAMENTO 
																						left outer join FAT_VENDEDOR VEN on VEN.EMPRESA = ATE.EMPRESA and VEN.REVENDA = ATE.REVENDA and VEN.VENDEDOR = ATE.VENDEDOR 
																						left outer join CAC_CONTATO CAC on CAC.EMPRESA = ATE.EMPRESA and CAC.REVENDA = ATE.REVENDA and CAC.CONTATO = ATE.CONTATO 
																						left outer join FAT_CLIENTE CLI on CLI.CLIENTE = CAC.CLIENTE 
																						left outer join OFI_SERVICO SE on SE.EMPRESA = SOS.EMPRESA and SE.SERVICO = SOS.SERVICO 
																						left outer join OFI_MECANICO MEC on MEC.EMPRESA = SOS.EMPRESA and MEC.REVENDA = SOS.REVENDA and MEC.MECANICO = SOS.MECANICO 
																						left outer join RENNOTIA_CONTROLE_EFICIENCIA MCE on MCE.EMPRESA = SOS.EMPRESA 
                                                 and MCE.REVENDA = SOS.REVENDA 
                                                 and MCE.CONTATO = SOS.CONTATO 
                                                 and MCE.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO 
                                                 and MCE.MECANICO = SOS.MECANICO 
                                               where OS.EMPRESA = :Empresa
												         and OS.REVENDA = :Revenda
              										     {filtroTerceiro} ";

            // The year filter and the optional mechanic and department filters are appended to
            // each half of the UNION ALL separately, because each WHERE clause covers only its own
            // SELECT.
            if (DbContext.IsOracle())
                consultaServicos += " and EXTRACT(YEAR FROM OS.DTA_EMISSAO) = :Ano ";
            else
                consultaServicos += " and YEAR(OS.DTA_EMISSAO) = :Ano ";

            // In this half MEC is the line's own mechanic, so a line appears only when that
            // mechanic is in the requested list.
            if (!String.IsNullOrEmpty(request.CodigoMecanico))
            {
                consultaServicos = consultaServicos + " and " + CNPUtils.AjustaInSelect("MEC.MECANICO", request.CodigoMecanico, "in", 995, true) + " ";
            }

            // Department filter on the left-joined DEP; lines whose order has no department drop
            // out once this filter is present.
            if (!String.IsNullOrEmpty(request.SelRegistroDepartamento))
            {
                consultaServicos = consultaServicos + "and " + CNPUtils.AjustaInSelect("DEP.DEPARTAMENTO", request.SelRegistroDepartamento, "in", 995, true) + " ";
            }

            // Second half, Tipo '2': one extra row for each additional mechanic in
            // OFI_MECANICO_SERVICO_OS on the same line, leaving out the line's own mechanic. The
            // inner join drops lines with no additional mechanics. The name, the hours worked and
            // the control row follow MSO's mechanic, while HoraReal, Eficiencia and Total still
            // describe the whole line. A line shared by two mechanics therefore yields two rows
            // with the same Total, and UNION ALL keeps both.
            consultaServicos = consultaServicos + @"    union all
							                  select CAST('2' AS VARCHAR(1)) as Tipo, 
											         OS.DTA_EMISSAO as DataEmissao,
                                                     OS.NRO_OS as NroOs, 
                                                     SOS.CONTATO as Contato, 
                                                     SOS.NRO_SOLICITACAO as NroSolicitacao, 
                                                     SOS.NRO_LANCAMENTO as NroLancamento, 
                                                     SE.MODELO_SERVICO as ModeloServico, 
                                                     SE.MAODEOBRA as MaoObra, 
                                                     SOS.DESCRICAO as Descricao, 
                                                     SOS.TIPO_SERVICO as TipoServico, 
                                                     SE.UNIDADE_TEMPO as HoraPadrao, 
                                                     SOS.QUANTIDADE as Quantidade, 
                                                     (select sum(CDT.HORA_REAL) 
                                                        from OFI_CDT CDT 
                                                       where CDT.EMPRESA = SOS.EMPRESA 
													     and CDT.REVENDA = SOS.REVENDA 
														 and CDT.NRO_OS  = SOS.NRO_OS 
														 and CDT.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO) as HoraReal, 
													 (select sum(CDT.HORA_REAL) from OFI_CDT CDT 
													   where CDT.EMPRESA = MSO.EMPRESA 
													     and CDT.REVENDA = MSO.REVENDA 
														 and CDT.NRO_OS  = MSO.NRO_OS 
														 and CDT.NRO_LANCAMENTO = MSO.NRO_LANCAMENTO 
														 and CDT.MECANICO = MSO.MECANICO) as HoraTrabalhadaMec, 
												     concat(coalesce(cast(SOS.QUANTIDADE / (select case when SUM(CDT.HORA_REAL) = 0 then 1 else SUM(CDT.HORA_REAL) end 
                                                                                              from OFI_CDT CDT 
                                                                                             where CDT.EMPRESA = MSO.EMPRESA 
                                                                                               and CDT.REVENDA = MSO.REVENDA 
                                                                                               and CDT.NRO_OS  = MSO.NRO_OS 
                                                                                               and CDT.nro_lancamento = MSO.nro_lancamento) * 100 as DECIMAL(8,2)),0),'%') as Eficiencia, 
												     SOS.SITUACAO as Situacao, 
                                                     MEC.MECANICO as CodigoMecanico, 
                                                     MEC.NOME as NomeMecanico, 
                                                     ((SOS.VAL_SERVICO * SOS.QUANTIDADE) - SOS.VAL_DESCONTO) as Total, 
                                                     MCE.DES_MOTIVO_VARIACAO as Motivo, 
                                                     MCE.DES_ACAO_CORRETIVA as Acao 
                                                     from OFI_SERVICO_OS SOS left outer join OFI_TIPO_SERVICO TS on TS.EMPRESA = SOS.EMPRESA and TS.REVENDA = SOS.REVENDA and TS.TIPO_SERVICO = SOS.TIPO_SERVICO 
							                                                     left outer join OFI_ORDEM_SERVICO OS on OS.EMPRESA = SOS.EMPRESA and OS.REVENDA = SOS.REVENDA and OS.NRO_OS  = SOS.NRO_OS 
							                                                     left outer join OFI_ATENDIMENTO ATE on ATE.EMPRESA = OS.EMPRESA and ATE.REVENDA = OS.REVENDA and ATE.CONTATO = OS.CONTATO 
							                                                     left outer join GER_DEPARTAMENTO DEP on DEP.EMPRESA = ATE.EMPRESA and DEP.REVENDA = ATE.REVENDA and DEP.DEPARTAMENTO = ATE.DEPARTAMENTO 
							                                                     left outer join FAT_VENDEDOR VEN on VEN.EMPRESA = ATE.EMPRESA and VEN.REVENDA = ATE.REVENDA and VEN.VENDEDOR = ATE.VENDEDOR 
							                                                     left outer join CAC_CONTATO CAC on CAC.EMPRESA = ATE.EMPRESA and CAC.REVENDA = ATE.REVENDA and CAC.CONTATO = ATE.CONTATO 
							                                                     left outer join FAT_CLIENTE CLI on CLI.CLIENTE = CAC.CLIENTE left outer join OFI_SERVICO SE on SE.EMPRESA = SOS.EMPRESA and SE.SERVICO = SOS.SERVICO 
							                                                     inner join OFI_MECANICO_SERVICO_OS MSO on MSO.EMPRESA = SOS.EMPRESA and MSO.REVENDA = SOS.REVENDA and MSO.NRO_OS  = SOS.NRO_OS and MSO.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO and MSO.MECANICO <> SOS.MECANICO 
							                                                     left outer join OFI_MECANICO MEC on MEC.EMPRESA = MSO.EMPRESA and MEC.REVENDA = MSO.REVENDA and MEC.MECANICO = MSO.MECANICO 
							                                                     left outer join RENNOTIA_CONTROLE_EFICIENCIA MCE on MCE.EMPRESA = SOS.EMPRESA and MCE.REVENDA = SOS.REVENDA and MCE.CONTATO = SOS.CONTATO and MCE.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO and MCE.MECANICO = MSO.MECANICO 
                                               where OS.EMPRESA = :Empresa
													     and OS.REVENDA = :Revenda
													         " + filtroTerceiro + " ";

            // Repeats the year filter for the second half; without it, that half would return
            // every year.
            if (DbContext.IsOracle())
                consultaServicos += " and EXTRACT(YEAR FROM OS.DTA_EMISSAO) = :Ano ";
            else
                consultaServicos += " and YEAR(OS.DTA_EMISSAO) = :Ano ";

            // Here MEC is joined on MSO.MECANICO, so the filter keeps rows whose additional
            // mechanic is in the requested list.
            if (!String.IsNullOrEmpty(request.CodigoMecanico))
            {
                consultaServicos = consultaServicos + " and " + CNPUtils.AjustaInSelect("MEC.MECANICO", request.CodigoMecanico, "in", 995, true) + " ";
            }

            if (!String.IsNullOrEmpty(request.SelRegistroDepartamento))
            {
                consultaServicos = consultaServicos + "and " + CNPUtils.AjustaInSelect("DEP.DEPARTAMENTO", request.SelRegistroDepartamento, "in", 995, true) + " ";
            }

            // A positional ORDER BY over the combined union: column 2 is DataEmissao, 4 is Contato
            // and 5 is NroSolicitacao. Adding or reordering select columns changes what it sorts
            // by.
            consultaServicos = consultaServicos + "order by 2,4,5 ";

            #endregion

            // Both queries take request as the parameter object, so request must expose Empresa,
            // Revenda and Ano.
            IEnumerable<OfiEficienciaDadosOSResponseItem> Solicitacoes = DbContext.ObterLista<OfiEficienciaDadosOSResponseItem>(consultaSolicitacoes, request);
            // All service lines for the year are loaded once and matched to orders in memory below
            // with List.FindAll.
            retornoItemOs = DbContext.ObterLista<OfiEficienciaDadosServicoResponseItem>(consultaServicos, request);

            // The month lists under Relatorios and each item's Eficiencia.Cor are used directly
            // and are never created here.
            response = new OfiEficienciaDadosOSResponse();

            // Para calcular as ordens que possuem fidelidae de taxa com eficiência menor do que 80
            foreach (OfiEficienciaDadosOSResponseItem Item in Solicitacoes)
            {
                // The raw text, such as "120.00%", is kept for display and parsed separately to
                // pick the color band.
                Item.Eficiencia.Valor = Item.PercEficiencia;

                // Turns "120.00%" into "120,00" before ToDecimal, so the text reaches it with a
                // comma as the decimal separator.
                decimal Valor = Item.PercEficiencia.Replace(".", ",").Replace("%", "").ToDecimal();
                // The bands are: below 80, white text on red; from 80 up to but excluding 130,
                // black on green; 130 and above, white on blue. So 79.99 is red, 80.00 green and
                // 130.00 blue. An order with no qualifying lines shows 0% and is red.
                if (Valor < 80)
                {
                    Item.Eficiencia.Cor.Font = "#FFFFFF";
                    Item.Eficiencia.Cor.Brush = "#FF0000";
                }
                else if (Valor >= 80 && Valor < 130)
                {
                    Item.Eficiencia.Cor.Font = "#000000";
                    Item.Eficiencia.Cor.Brush = "#00FF00";
                }
                else
                {
                    Item.Eficiencia.Cor.Font = "#FFFFFF";
                    Item.Eficiencia.Cor.Brush = "#0078D7";
                }

                // Each order goes into at most one list: the one matching its emission month, and
                // only if that month was selected. Orders from unselected months are dropped. The
                // query has already limited orders to the requested year.
                if (request.Meses.Janeiro == true)
                    if (Item.DataEmissao.Month == 1)
                        response.Relatorios.Janeiro.Add(Item);

                if (request.Meses.Fevereiro == true)
                    if (Item.DataEmissao.Month == 2)
                        response.Relatorios.Fevereiro.Add(Item);

                if (request.Meses.Marco == true)
                    if (Item.DataEmissao.Month == 3)
                        response.Relatorios.Marco.Add(Item);

                if (request.Meses.Abril == true)
                    if (Item.DataEmissao.Month == 4)
                        response.Relatorios.Abril.Add(Item);

                if (request.Meses.Maio == true)
                    if (Item.DataEmissao.Month == 5)
                        response.Relatorios.Maio.Add(Item);

                if (request.Meses.Junho == true)
                    if (Item.DataEmissao.Month == 6)
                        response.Relatorios.Junho.Add(Item);

                if (request.Meses.Julho == true)
                    if (Item.DataEmissao.Month == 7)
                        response.Relatorios.Julho.Add(Item);

                if (request.Meses.Agosto == true)
                    if (Item.DataEmissao.Month == 8)
                        response.Relatorios.Agosto.Add(Item);

                if (request.Meses.Setembro == true)
                    if (Item.DataEmissao.Month == 9)
                        response.Relatorios.Setembro.Add(Item);

                if (request.Meses.Outubro == true)
                    if (Item.DataEmissao.Month == 10)
                        response.Relatorios.Outubro.Add(Item);

                if (request.Meses.Novembro == true)
                    if (Item.DataEmissao.Month == 11)
                        response.Relatorios.Novembro.Add(Item);

                if (request.Meses.Dezembro == true)
                    if (Item.DataEmissao.Month == 12)
                        response.Relatorios.Dezembro.Add(Item);
            }

            // For each selected month that received no orders, its name plus ", " is appended,
            // giving for example "Janeiro, Março, ".
            if (request.Meses.Janeiro == true && response.Relatorios.Janeiro.Count == 0)
                mensagem = mensagem + "Janeiro, ";
            if (request.Meses.Fevereiro == true && response.Relatorios.Fevereiro.Count == 0)
                mensagem = mensagem + "Fevereiro, ";
            if (request.Meses.Marco == true && response.Relatorios.Marco.Count == 0)
                mensagem = mensagem + "Março, ";
            if (request.Meses.Abril == true && response.Relatorios.Abril.Count == 0)
                mensagem = mensagem + "Abril, ";
            if (request.Meses.Maio == true && response.Relatorios.Maio.Count == 0)
                mensagem = mensagem + "Maio, ";
            if (request.Meses.Junho == true && response.Relatorios.Junho.Count == 0)
                mensagem = mensagem + "Junho, ";
            if (request.Meses.Julho == true && response.Relatorios.Julho.Count == 0)
                mensagem = mensagem + "Julho, ";
            if (request.Meses.Agosto == true && response.Relatorios.Agosto.Count == 0)
                mensagem = mensagem + "Agosto, ";
            if (request.Meses.Setembro == true && response.Relatorios.Setembro.Count == 0)
                mensagem = mensagem + "Setembro, ";
            if (request.Meses.Outubro == true && response.Relatorios.Outubro.Count == 0)
                mensagem = mensagem + "Outubro, ";
            if (request.Meses.Novembro == true && response.Relatorios.Novembro.Count == 0)
                mensagem = mensagem + "Novembro, ";
            if (request.Meses.Dezembro == true && response.Relatorios.Dezembro.Count == 0)
                mensagem = mensagem + "Dezembro, ";

            // Mensagem is set only when at least one selected month is empty.
            if (!String.IsNullOrEmpty(mensagem))
            {
                // Two or more names produce different first and last comma positions, while a
                // single name has only one comma. Example: "Janeiro, Março, " has commas at
                // indexes 7 and 14 and takes the plural text; "Maio, " takes the singular text.
                if (mensagem.IndexOf(',') != mensagem.LastIndexOf(','))
                {
                    // Removes the trailing ", ", so "Janeiro, Março, " becomes "Janeiro, Março".
                    mensagem = mensagem.Remove(mensagem.Length - 2, 2);
                    response.Mensagem = "Nenhum registro encontrado para os meses\r\n[" + mensagem + "] selecionados.";
                }
                else
                {
                    mensagem = mensagem.Remove(mensagem.Length - 2, 2);
                    response.Mensagem = "Nenhum registro encontrado para o mês\r\n[" + mensagem + "] selecionado.";
                }
            }

            // Attaches to each order of a selected month every service line with the same NroOs.
            // An order with no matching lines gets nothing added. Lines whose order was not
            // returned by the first query are never attached. Each lookup scans the whole line
            // list.
            if (request.Meses.Janeiro == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem janeiro in response.Relatorios.Janeiro)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == janeiro.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        janeiro.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            // Same linking for February. All twelve blocks differ only in the month list used, so
            // a change to the matching rule must be repeated in each block.
            if (request.Meses.Fevereiro == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem fevereiro in response.Relatorios.Fevereiro)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == fevereiro.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        fevereiro.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Marco == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem marco in response.Relatorios.Marco)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == marco.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        marco.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Abril == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem abril in response.Relatorios.Abril)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == abril.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        abril.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Maio == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem maio in response.Relatorios.Maio)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == maio.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        maio.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Junho == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem junho in response.Relatorios.Junho)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == junho.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        junho.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Julho == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem julho in response.Relatorios.Julho)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == julho.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        julho.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Agosto == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem agosto in response.Relatorios.Agosto)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == agosto.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        agosto.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Setembro == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem setembro in response.Relatorios.Setembro)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == setembro.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        setembro.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Outubro == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem outubro in response.Relatorios.Outubro)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == outubro.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        outubro.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Novembro == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem novembro in response.Relatorios.Novembro)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == novembro.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        novembro.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            if (request.Meses.Dezembro == true)
            {
                foreach (OfiEficienciaDadosOSResponseItem dezembro in response.Relatorios.Dezembro)
                {
                    List<OfiEficienciaDadosServicoResponseItem> ordensServico = retornoItemOs.FindAll(itemServico => (itemServico.NroOs == dezembro.NroOs));

                    foreach (OfiEficienciaDadosServicoResponseItem itemOs in ordensServico)
                    {
                        dezembro.ItemsServicoOs.Add(itemOs);
                    }
                }
            }

            // Returns the orders grouped per month with their service lines and colors, plus the
            // empty-month message when one was set.
            return response;
        }

        /// <summary>
        /// Stores the variation reason and corrective action for one contact, solicitation and
        /// mechanic. It updates the existing control row or inserts a new one; the service-line
        /// query reads these back as Motivo and Acao.
        /// </summary>
        public string AtualizarMotivoAcaoControleEficienciaRennotia(AtualizacaoAcaoMotivoRequest request)
        {
            // Uses the same five-column key as the update and the join in the service-line query.
            string sqlSelect = @"
                                    SELECT 
                                        EMPRESA Empresa, 
                                        REVENDA Revenda, 
                                        CONTATO Contato, 
                                        NRO_SOLICITACAO NroSolicitacao, 
                                        MECANICO Mecanico, 
                                        DES_MOTIVO_VARIACAO MotivoVariacao, 
                                        DES_ACAO_CORRETIVA AcaoCorretiva
                                    FROM 
                                        RENNOTIA_CONTROLE_EFICIENCIA
                                    WHERE 
                                        EMPRESA = :Empresa 
                                        AND REVENDA = :Revenda 
                                        AND CONTATO = :Contato 
                                        AND NRO_SOLICITACAO = :NroSolicitacao
                                        AND MECANICO = :Mecanico";

            // Reads the current row, if any, into the request's own type through the aliases
            // above; the else branch treats null as no stored row.
            var dadosExistentes = DbContext.Obter<AtualizacaoAcaoMotivoRequest>(sqlSelect, request);

            if (dadosExistentes != null)
            {
                // On update, a null or empty incoming text keeps the stored value, so a caller can
                // change just one of the two texts. A non-empty text overwrites the stored one.
                if (request.MotivoVariacao.IsNullOrEmpty())
                {
                    request.MotivoVariacao = dadosExistentes.MotivoVariacao;
                }

                if (request.AcaoCorretiva.IsNullOrEmpty())
                {
                    request.AcaoCorretiva = dadosExistentes.AcaoCorretiva;
                }

                // Keyed by the same five columns as the select, so it writes the row that was just
                // read.
                string sqlUpdate = @"
                                            UPDATE RENNOTIA_CONTROLE_EFICIENCIA
                                            SET 
                                                DES_MOTIVO_VARIACAO = :MotivoVariacao, 
                                                DES_ACAO_CORRETIVA = :AcaoCorretiva
                                            WHERE 
                                                EMPRESA = :Empresa 
                                                AND REVENDA = :Revenda 
                                                AND CONTATO = :Contato 
                                                AND NRO_SOLICITACAO = :NroSolicitacao
                                                AND MECANICO = :Mecanico";

                DbContext.Execute(sqlUpdate, request);
            }
            else
            {
                // When no row exists, both texts are inserted exactly as received, including null
                // or empty.
                string sqlInsert = @"
                                    INSERT INTO RENNOTIA_CONTROLE_EFICIENCIA
                                    (
                                        EMPRESA, 
                                        REVENDA, 
                                        CONTATO, 
                                        NRO_SOLICITACAO, 
                                        MECANICO, 
                                        DES_MOTIVO_VARIACAO, 
                                        DES_ACAO_CORRETIVA
                                    )
                                    VALUES
                                    (
                                        :Empresa, 
                                        :Revenda, 
                                        :Contato, 
                                        :NroSolicitacao, 
                                        :Mecanico, 
                                        :MotivoVariacao, 
                                        :AcaoCorretiva
                                    )";

                DbContext.Execute(sqlInsert, request);
            }

            // The same message is returned whether a row was inserted or updated.
            return "Registro atualizado com sucesso";
        }
    }
}
