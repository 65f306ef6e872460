/*
 * Stores the substitution-tax rows of a fiscal printer's Z reduction, keyed by company, revenda,
 * printer, reduction date and fiscal operation code, in FAT_IMP_FISCAL_REDZ_ST. Every insert,
 * update and delete is followed by AtualizaSubstTributaria. That method re-sums VAL_ST for the
 * same printer and date and writes the total into SUBST_TRIBUTARIA of FAT_IMP_FISCAL_REDUCAOZ, so
 * the header total tracks the detail rows. VerificaBanco lets callers test whether a full key
 * already exists before posting.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using static MelveLin.Utils.Conexao;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatImpFiscalRedzStModulo : BaseModulo
    {

        /// <summary>
        /// Returns every fiscal-code row of one printer's reduction on one date. The date is
        /// compared as day/month/year text.
        /// </summary>
        public List<FatImpFiscalRedzStModel> GetFatImpFiscalRedzSt(int Empresa, int Revenda, int Impressora, DateTime DtaReducao)
        {
            var dtaReducaoStr = DtaReducao.ToString("dd/MM/yyyy");

            var sql = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora} and DTA_REDUCAO = '{dtaReducaoStr}'";

            return Conexao.GetInstance().ObterLista<FatImpFiscalRedzStModel>(sql);
        }

        private static string GetSelectString()
        {
            return @"select 
                           EMPRESA as Empresa,
                           REVENDA as Revenda,
                           IMPRESSORA as Impressora,
                           DTA_REDUCAO as DtaReducao,
                           CODFISCAL_OPERACAO_ST as CodfiscalOperacaoSt,
                           VAL_ST as ValSt
                       from FAT_IMP_FISCAL_REDZ_ST ";
        }
        /// <summary>
        /// Inserts one row. The reduction date is spliced into the SQL as day/month/year text,
        /// while the other columns bind from the model's properties of the same names.
        /// </summary>
        public void PostFatImpFiscalRedzSt(FatImpFiscalRedzStModel model)
        {
            var dataReducao = model.DtaReducao.ToString("dd/MM/yyyy");

            var sql = @"insert into FAT_IMP_FISCAL_REDZ_ST 
                                    (EMPRESA, 
                                     REVENDA, 
                                     IMPRESSORA, 
                                     DTA_REDUCAO, 
                                     CODFISCAL_OPERACAO_ST, 
                                     VAL_ST)
                                values
                                    (:Empresa, :Revenda, :Impressora, '" + dataReducao + @"', :CodfiscalOperacaoSt, :ValSt)";
            GetInstance().Execute(sql, model);

            // Runs after the insert so the new VAL_ST is included in the recalculated header
            // total.
            AtualizaSubstTributaria(model.Empresa, model.Revenda, model.Impressora, model.DtaReducao);
        }

        /// <summary>
        /// CodfiscalOperacaoSt is the row's current fiscal code and selects the row, while the
        /// model's CodfiscalOperacaoSt and ValSt are the new values. This lets the code itself be
        /// changed. For example, with argument 5102 and model code 5405, the row with code 5102
        /// becomes 5405.
        /// </summary>
        public void PutFatImpFiscalRedzSt(FatImpFiscalRedzStModel model, int CodfiscalOperacaoSt)
        {

            var dataReducao = model.DtaReducao.ToString("dd/MM/yyyy");
            var sql = @$"update FAT_IMP_FISCAL_REDZ_ST set
                                     CODFISCAL_OPERACAO_ST = :CodfiscalOperacaoSt, 
                                     VAL_ST = :ValSt
                                where
                                    EMPRESA = {model.Empresa} and
                                    REVENDA = {model.Revenda} and
                                    IMPRESSORA = {model.Impressora} and
                                    DTA_REDUCAO = '{dataReducao}' and
                                    CODFISCAL_OPERACAO_ST = {CodfiscalOperacaoSt}";
            GetInstance().Execute(sql, model);

            AtualizaSubstTributaria(model.Empresa, model.Revenda, model.Impressora, model.DtaReducao);
        }

        /// <summary>
        /// Removes one row by its full key, then recalculates the header total from the rows that
        /// remain.
        /// </summary>
        public void DeleteFatImpFiscalRedzSt(int Empresa, int Revenda, int Impressora, DateTime DtaReducao, int CodfiscalOperacaoSt)
        {
            var dataReducao = DtaReducao.ToString("dd/MM/yyyy");

            var sql = $@"delete from FAT_IMP_FISCAL_REDZ_ST 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    IMPRESSORA = {Impressora} and
                                    DTA_REDUCAO = '{dataReducao}' and
                                    CODFISCAL_OPERACAO_ST = {CodfiscalOperacaoSt}";
            GetInstance().ManipulasiData(sql);

            AtualizaSubstTributaria(Empresa, Revenda, Impressora, DtaReducao);
        }

        /// <summary>
        /// Recomputes the reduction's substitution-tax total and writes it to
        /// FAT_IMP_FISCAL_REDUCAOZ. For example, with VAL_ST values 10.5, null and 4.5, the total
        /// is 15, because COALESCE counts null as 0.
        /// </summary>
        public void AtualizaSubstTributaria(int empresa, int revenda, int impressora, DateTime dtaReducao)
        {
            // Drops the time of day so the bound date parameter carries only the calendar date.
            dtaReducao = dtaReducao.Date;

            var sql = @"SELECT SUM(COALESCE(VAL_ST, 0)) as Total FROM FAT_IMP_FISCAL_REDZ_ST where
                                    EMPRESA = :empresa and 
                                    REVENDA = :revenda and
                                    IMPRESSORA = :impressora and
                                    DTA_REDUCAO = :dtaReducao ";

            var totalSubstTributaria = DbContext.ObterScalar<double>(sql, new { empresa, revenda, impressora, dtaReducao });

            // Updates the header row with the same four key values that were used for the sum.
            sql = @"UPDATE FAT_IMP_FISCAL_REDUCAOZ SET SUBST_TRIBUTARIA = :totalSubstTributaria WHERE EMPRESA = :empresa and REVENDA = :revenda and IMPRESSORA = :impressora and DTA_REDUCAO = :dtaReducao ";

            DbContext.Execute(sql, new { empresa, revenda, impressora, dtaReducao, totalSubstTributaria });
        }

        /// <summary>
        /// True when a row with this exact key, including the fiscal operation code, already
        /// exists.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Impressora, DateTime DtaReducao, int CodfiscalOperacaoSt)
        {
            var dataReducao = DtaReducao.ToString("dd/MM/yyyy");

            var sql = GetSelectString() + @$" where EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora} and DTA_REDUCAO = '{dataReducao}' and CODFISCAL_OPERACAO_ST = {CodfiscalOperacaoSt}";

            return GetInstance().Obter<FatImpFiscalRedzStModel>(sql) != null;
        }

    }
}
