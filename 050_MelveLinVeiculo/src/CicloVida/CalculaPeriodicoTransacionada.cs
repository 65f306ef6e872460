/*
 * Recomputes the scheduled maintenance rows in OFI_FICHA_PERIODICOS for one chassis, or for every
 * chassis that matches brand, family, model or cycle-table filters, inside a transaction the
 * caller supplies. CalculaPeriodicos is the entry point and runs a fixed sequence of SQL steps:
 * refresh the average mileage, delete stale automatic rows, insert missing ones from the cycle
 * table, mark rows done from workshop contacts, recompute predicted mileage and dates, and flag
 * the follow-up record. All steps share one ParametrosPesquisaChassiCalculoPeriodicoModel whose
 * properties feed the named parameters, and MontaSqlWhereChassi and MontaSqlParcial build the
 * shared chassis filter. Where Oracle and SQL Server date functions differ, each fragment is
 * written once per dialect. Failures of the per-row updates inside loops become lines of the
 * returned message, while any other failure propagates.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace MelveLin.Veiculo.CicloVida
{
    public partial class CalculaPeriodicoTransacionada : BaseModulo
    {
        /// <summary>
        /// Every statement in the class runs on this transaction and nothing here commits or rolls
        /// it back, so the caller that created it decides the outcome of the whole recalculation.
        /// </summary>
        private IDbTransaction TransacaoAtual;
        public CalculaPeriodicoTransacionada(IMelveLinDbContext dbContext, IDbTransaction dbTransaction) : base(dbContext)
        {
            TransacaoAtual = dbTransaction;
        }

        #region Calculo Periodico

        /// <summary>
        /// Runs the whole recalculation in a fixed order and returns the accumulated error text; an
        /// empty chassi switches the steps from a single-chassis filter to the brand, family, model
        /// and table filters.
        /// </summary>
        public string CalculaPeriodicos(int empresa, int revenda, string chassi, int KM_Atual, string marca, string familia, string modelo, int? codigoTabelaPeriodico, bool recalcularRealizados)
        {
            // DataMinima and DataMaxima replace null bounds of the cycle-year sale window
            // (OCMA.DTA_VENDA_INI and DTA_VENDA_FIM), so an open-ended window matches any sale
            // date; DataLimiteAuxiliar is the fallback used in AntecipaDataPeriodicosPendentes.
            var DataMinima = new DateTime(1900, 01, 01);
            var DataMaxima = new DateTime(2999, 12, 31);
            var DataLimiteAuxiliar = new DateTime(2099, 01, 01);

            var retorno = "";

            // Each dialect-specific fragment below has only an Oracle and a SQL Server form, so
            // any other database is rejected before anything is written.
            if (!DbContext.IsOracle() && !DbContext.IsSqlServer())
            {
                throw new BeltaroException("Banco de dados não suportado");
            }

            // The average mileage is refreshed first because AntecipaDataPeriodicosPendentes
            // divides by KM_MEDIA later in the same run; a zero or negative reading leaves the
            // stored values as they are.
            if (KM_Atual > 0)
            {
                AtualizaKmMedioNaFichaSeguimento(chassi, KM_Atual, new FuncoesGerais().DataHoraBD());
            }

            /* Atualiza campo km media na ficha de seguimento. */

            ParametrosPesquisaChassiCalculoPeriodicoModel parametros = new ParametrosPesquisaChassiCalculoPeriodicoModel()
            {
                Chassi = chassi,
                Marca = marca,
                Familia = familia,
                Modelo = modelo,
                DataMinima = DataMinima,
                DataMaxima = DataMaxima,
                DataLimiteAuxiliar = DataLimiteAuxiliar,
                CodigoTabelaPeriodico = codigoTabelaPeriodico,
            };

            // The three deletions clear automatic rows so the insert that follows can rebuild
            // them: pending automatic rows without a contact, rows whose revision type no longer
            // fits the chassis' cycle table, and, with recalcularRealizados, automatic rows
            // already marked done.
            DeletaPeriodicosPendentes(parametros);

            DeletaPeriodicosInvalidos(parametros);

            DeletaPeriodicosAutomaticos(recalcularRealizados, parametros);

            // With recalcularRealizados the last-revision fields are also cleared, so the contact
            // step below rebuilds them from the service orders alone.
            ZeraVariaveisDoChassi(recalcularRealizados, parametros);

            // The insert only adds revision types that have no row yet for a chassis, which is why
            // it must follow the deletions.
            IncluiNovosRegistrosPeriodicos(parametros);

            // Mileage is first reset to the table value, then the contact step may store a new
            // DIF_KM_REVISAO, and only then AtualizaKilometragemNovasRevisoes adds that offset;
            // reordering these calls would apply an old or missing offset.
            retorno = ResetaKilometragemRevisoes(parametros);

            retorno += AtualizaFichaRevisaoDosContatos(parametros);

            // Dates are recomputed after the contact step because the true pass reads
            // DTA_ULTIMA_REVISAO and QTD_MESES_ULTIMA_REVISAO written there; the true pass covers
            // revision types marked CONSIDERA_CLASSIFICAO_VEICULO 'S', the false pass those marked
            // 'N'.
            AtualizaDataRevisaoPeriodicos(parametros, true);

            AtualizaDataRevisaoPeriodicos(parametros, false);

            retorno += AtualizaKilometragemNovasRevisoes(parametros);

            // Mileage-based anticipation runs after the month-based dates are set; the true pass
            // only pulls those dates earlier, the false pass handles rows that have no month
            // count.
            AntecipaDataPeriodicosPendentes(parametros, true);

            AntecipaDataPeriodicosPendentes(parametros, false);

            // The follow-up record is flagged last because its filter compares each pending date
            // with the month-based date, and these only differ once the anticipation step has
            // moved a date.
            AlteraTipoPeriodicoNaFicha(parametros, 'K');

            AlteraTipoPeriodicoNaFicha(parametros, 'T');

            // A success text is produced only for a filter-wide run with no errors; a
            // single-chassis run without errors returns an empty string.
            if (string.IsNullOrEmpty(chassi) && string.IsNullOrEmpty(retorno))
            {
                retorno = string.Format("Atualização Efetuada com Sucesso.");
            }

            return retorno;

        }

        /// <summary>
        /// Writes novoTipo into TIPO_PERIODICO of follow-up records that have a pending row of a
        /// marked revision type whose predicted date is earlier than the month-based date: last
        /// revision (or sale) date plus QTD_MESES minus the months already covered. Example: a
        /// 24-month item after a revision covering 12 months on day D gives the threshold D plus 12
        /// months, and a row predicted before that qualifies. Records already holding novoTipo are
        /// skipped.
        /// </summary>
        private void AlteraTipoPeriodicoNaFicha(ParametrosPesquisaChassiCalculoPeriodicoModel parametros, char novoTipo)
        {
            var filtroPeriodicos = "";
            if (DbContext.IsOracle())
            {
                // Both forms compute the same threshold; add_months and dateadd(month, …) just
                // take the date and the month count in opposite order.
                filtroPeriodicos = " and A.DTA_PREVISTA < add_months(coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,OFI_FICHA_SEGUIMENTO.DTA_VENDA),A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0))";
            }
            else
            {
                filtroPeriodicos = " and A.DTA_PREVISTA < dateadd(month,A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0),coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,OFI_FICHA_SEGUIMENTO.DTA_VENDA))";
            }
            var sql = $" update OFI_FICHA_SEGUIMENTO set TIPO_PERIODICO = '{novoTipo}' where CHASSI in " +
                     /* Inicio sql chassis com periodico vencido */
                        $" (select A.CHASSI from OFI_FICHA_PERIODICOS A, OFI_REVISAO_SERVICO B " +
                        $" where A.CHASSI = OFI_FICHA_SEGUIMENTO.CHASSI " +
                        $" and A.TIPO_REVISAO = B.TIPO_REVISAO_SERVICO and B.CONSIDERA_CLASSIFICAO_VEICULO = 'S' and A.STATUS = 'P' " +
                        $" {filtroPeriodicos})" +
                        /* fim sql chassis com periodico vencido */
                        $" and (TIPO_PERIODICO is null or TIPO_PERIODICO <> '{novoTipo}' ) ";

            // sqlUpdate true makes MontaSqlWhereChassi correlate directly with
            // OFI_FICHA_SEGUIMENTO, the table being updated, instead of going through
            // OFI_FICHA_PERIODICOS.
            sql = MontaSqlWhereChassi(sql + " and ", parametros, true);

            DbContext.Execute(sql, parametros, TransacaoAtual);
        }

        /// <summary>
        /// Antecipa periodicos com status pendente, que possue um km muito elevado entre o registro e atual
        /// </summary>
        private void AntecipaDataPeriodicosPendentes(ParametrosPesquisaChassiCalculoPeriodicoModel parametros, bool comQuantidadeMeses)
        {
            // periodo is the mileage-based date: KILOMETRAGEM / KM_MEDIA * 30 is added as a day
            // count to the first sale date, or the sale date when that is null. Example:
            // KILOMETRAGEM 20000 and KM_MEDIA 1000 give 20 * 30 = 600 days after the sale; the SQL
            // Server form truncates the day count with round(…,0,1).
            string periodo;
            if (DbContext.IsOracle())
            {
                periodo = " select to_date(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA) + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30), 'dd-mm-rrrr') ";
            }
            else
            {
                periodo = " select cast(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA) + (round(OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30,0,1)) as DATETIME) ";
            }

            // The SET subquery yields null when KM_MEDIA is not positive or the day count reaches
            // 10000, because no follow-up record then matches; the where clauses below repeat the
            // subquery, so such a null never replaces a date a row already holds.
            var sql = " update OFI_FICHA_PERIODICOS set DTA_PREVISTA = (" + periodo +
                        " from OFI_FICHA_SEGUIMENTO B" +
                        " where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI and B.KM_MEDIA > 0 " +
                        " and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000)";

            // For marked types a row changes only when its stored date is at or after the mileage
            // date and differs from it, so dates only move earlier; the coalesce to
            // :DataLimiteAuxiliar covers a missing mileage date, and the inequality check then
            // leaves such rows untouched.
            if (comQuantidadeMeses)
            {
                sql += " where TIPO_REVISAO in (select ORS.TIPO_REVISAO_SERVICO from OFI_REVISAO_SERVICO ORS where ORS.TIPO_REVISAO_SERVICO = OFI_FICHA_PERIODICOS.TIPO_REVISAO and ORS.CONSIDERA_CLASSIFICAO_VEICULO = 'S') " +
                        " and DTA_PREVISTA >= coalesce((" + periodo + " from OFI_FICHA_SEGUIMENTO B " +
                        " where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI and B.KM_MEDIA > 0 " +
                        " and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000), " +
                        " :DataLimiteAuxiliar)" +
                        " and (DTA_PREVISTA is null or DTA_PREVISTA <> (" + periodo +
                        " from OFI_FICHA_SEGUIMENTO B " +
                        "where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI and B.KM_MEDIA > 0 " +
                        " and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000)) ";
            }
            else
            {
                // Pending rows with no month count take the mileage date whenever their date is
                // null or different, so for them the mileage date replaces the date instead of
                // only bringing it forward.
                sql += " where QTD_MESES is null and STATUS = 'P' and ((DTA_PREVISTA is null) or (DTA_PREVISTA <> (" +
                        periodo + " from OFI_FICHA_SEGUIMENTO B " +
                        " where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI and B.KM_MEDIA > 0 " +
                        " and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000))) ";
            }

            // The chassis filter is joined with and; after it the marked pass also leaves out rows
            // with TIPO_LCTO 'M' and STATUS 'R'.
            sql = MontaSqlWhereChassi(sql + " and ", parametros);
            if (comQuantidadeMeses)
            {
                sql += " and not ((TIPO_LCTO = 'M') and (STATUS = 'R')) ";
            }

            DbContext.Execute(sql, parametros, TransacaoAtual);
        }

        /// <summary>
        /// Applies the follow-up record's offset DIF_KM_REVISAO to pending rows of marked types,
        /// only for cycle tables with REVISAO_RESETA_DATA 'S' and rows whose QTD_MESES is beyond
        /// the months of the last revision. The new mileage is the item KM plus the offset, for
        /// example 30000 plus -1500 gives 28500; rows already at that value, or where it would be
        /// zero or negative, are not selected.
        /// </summary>
        private string AtualizaKilometragemNovasRevisoes(ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            string returno = "";

            var sql = "select FICHA.CHASSI," +
                        "       ITENS.TIPO_REVISAO_SERVICO," +
                        "       ITENS.KM + FICHA.DIF_KM_REVISAO NOVA_KM " +
                        "  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS," +
                        "       OFI_FICHA_SEGUIMENTO           FICHA," +
                        "       VEI_MODELO                     MO," +
                        "       VEI_FAMILIA                    FAM," +
                        "       OFI_CICLO_TAB_PERIODICOS       TAB," +
                        "       OFI_CICLO_MODELO               OCM," +
                        "       OFI_CICLO_MODELO_ANO           OCMA," +
                        "       OFI_FICHA_PERIODICOS           PER," +
                        "       OFI_REVISAO_SERVICO            ORS " +
                        " where PER.CHASSI = FICHA.CHASSI" +
                        "   and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO" +
                        "   and ITENS.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO" +
                        "   and ORS.CONSIDERA_CLASSIFICAO_VEICULO = 'S'" +
                        "   and FICHA.EMPRESA = MO.EMPRESA" +
                        "   and FICHA.MODELO = MO.MODELO" +
                        "   and MO.EMPRESA = FAM.EMPRESA" +
                        "   and MO.FAMILIA = FAM.FAMILIA" +
                        "   and OCM.MARCA = FAM.MARCA" +
                        "   and OCM.MODELO = MO.MODELO ";

            // With a chassis the query pins FICHA.CHASSI; otherwise MontaSqlParcial narrows OCM
            // and OCMA, which are already joined above.
            if (parametros.Chassi != "")
            {
                sql += " and FICHA.CHASSI = :Chassi ";
            }
            else
            {
                sql += MontaSqlParcial(parametros);
            }

            // The item's maintenance group must equal the record's, with 2 used when the record
            // has none, and the model year and first sale date must fall inside the cycle-year
            // row, with open sale bounds widened by DataMinima and DataMaxima.
            sql += "   and OCMA.ID_CICLO_MODELO = OCM.ID" +
                    "   and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO " +
                    "   and ITENS.ID_CICLO_TAB_PERIODICO = TAB.ID " +
                    "   and TAB.REVISAO_RESETA_DATA = 'S'" +
                    "   and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)" +
                    "   and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                    "   and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                    "       between coalesce(OCMA.DTA_VENDA_INI, :DataMinima ) " +
                    "           and coalesce(OCMA.DTA_VENDA_FIM, :DataMaxima )" +
                    "   and FICHA.DIF_KM_REVISAO is not null" +
                    "   and FICHA.QTD_MESES_ULTIMA_REVISAO < PER.QTD_MESES" +
                    "   and (ITENS.KM + FICHA.DIF_KM_REVISAO) <> PER.KILOMETRAGEM" +
                    "   and (ITENS.KM + FICHA.DIF_KM_REVISAO) > 0" +
                    "   and PER.STATUS = 'P' ";

            // Each selected row gets its own update, so a failure adds one line to the returned
            // text and the loop goes on with the next row.
            var fichasParaAtualizar = DbContext.ObterLista<FichasParaResetarRevisoesModel>(sql, parametros, TransacaoAtual);
            foreach (var item in fichasParaAtualizar)
            {
                try
                {
                    var sql1 = "update OFI_FICHA_PERIODICOS set KILOMETRAGEM = :Km where CHASSI = :Chassi and TIPO_REVISAO = :TipoRevisaoServico";
                    DbContext.Execute(sql1, item, TransacaoAtual);
                }
                catch (Exception)
                {
                    returno += $"\r\nErro na atualização da Kilometragem. - CHASSI : {item.Chassi} - Tipo Revisão : {item.TipoRevisaoServico} - KM : {item.Km}";
                }
            }

            return returno;
        }

        /// <summary>
        /// Sets the month-based predicted date on pending rows. For types marked 'S' the months
        /// still due (QTD_MESES minus QTD_MESES_ULTIMA_REVISAO, null counted as 0) are added to the
        /// last revision date, falling back to first sale or sale date; for types marked 'N'
        /// QTD_MESES is added to the sale date. Example: a 24-month item after a revision covering
        /// 12 months lands 12 months after that revision.
        /// </summary>
        private void AtualizaDataRevisaoPeriodicos(ParametrosPesquisaChassiCalculoPeriodicoModel parametros, bool marcadoClassificacaoVeiculo)
        {
            var sql = "update OFI_FICHA_PERIODICOS set DTA_PREVISTA = ";

            string periodo;
            // condicaoComRevisao picks which revision types this pass touches, so the two calls
            // from CalculaPeriodicos cover 'S' and 'N' types without overlap.
            char condicaoComRevisao = marcadoClassificacaoVeiculo ? 'S' : 'N';

            if (marcadoClassificacaoVeiculo)
            {
                if (DbContext.IsOracle())
                {
                    periodo = " (select add_months(coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA),OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0)) ";
                }
                else
                {
                    periodo = " (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0), coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)) ";
                }
            }
            else
            {
                if (DbContext.IsOracle())
                {
                    periodo = " (select add_months(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA),OFI_FICHA_PERIODICOS.QTD_MESES) ";
                }
                else
                {
                    periodo = " (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES, coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)) ";
                }
            }

            sql += periodo;

            // Records with neither sale date give no match and make the SET subquery null; the
            // comparison below then stays unknown, so a row that already has a date is not cleared
            // for such records.
            sql += " from OFI_FICHA_SEGUIMENTO B " +
                        "            where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                        "              and ((B.DTA_PRIMEIRA_VENDA is not null) or (B.DTA_VENDA is not null)))" +
                        "   where STATUS = 'P' " +
                        "     and TIPO_REVISAO in (select ORS.TIPO_REVISAO_SERVICO" +
                        "                            from OFI_REVISAO_SERVICO ORS" +
                        "                           where ORS.TIPO_REVISAO_SERVICO = OFI_FICHA_PERIODICOS.TIPO_REVISAO " +
                        $"                          and ORS.CONSIDERA_CLASSIFICAO_VEICULO = '{condicaoComRevisao}') " +
                        "     and ((DTA_PREVISTA is null) ";

            // This comparison copy of periodo adds QTD_MESES > QTD_MESES_ULTIMA_REVISAO, so a row
            // whose months are already covered by the last revision is filled only when its date
            // is null and otherwise keeps its date.
            sql += " or (DTA_PREVISTA <> " + periodo + " ";


            sql += " from OFI_FICHA_SEGUIMENTO B " +
                    "            where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                    "              and OFI_FICHA_PERIODICOS.QTD_MESES > coalesce(B.QTD_MESES_ULTIMA_REVISAO,0) " +
                    "              and ((B.DTA_PRIMEIRA_VENDA is not null) or (B.DTA_VENDA is not null)))))";

            sql = MontaSqlWhereChassi(sql + " and ", parametros);

            DbContext.Execute(sql, parametros, TransacaoAtual);
        }

        /// <summary>
        /// Marks rows as done from workshop contacts: a contact of a chassis qualifies when its
        /// order has a service with SITUACAO 'N' using the cycle item's MAODEOBRA, and the matching
        /// row gets STATUS 'R', TIPO_LCTO 'A', the contact keys and the order's emission date as
        /// DTA_REALIZACAO. Revision types that already have an automatic done row are skipped, so
        /// runs without recalcularRealizados do not rewrite them.
        /// </summary>
        private string AtualizaFichaRevisaoDosContatos(ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            string returno = "";

            var sql = "select 'R' Status, CC.EMPRESA Empresa," +
                        "       CC.REVENDA Revenda," +
                        "       CC.CONTATO Contato," +
                        "       ITENS.TIPO_REVISAO_SERVICO TipoRevisaoServico," +
                        "       CC.CHASSI Chassi," +
                        "       OSS.DTA_EMISSAO DataEmissao," +
                        "       OSS.KILOMETRAGEM KmRevisao," +
                        "       ITENS.QTD_MESES QtoMeses," +
                        "       ITENS.KM Km," +
                        "       TAB.REVISAO_RESETA_DATA RevisaoResetaData" +
                        "  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS," +
                        "       OFI_FICHA_SEGUIMENTO FICHA," +
                        "       CAC_CONTATO CC," +
                        "       OFI_ORDEM_SERVICO OSS," +
                        "       VEI_MODELO MO," +
                        "       VEI_FAMILIA FAM," +
                        "       OFI_CICLO_TAB_PERIODICOS TAB," +
                        "       OFI_CICLO_MODELO OCM," +
                        "       OFI_CICLO_MODELO_ANO OCMA" +
                        " where CC.CHASSI = FICHA.CHASSI" +
                        "   and OSS.EMPRESA = CC.EMPRESA" +
                        "   and OSS.REVENDA = CC.REVENDA" +
                        "   and OSS.CONTATO = CC.CONTATO" +
                        "   and ITENS.TIPO_REVISAO_SERVICO = CC.TIPO_REVISAO_SERVICO" +
                        "   and FICHA.EMPRESA = MO.EMPRESA" +
                        "   and FICHA.MODELO = MO.MODELO" +
                        "   and MO.EMPRESA = FAM.EMPRESA" +
                        "   and MO.FAMILIA = FAM.FAMILIA" +
                        "   and OCM.MARCA = FAM.MARCA" +
                        "   and OCM.MODELO = MO.MODELO ";

            // Same choice between a fixed chassis and the partial filters as in the other selects.
            if (parametros.Chassi != "")
            {
                sql += " and FICHA.CHASSI = :Chassi ";
            }
            else
            {
                sql += MontaSqlParcial(parametros);
            }

            sql += "   and OCMA.ID_CICLO_MODELO = OCM.ID" +
                    "   and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO " +
                    "   and ITENS.ID_CICLO_TAB_PERIODICO = TAB.ID " +
                    "   and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)" +
                    "   and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                    "   and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                    "       between coalesce(OCMA.DTA_VENDA_INI, :DataMinima)" +
                    "           and coalesce(OCMA.DTA_VENDA_FIM, :DataMaxima)" +
                    "   and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))" +
                    "   and ITENS.MAODEOBRA in (select OSS.MAODEOBRA" +
                    "                           from OFI_SERVICO_OS OFO, OFI_SERVICO OSS" +
                    "                          where OFO.EMPRESA = CC.EMPRESA" +
                    "                            and OFO.REVENDA = CC.REVENDA" +
                    "                            and OFO.CONTATO = CC.CONTATO" +
                    "                            and OFO.EMPRESA = OSS.EMPRESA" +
                    "                            and OFO.SERVICO = OSS.SERVICO" +
                    "                            and OSS.MAODEOBRA = ITENS.MAODEOBRA" +
                    "                            and OFO.SITUACAO = 'N')" +
                    "   and not exists (select 1" +
                    "                      from OFI_FICHA_PERIODICOS PER" +
                    "                     where PER.CHASSI = FICHA.CHASSI" +
                    "                       and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO" +
                    "                       and PER.TIPO_LCTO = 'A'" +
                    "                       and STATUS = 'R' )";

            // Each contact is handled in its own try blocks, so one failing update adds a message
            // line without stopping the remaining contacts.
            var fichasParaAtualizar = DbContext.ObterLista<ContatosParaAtualizarRevisoesModel>(sql, parametros, TransacaoAtual);
            foreach (var contato in fichasParaAtualizar)
            {
                try
                {
                    var sql1 = "update OFI_FICHA_PERIODICOS set STATUS = :Status, EMPRESA_CONTATO = :Empresa, REVENDA_CONTATO = :Revenda, CONTATO = :Contato, ";

                    // When the cycle table resets dates, the row's predicted date and mileage are
                    // replaced with the order's emission date and odometer reading.
                    if (contato.RevisaoResetaData == 'S')
                    {
                        sql1 += "DTA_PREVISTA = :DataEmissao, KILOMETRAGEM = :KmRevisao, ";
                    }

                    sql1 += " DTA_REALIZACAO = :DataEmissao, TIPO_LCTO = 'A' " +
                            " where CHASSI = :Chassi and TIPO_REVISAO = :TipoRevisaoServico ";

                    DbContext.Execute(sql1, contato, TransacaoAtual);
                }
                catch (Exception)
                {
                    returno += $"\r\nErro na atualização da revisão do contato. - CHASSI : {contato.Chassi} - Tipo Revisão : {contato.TipoRevisaoServico} - KM : {contato.KmRevisao}";
                }

                // For resetting tables the follow-up record also gets the last revision date, its
                // month count and DifKm; the where clause lets only a larger or missing month
                // count be overwritten, so a 6-month contact after a recorded 12-month revision
                // leaves the record unchanged. This runs even when the row update above failed.
                if (contato.RevisaoResetaData == 'S')
                {
                    try
                    {
                        var sql1 = "update OFI_FICHA_SEGUIMENTO set DIF_KM_REVISAO = :DifKm,  DTA_ULTIMA_REVISAO = :DataEmissao, QTD_MESES_ULTIMA_REVISAO = :QtoMeses " +
                                " where CHASSI = :Chassi and ((QTD_MESES_ULTIMA_REVISAO < :QtoMeses) or (QTD_MESES_ULTIMA_REVISAO is null))";
                        DbContext.Execute(sql1, contato, TransacaoAtual);
                    }
                    catch (Exception)
                    {
                        returno += $"\r\nErro na atualização da km da última revisão: - CHASSI : {contato.Chassi}";
                    }
                }
            }

            return returno;
        }

        /// <summary>
        /// Puts the table item's KM back on pending rows whose KILOMETRAGEM differs, so
        /// AtualizaKilometragemNovasRevisoes later applies the current offset to the table values.
        /// </summary>
        private string ResetaKilometragemRevisoes(ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            string retorno = "";

            var sql = "select FICHA.CHASSI Chassi," +
                        "       ITENS.KM Km," +
                        "       ITENS.TIPO_REVISAO_SERVICO TipoRevisaoServico" +
                        "  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS," +
                        "       OFI_FICHA_SEGUIMENTO FICHA," +
                        "       VEI_MODELO MO," +
                        "       VEI_FAMILIA FAM," +
                        "       OFI_CICLO_MODELO OCM," +
                        "       OFI_CICLO_MODELO_ANO OCMA" +
                        "  where FICHA.EMPRESA = MO.EMPRESA" +
                        "    and FICHA.MODELO = MO.MODELO" +
                        "    and MO.EMPRESA = FAM.EMPRESA" +
                        "    and MO.FAMILIA = FAM.FAMILIA" +
                        "    and OCM.MARCA = FAM.MARCA" +
                        "    and OCM.MODELO = MO.MODELO";

            // Same chassis-or-filters choice as the other selects, with the partial filters acting
            // on OCM and OCMA.
            if (parametros.Chassi != "")
            {
                sql += " and FICHA.CHASSI = :Chassi ";
            }
            else
            {
                sql += MontaSqlParcial(parametros);
            }

            // Only revision types with a pending row whose mileage differs from the item KM are
            // selected, so rows that already match are not rewritten.
            sql += "    and OCMA.ID_CICLO_MODELO = OCM.ID" +
                    "    and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO " +
                    "    and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)" +
                    "    and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                    "    and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                    "        between coalesce(OCMA.DTA_VENDA_INI, :DataMinima)" +
                    "            and coalesce(OCMA.DTA_VENDA_FIM, :DataMaxima)" +
                    "    and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))" +
                    "    and ITENS.TIPO_REVISAO_SERVICO in (select PER.TIPO_REVISAO " +
                    "                                         from OFI_FICHA_PERIODICOS PER " +
                    "                                        where PER.CHASSI = FICHA.CHASSI " +
                    "                                          and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO " +
                    "                                          and PER.STATUS = 'P' " +
                    "                                          and PER.KILOMETRAGEM <> ITENS.KM)";

            var fichasParaAtualizar = DbContext.ObterLista<FichasParaResetarRevisoesModel>(sql, parametros, TransacaoAtual);
            // The null check guards the loop; an empty list just returns an empty message.
            if (fichasParaAtualizar != null)
            {
                foreach (var item in fichasParaAtualizar)
                {
                    try
                    {
                        var sql1 = "update OFI_FICHA_PERIODICOS set KILOMETRAGEM = :Km where CHASSI = :Chassi and TIPO_REVISAO = :TipoRevisaoServico";
                        DbContext.Execute(sql1, item, TransacaoAtual);
                    }
                    catch (Exception)
                    {
                        retorno += $"\r\nErro na atualização da Kilometragem no tipo de revisão. - CHASSI : {item.Chassi} - Tipo Revisão : {item.TipoRevisaoServico} - KM : {item.Km}";
                    }

                }
            }

            return retorno;

        }

        /// <summary>
        /// Inserts one pending automatic row (STATUS 'P', TIPO_LCTO 'A') for each cycle item that
        /// applies to a chassis and has no row of its revision type yet, with the predicted date
        /// set to the sale date plus QTD_MESES. The not in subquery means rerunning adds nothing
        /// for types already present, whatever their status or origin.
        /// </summary>
        private void IncluiNovosRegistrosPeriodicos(ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            var sql1 = "INSERT INTO OFI_FICHA_PERIODICOS " +
                    "      (CHASSI," +
                    "       KILOMETRAGEM," +
                    "       QTD_MESES," +
                    "       STATUS," +
                    "       TIPO_REVISAO," +
                    "       DTA_PREVISTA," +
                    "       TIPO_LCTO)" +
                    " select FICHA.CHASSI," +
                    "       ITENS.KM," +
                    "       ITENS.QTD_MESES," +
                    "       'P'," +
                    "       ITENS.TIPO_REVISAO_SERVICO," +
                    " ";

            // Both forms add ITENS.QTD_MESES months to the first sale date, or the sale date when
            // that is null.
            if (DbContext.IsOracle())
            {
                sql1 += "add_months(coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA), ITENS.QTD_MESES), ";
            }
            else
            {
                sql1 += " dateadd(month, ITENS.QTD_MESES, coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA)), ";
            }

            sql1 += " 'A'" +
                    " from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS," +
                    "       OFI_FICHA_SEGUIMENTO FICHA," +
                    "       VEI_MODELO MO," +
                    "       VEI_FAMILIA FAM," +
                    "       OFI_CICLO_MODELO OCM," +
                    "       OFI_CICLO_MODELO_ANO OCMA" +
                    "  where FICHA.EMPRESA = MO.EMPRESA" +
                    "    and FICHA.MODELO = MO.MODELO" +
                    "    and MO.EMPRESA = FAM.EMPRESA" +
                    "    and MO.FAMILIA = FAM.FAMILIA" +
                    "    and OCM.MARCA = FAM.MARCA" +
                    "    and OCM.MODELO = MO.MODELO";

            // Same chassis-or-filters choice as the other selects.
            if (parametros.Chassi != "")
            {
                sql1 += " and FICHA.CHASSI = :Chassi ";
            }
            else
            {
                sql1 += MontaSqlParcial(parametros);
            }

            sql1 += " and OCMA.ID_CICLO_MODELO = OCM.ID" +
                    "    and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO " +
                    "    and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)" +
                    "    and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                    "    and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                    "        between coalesce(OCMA.DTA_VENDA_INI, :DataMinima)" +
                    "            and coalesce(OCMA.DTA_VENDA_FIM, :DataMaxima)" +
                    "    and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))" +
                    "    and ITENS.TIPO_REVISAO_SERVICO not in (select PER.TIPO_REVISAO " +
                    "                                             from OFI_FICHA_PERIODICOS PER " +
                    "                                            where PER.CHASSI = FICHA.CHASSI " +
                    "                                              and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO)";

            DbContext.Execute(sql1, parametros, TransacaoAtual);

        }

        /// <summary>
        /// Clears the last-revision fields only when recalcularRealizados is set; sqlUpdate true is
        /// needed because the statement updates OFI_FICHA_SEGUIMENTO, and in that mode records with
        /// a last revision date match even without sale dates.
        /// </summary>
        private void ZeraVariaveisDoChassi(bool recalcularRealizados, ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            if (recalcularRealizados)
            {
                string sql2 = MontaSqlWhereChassi("update OFI_FICHA_SEGUIMENTO set DTA_ULTIMA_REVISAO = null, DIF_KM_REVISAO = null, QTD_MESES_ULTIMA_REVISAO = null where ", parametros, true);
                DbContext.Execute(sql2, parametros, TransacaoAtual);
            }
        }

        /// <summary>
        /// Removes automatic done rows so the contact step can recreate them; rows with any other
        /// TIPO_LCTO stay.
        /// </summary>
        private void DeletaPeriodicosAutomaticos(bool recalcularRealizados, ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            if (recalcularRealizados)
            {
                string sql2 = MontaSqlWhereChassi("delete from OFI_FICHA_PERIODICOS where STATUS = 'R' and TIPO_LCTO = 'A' and ", parametros);
                DbContext.Execute(sql2, parametros, TransacaoAtual);
            }
        }

        /// <summary>
        /// Deletes rows of the filtered chassis for which no cycle item of that revision type
        /// applies any longer under the current model, year, sale window and maintenance group,
        /// whatever their status or origin.
        /// </summary>
        private void DeletaPeriodicosInvalidos(ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            string sql2 = MontaSqlWhereChassi("delete from OFI_FICHA_PERIODICOS where ", parametros);
            sql2 += " and not exists" +
                    "       (select 1" +
                    "          from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS," +
                    "               OFI_FICHA_SEGUIMENTO FICHA," +
                    "               VEI_MODELO MO," +
                    "               VEI_FAMILIA FAM," +
                    "               OFI_CICLO_MODELO OCM," +
                    "               OFI_CICLO_MODELO_ANO OCMA" +
                    "         where FICHA.CHASSI = OFI_FICHA_PERIODICOS.CHASSI" +
                    "           and ITENS.TIPO_REVISAO_SERVICO = OFI_FICHA_PERIODICOS.TIPO_REVISAO" +
                    "           and FICHA.EMPRESA = MO.EMPRESA" +
                    "           and FICHA.MODELO = MO.MODELO" +
                    "           and MO.EMPRESA = FAM.EMPRESA" +
                    "           and MO.FAMILIA = FAM.FAMILIA" +
                    "           and OCM.MARCA = FAM.MARCA" +
                    "           and OCM.MODELO = MO.MODELO" +
                    "           and OCMA.ID_CICLO_MODELO = OCM.ID" +
                    "           and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO" +
                    "           and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)" +
                    "           and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                    "           and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                    "             between coalesce(OCMA.DTA_VENDA_INI, :DataMinima) " +
                    "                and coalesce(OCMA.DTA_VENDA_FIM, :DataMaxima) " +
                    "           and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null)))";

            DbContext.Execute(sql2, parametros, TransacaoAtual);
        }

        /// <summary>
        /// Only pending automatic rows with no contact are removed; rows linked to a contact or of
        /// another origin keep their data, and the insert will not add a second row for their type.
        /// </summary>
        private void DeletaPeriodicosPendentes(ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            string sql2 = MontaSqlWhereChassi("delete from OFI_FICHA_PERIODICOS where STATUS = 'P' and CONTATO is null and TIPO_LCTO = 'A' and ", parametros);

            DbContext.Execute(sql2, parametros, TransacaoAtual);
        }

        /// <summary>
        /// Recomputes KM_MEDIA from the sale date, the new reading and the processing time, then
        /// stores all three values in a single update.
        /// </summary>
        private void AtualizaKmMedioNaFichaSeguimento(string chassi, int kmAtual, DateTime dataProcessamento)
        {
            var sql = "select coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA) DTA_VENDA from OFI_FICHA_SEGUIMENTO where CHASSI = :chassi";

            // GetValueOrDefault supplies a fixed early date when the query yields null, so
            // CalculaKmMedia always receives a date.
            var dataVenda = DbContext.ObterScalar<DateTime?>(sql, new { chassi }, TransacaoAtual).GetValueOrDefault(new DateTime(1899, 12, 31));

            sql = " update OFI_FICHA_SEGUIMENTO set KM_MEDIA = :kmMedia, KM_ATUAL = :kmAtual, DTA_ATUALIZACAO_KM = :dataProcessamento where CHASSI = :chassi";

            DbContext.Execute(sql, new { kmMedia = CalculaKmMedia(dataVenda, kmAtual, dataProcessamento), kmAtual, dataProcessamento, chassi }, TransacaoAtual);
        }

        /// <summary>
        /// Reads DTA_PROCESSAMENTO of the given empresa and revenda from GER_REVENDA within the
        /// same transaction.
        /// </summary>
        DateTime BuscaDataProcessamentoRevenda(int empresa, int revenda)
        {
            var sql = "select DTA_PROCESSAMENTO FROM GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";

            var dataProcessamento = DbContext.ObterScalar<DateTime>(sql, new { empresa, revenda }, TransacaoAtual);
            return dataProcessamento;

        }

        /// <summary>
        /// Adds only the filters whose value is supplied, so with none of them every chassis that
        /// matches the joins is included. The fragment names OCM and OCMA, so it may only be
        /// appended where those aliases are joined; Familia is compared with OCM.DES_FAMILIA.
        /// </summary>
        private string MontaSqlParcial(ParametrosPesquisaChassiCalculoPeriodicoModel parametros)
        {
            var sql = "";

            if (!string.IsNullOrEmpty(parametros.Marca))
            {
                sql += " and OCM.MARCA = :Marca ";
            }
            if (!string.IsNullOrEmpty(parametros.Familia))
            {
                sql += " and OCM.DES_FAMILIA = :Familia ";
            }
            if (!string.IsNullOrEmpty(parametros.Modelo))
            {
                sql += " and OCM.MODELO = :Modelo ";
            }
            if (parametros.CodigoTabelaPeriodico.HasValue)
            {
                sql += " and OCMA.ID_PERIODICO = :CodigoTabelaPeriodico ";
            }

            return sql;
        }

        /// <summary>
        /// Appends the chassis restriction to sql, which must end with where or and. With a chassis
        /// this is a plain CHASSI = :Chassi; otherwise it is a correlated subquery over the cycle
        /// tables, whose closing parenthesis is added at the end of this method.
        /// </summary>
        private string MontaSqlWhereChassi(string sql, ParametrosPesquisaChassiCalculoPeriodicoModel parametros, bool sqlUpdate = false)
        {
            if (!string.IsNullOrEmpty(parametros.Chassi))
            {
                sql += " CHASSI = :Chassi";
                return sql;
            }

            // sqlUpdate picks the outer table: an exists correlated to OFI_FICHA_SEGUIMENTO for
            // updates of that table, or a CHASSI in subquery correlated to OFI_FICHA_PERIODICOS,
            // so the default mode only fits statements on OFI_FICHA_PERIODICOS.
            var alias = sqlUpdate ? "OFI_FICHA_SEGUIMENTO" : "FICHA";
            var condicaoUpdate = "";

            if (sqlUpdate)
            {
                // In update mode a record that has a last revision date qualifies even when both
                // sale dates are null.
                condicaoUpdate = "(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO is not null) or ";

                sql += " exists" +
                      "       (select 1" +
                      "          from VEI_MODELO           MO," +
                      "               VEI_FAMILIA          FAM," +
                      "               OFI_CICLO_MODELO     OCM," +
                      "               OFI_CICLO_MODELO_ANO OCMA" +
                      "         where OFI_FICHA_SEGUIMENTO.EMPRESA = MO.EMPRESA" +
                      "           and OFI_FICHA_SEGUIMENTO.MODELO = MO.MODELO" +
                      "           and MO.EMPRESA = FAM.EMPRESA" +
                      "           and MO.FAMILIA = FAM.FAMILIA" +
                      "           and OCM.MARCA = FAM.MARCA" +
                      "           and OCM.MODELO = MO.MODELO ";
            }
            else
            {
                sql += " CHASSI in (select FICHA.CHASSI from OFI_FICHA_SEGUIMENTO FICHA, VEI_MODELO MO, VEI_FAMILIA FAM, OFI_CICLO_MODELO OCM, OFI_CICLO_MODELO_ANO OCMA " +
                       " where FICHA.CHASSI = OFI_FICHA_PERIODICOS.CHASSI and FICHA.EMPRESA = MO.EMPRESA and FICHA.MODELO = MO.MODELO " +
                       " and MO.EMPRESA = FAM.EMPRESA and MO.FAMILIA = FAM.FAMILIA and OCM.MARCA = FAM.MARCA and OCM.MODELO = MO.MODELO ";
            }

            // The partial filters go inside the subquery, where OCM and OCMA are in scope.
            sql += MontaSqlParcial(parametros);

            sql += $" and OCMA.ID_CICLO_MODELO = OCM.ID and {alias}.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM and " +
                $" coalesce({alias}.DTA_PRIMEIRA_VENDA, {alias}.DTA_VENDA)" +
                " between coalesce(OCMA.DTA_VENDA_INI, :DataMinima) and coalesce(OCMA.DTA_VENDA_FIM, :DataMaxima) " +
                $" and ({condicaoUpdate}({alias}.DTA_PRIMEIRA_VENDA is not null) or ({alias}.DTA_VENDA is not null)))";

            return sql;
        }

        /// <summary>
        /// Public wrapper over CNPUtils.CalculaKmMediaCNPUtils; AtualizaKmMedioNaFichaSeguimento
        /// uses it to compute KM_MEDIA.
        /// </summary>
        public int CalculaKmMedia(DateTime dataPrimeiraVenda, int km_Atual, DateTime dataProcessamento)
        {
            return CNPUtils.CalculaKmMediaCNPUtils(dataPrimeiraVenda, km_Atual, dataProcessamento);
        }

        #endregion

    }
}
