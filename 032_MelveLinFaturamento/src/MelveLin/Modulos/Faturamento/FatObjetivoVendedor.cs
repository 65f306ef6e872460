/*
 * Computes and maintains salesperson targets stored in FAT_OBJETIVO_VENDEDOR, one row per company,
 * branch, salesperson and ANO_MES. BuscaObjetivosVendedor walks a date range one month at a time.
 * It turns each month's stored targets into a rate per business day with GerCalendario, then
 * scales that rate by the business days that fall inside the range. The other methods read,
 * insert, update and delete rows through Conexao.GetInstance(). The three write methods first
 * check permission 522 through FuncoesGerais and throw with HTTP status 412 when the check fails.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Modulos.Faturamento
{
    public class FatObjetivoVendedor : BaseModulo
    {
        /// <summary>
        /// Used only for the permission check at the start of the insert, update and delete
        /// methods.
        /// </summary>
        FuncoesGerais funcoesGerais = new();

        /// <summary>
        /// For example, take a month with 20 business days and VAL_OBJETIVO 1000, which gives a
        /// rate of 50 per day. If the range covers dates whose DiasUteis values sum to 12, that
        /// month adds 600 to Valor. If DtIni is already past DtFim, one pass runs, nothing is
        /// added, and all three outputs are 0.
        /// </summary>
        public void BuscaObjetivosVendedor(int Vendedor, DateTime DtIni, DateTime DtFim, out double Valor,
                                            out double Qtde, out double Lucro, int empresa, int revenda,
                                            string sPvFiltroRevenda)
        {
            double fTotalVal, fTotalQtd, fTotalLuc;
            fTotalVal = 0; fTotalQtd = 0; fTotalLuc = 0;
            Valor = 0; Qtde = 0; Lucro = 0;
            int nMes = DtIni.Month, nAno = DtIni.Year;

            GerCalendario oCalendario = new GerCalendario();
            do
            {
                // The inner loop moves DtIni forward, so each pass of the outer loop starts on the
                // first date of a new month.
                nMes = DtIni.Month;
                nAno = DtIni.Year;

                double nPropDiasUteisAux = oCalendario.DiasUteis(empresa, revenda, nMes, nAno);

                // A month with fewer than one business day would make the per-day division below
                // meaningless. The loop stops there, and the totals already added from earlier
                // months are kept as the outputs.
                if (nPropDiasUteisAux < 1)
                    break;

                // ANO_MES is matched as year * 100 + month, a number whose last two digits are the
                // month. Rows from every branch allowed by sPvFiltroRevenda are included.
                string SQL = @$" select VAL_OBJETIVO,                QTD_OBJETIVO,                LUC_OBJETIVO
                                   from FAT_OBJETIVO_VENDEDOR 
                                  where VENDEDOR = {Vendedor.ToString()} 
                                    and ANO_MES  = {(nAno * 100 + nMes).ToString()} 
                                    and ({GeralUtils.SQLEmpresaRevenda(sPvFiltroRevenda, Opcao: 2)})";

                double fVal = 0, fQtd = 0, fLuc = 0;

                List<IDictionary<string, object>> dtQrDados = (List<IDictionary<string, object>>)DbContext.ToListDictionary(SQL, new { });

                // All matching rows are summed, so targets from several branches add up into one
                // per-day rate.
                foreach (var dr in dtQrDados)
                {
                    // A null or blank value skips that target for the row rather than failing to
                    // parse.
                    if (dr["VAL_OBJETIVO"]?.ToString().Trim().Length > 0)
                        fVal += float.Parse(dr["VAL_OBJETIVO"].ToString()) / nPropDiasUteisAux;

                    if (dr["QTD_OBJETIVO"]?.ToString().Trim().Length > 0)
                        fQtd += float.Parse(dr["QTD_OBJETIVO"].ToString()) / nPropDiasUteisAux;

                    if (dr["LUC_OBJETIVO"]?.ToString().Trim().Length > 0)
                        fLuc += float.Parse(dr["LUC_OBJETIVO"].ToString()) / nPropDiasUteisAux;
                }

                double fDiasSoma = 0;
                // Adds DiasUteis for each date of the current month that lies inside the range.
                while (DtIni <= DtFim)
                {
                    fDiasSoma += (oCalendario.DiasUteis(empresa, revenda, DtIni));
                    DtIni = DtIni.AddDays(1);
                    // Runs when the next date leaves the month or passes DtFim: the rates are
                    // multiplied by the summed days and added to the totals, and control returns
                    // to the outer loop for the next month.
                    if (DtIni.Month != nMes || DtIni > DtFim)
                    {
                        fVal *= fDiasSoma;
                        fQtd *= fDiasSoma;
                        fLuc *= fDiasSoma;
                        fTotalVal += fVal;
                        fTotalQtd += fQtd;
                        fTotalLuc += fLuc;
                        break;
                    }
                }
            } while (DtIni <= DtFim);

            // The outputs receive the totals only here, after the loop ends, whether it ended by
            // reaching DtFim or by the break on a month without business days.
            Valor = fTotalVal;
            Qtde = fTotalQtd;
            Lucro = fTotalLuc;
        }

        /// <summary>
        /// Returns every target of one salesperson in one company and branch, newest ANO_MES first.
        /// </summary>
        public List<FatObjetivoVendedorModel> GetFatObjetivoVendedor(int Empresa, int Revenda, int Vendedor)
        {
            string SQL = GetSelectString() +
                         @$" where EMPRESA = {Empresa} and REVENDA = {Revenda} and VENDEDOR = {Vendedor} order by ANO_MES desc";

            return Conexao.GetInstance().ObterLista<FatObjetivoVendedorModel>(SQL);
        }

        /// <summary>
        /// The column aliases match FatObjetivoVendedorModel property names, and both
        /// GetFatObjetivoVendedor and VerificaBanco append their own where clause to this text.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        VENDEDOR as Vendedor,
                        ANO_MES as AnoMes,
                        VAL_OBJETIVO as ValObjetivo,
                        QTD_OBJETIVO as QtdObjetivo,
                        LUC_OBJETIVO as LucObjetivo,
                        VAL_OBJETIVO_MO as ValObjetivoMo,
                        LUC_OBJETIVO_VALOR as LucObjetivoValor,
                        NOTA_DESEMPENHO as NotaDesempenho,
                        META_MENSAL_CONTATOS as MetaMensalContatos,
                        META_VISITAS as MetaVisitas,
                        VAL_TICKET_MEDIO as ValTicketMedio
                    from FAT_OBJETIVO_VENDEDOR ";
        }

        /// <summary>
        /// Each :Name placeholder is bound to the model property of the same name.
        /// </summary>
        public void PostFatObjetivoVendedor(FatObjetivoVendedorModel model, int UsuarioSite)
        {
            if(!funcoesGerais.PermissaoFuncao(UsuarioSite, 522))
                throw new BeltaroException("Usuario não possui permissão para executar a função 522", httpStatusCode: 412);
            string SQL = @"insert into FAT_OBJETIVO_VENDEDOR
                                   (EMPRESA,
                                    REVENDA,
                                    VENDEDOR,
                                    ANO_MES,
                                    VAL_OBJETIVO,
                                    QTD_OBJETIVO,
                                    LUC_OBJETIVO,
                                    VAL_OBJETIVO_MO,
                                    LUC_OBJETIVO_VALOR,
                                    NOTA_DESEMPENHO,
                                    META_MENSAL_CONTATOS,
                                    META_VISITAS,
                                    VAL_TICKET_MEDIO) 
                                values 
                                    (:Empresa,
                                     :Revenda,
                                     :Vendedor,
                                     :AnoMes,
                                     :ValObjetivo,
                                     :QtdObjetivo,
                                     :LucObjetivo,
                                     :ValObjetivoMo,
                                     :LucObjetivoValor,
                                     :NotaDesempenho,
                                     :MetaMensalContatos,
                                     :MetaVisitas,
                                     :ValTicketMedio)";

            Conexao.GetInstance().Execute(SQL, model);
        }

        /// <summary>
        /// The row is found by the model's Empresa and Revenda plus the Vendedor and AnoMes
        /// arguments, while the SET part takes VENDEDOR and ANO_MES from the model. A target can
        /// therefore be moved to another salesperson or month when the arguments differ from the
        /// model.
        /// </summary>
        public void PutFatObjetivoVendedor(FatObjetivoVendedorModel model, int Vendedor, int AnoMes, int UsuarioSite)
        {
            if (!funcoesGerais.PermissaoFuncao(UsuarioSite, 522))
                throw new BeltaroException("Usuario não possui permissão para executar a função 522", httpStatusCode: 412);
            string SQL = $@"update FAT_OBJETIVO_VENDEDOR set
                                    VENDEDOR = :Vendedor,
                                    ANO_MES = :AnoMes,
                                    VAL_OBJETIVO = :ValObjetivo,
                                    QTD_OBJETIVO = :QtdObjetivo,
                                    LUC_OBJETIVO = :LucObjetivo,
                                    VAL_OBJETIVO_MO = :ValObjetivoMo,
                                    LUC_OBJETIVO_VALOR = :LucObjetivoValor,
                                    NOTA_DESEMPENHO = :NotaDesempenho,
                                    META_MENSAL_CONTATOS = :MetaMensalContatos,
                                    META_VISITAS = :MetaVisitas,
                                    VAL_TICKET_MEDIO = :ValTicketMedio
                                where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and VENDEDOR = {Vendedor} and ANO_MES = {AnoMes}";

            Conexao.GetInstance().Execute(SQL, model);
        }

        /// <summary>
        /// Deletes by the full four-part key after the same permission check as insert and update.
        /// </summary>
        public void DeleteFatObjetivoVendedor(int Empresa, int Revenda, int Vendedor, int AnoMes, int UsuarioSite)
        {
            if (!funcoesGerais.PermissaoFuncao(UsuarioSite, 522))
                throw new BeltaroException("Usuario não possui permissão para executar a função 522", httpStatusCode: 412);
            string SQL = $@"delete from FAT_OBJETIVO_VENDEDOR 
                                where EMPRESA = {Empresa} and REVENDA = {Revenda} and VENDEDOR = {Vendedor} and ANO_MES = {AnoMes}";

            Conexao.GetInstance().ManipulasiData(SQL);
        }

        /// <summary>
        /// Returns true when a row exists for the full key, judged by Obter returning a non-null
        /// model.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Vendedor, int AnoMes)
        {
            string SQL = GetSelectString() +
                        @$" where EMPRESA = {Empresa} and REVENDA = {Revenda} and VENDEDOR = {Vendedor} and ANO_MES = {AnoMes}";

            return Conexao.GetInstance().Obter<FatObjetivoVendedorModel>(SQL) != null;
        }
    }
}
