/*
 * Manages FAT_IMP_FISCAL_BASE, one row per IMPRESSORA, DTA_REDUCAO and POSICAO_IMPRESSORA holding
 * BASE_IMPOSTO and VAL_IMPOSTO. Its central rule is that each position listed in
 * FAT_IMP_FISCAL_ALIQUOTA for a printer gets a base row for a date. Both GetFatImpFiscalBase and
 * PostFatImpFiscalBaseAliquotasFixas read those positions through FuncoesGerais.BuscaParametros
 * and insert zero-valued rows for the missing ones. Dates are written into the SQL as dd/MM/yyyy
 * text, except in PostFatImpFiscalBase, which binds a date truncated to the day. The helper object
 * and the DataSet are instance fields shared by the methods.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatImpFiscalBaseModulo
    {
        /// <summary>
        /// Returns the base rows for one printer and date after filling gaps. It loads the current
        /// rows and then the printer's positions from the rate table. For each position without a
        /// row it inserts one with zero base and zero tax, then queries again. Example: positions
        /// T1, T2 and T3 are configured and only T1 has a row, so two inserts run and three rows
        /// come back.
        /// </summary>
        public List<FatImpFiscalBaseModel> GetFatImpFiscalBase(int Empresa, int Revenda, int Impressora, System.DateTime DtaReducao)
        {
            // Only the day part of DtaReducao reaches the SQL. Any time of day on the argument is
            // dropped.
            string data = DtaReducao.ToString("dd/MM/yyyy");
            string sql = GetSelectString() + $@" where  EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora} and DTA_REDUCAO = '{data}'";

            var result = Conexao.GetInstance().ObterLista<FatImpFiscalBaseModel>(sql);
            DataSet ds = funcoes.BuscaParametros(new string[] {"POSICAO_IMPRESSORA"}, "FAT_IMP_FISCAL_ALIQUOTA",
                                                                                       new string[]
                                                                                       {
                                                                                           $" EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora}"
                                                                                       });
            // Reset after each position so that a match for one position does not suppress the
            // insert for the next.
            bool encontrou = false;
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                foreach (var fatImpFiscalBaseModel in result)
                {
                    // The match is exact string equality, so a position that differs only in case
                    // or spacing counts as missing and gets a new row.
                    if (row["POSICAO_IMPRESSORA"].ToString() == fatImpFiscalBaseModel.PosicaoImpressora)
                    {
                        encontrou = true;
                        break;
                    }
                }

                if (!encontrou)
                {
                    sql = $@"insert into FAT_IMP_FISCAL_BASE 
                                        (EMPRESA,
                                         REVENDA,
                                         IMPRESSORA,
                                         DTA_REDUCAO,
                                         POSICAO_IMPRESSORA,
                                         BASE_IMPOSTO,
                                         VAL_IMPOSTO)
                                    values 
                                        ({Empresa},
                                         {Revenda},
                                         {Impressora},
                                         '{data}',
                                         '{row["POSICAO_IMPRESSORA"].ToString().Replace("'", "''")}',
                                         0,
                                         0)";

                    // Each missing position costs one separate statement, all values inline.
                    Conexao.GetInstance().ManipulasiData(sql);
                }

                encontrou = false;
            }

            // Queries again instead of reusing result, so the returned list includes the rows just
            // inserted.
            sql = GetSelectString() + $@" where  EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora} and DTA_REDUCAO = '{data}'";

            return Conexao.GetInstance().ObterLista<FatImpFiscalBaseModel>(sql);
        }
        
        private static string GetSelectString()
        {
            return @"select 
                         EMPRESA as Empresa,
                         REVENDA as Revenda,
                         IMPRESSORA as Impressora,
                         DTA_REDUCAO as DtaReducao,
                         POSICAO_IMPRESSORA as PosicaoImpressora,
                         BASE_IMPOSTO as BaseImposto,
                         VAL_IMPOSTO as ValImposto
                     from FAT_IMP_FISCAL_BASE ";
        }

        public void PostFatImpFiscalBase(FatImpFiscalBaseModel model)
        {
            // Truncating to midnight stores no time part, matching the day-only text that the
            // other methods compare against.
            model.DtaReducao = model.DtaReducao.Date;
                                    
            string sql = @"insert into FAT_IMP_FISCAL_BASE 
                                        (EMPRESA,
                                         REVENDA,
                                         IMPRESSORA,
                                         DTA_REDUCAO,
                                         POSICAO_IMPRESSORA,
                                         BASE_IMPOSTO,
                                         VAL_IMPOSTO)
                                    values 
                                        (:Empresa,
                                         :Revenda,
                                         :Impressora,
                                         :DtaReducao,
                                         :PosicaoImpressora,
                                         :BaseImposto,
                                         :ValImposto)";

            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Performs the same gap filling as GetFatImpFiscalBase but returns nothing. Each position
        /// is checked with VerificaBanco, one query per position, and missing positions get
        /// zero-valued rows for the date. FatImpFiscalReducaoZModulo calls this right after
        /// inserting a reduction.
        /// </summary>
        public void PostFatImpFiscalBaseAliquotasFixas(int Empresa, int Revenda, int Impressora, System.DateTime DtaReducao)
        {
            string data = DtaReducao.ToString("dd/MM/yyyy");

            // The lookup result replaces whatever the dataSet field held before.
            dataSet = funcoes.BuscaParametros(new[] { "POSICAO_IMPRESSORA" }, "FAT_IMP_FISCAL_ALIQUOTA",
                                              new[]
                                              {
                                                  $" EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora}"
                                              });

            // With no configured positions the loop body never runs and nothing is inserted.
            for (int i = 0; dataSet.Tables[0].Rows.Count != i; i++)
            {
                string posicaoImpressora = dataSet.Tables[0].Rows[i]["POSICAO_IMPRESSORA"].ToString();

                if (!VerificaBanco(Empresa, Revenda, Impressora, DtaReducao, posicaoImpressora))
                {
                    string sql = $@"insert into FAT_IMP_FISCAL_BASE 
                                        (EMPRESA,
                                         REVENDA,
                                         IMPRESSORA,
                                         DTA_REDUCAO,
                                         POSICAO_IMPRESSORA,
                                         BASE_IMPOSTO,
                                         VAL_IMPOSTO)
                                    values 
                                        ({Empresa},
                                         {Revenda},
                                         {Impressora},
                                         '{data}',
                                         '{posicaoImpressora.Replace("'", "''")}',
                                         0,
                                         0)";

                    Conexao.GetInstance().ManipulasiData(sql);
                }
            }
        }

        /// <summary>
        /// Impressora, DtaReducao and PosicaoImpressora locate the stored row, while the model
        /// provides the new values. Because of that the printer, date and position can all change.
        /// The new date is written from model.DtaReducao as day-only text. EMPRESA and REVENDA are
        /// bound from the model and only matched.
        /// </summary>
        public void PutFatImpFiscalBase(FatImpFiscalBaseModel model, int Impressora, System.DateTime DtaReducao, string PosicaoImpressora)
        {
            string dataModel = model.DtaReducao.ToString("dd/MM/yyyy");
            string data = DtaReducao.ToString("dd/MM/yyyy");
            string sql = $@"update FAT_IMP_FISCAL_BASE set
                                        IMPRESSORA = :Impressora,
                                        DTA_REDUCAO = '{dataModel}',
                                        POSICAO_IMPRESSORA = :PosicaoImpressora,
                                        BASE_IMPOSTO = :BaseImposto,
                                        VAL_IMPOSTO = :ValImposto
                                   where
                                        EMPRESA = :Empresa and
                                        REVENDA = :Revenda and
                                        IMPRESSORA = {Impressora} and
                                        DTA_REDUCAO = '{data}' and
                                        POSICAO_IMPRESSORA = '{PosicaoImpressora?.Replace("'", "''")}'";

            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Deletes the rows matching all five key values, with the date compared as day-only text.
        /// </summary>
        public void DeleteFatImpFiscalBase(int Empresa, int Revenda, int Impressora, System.DateTime DtaReducao, string PosicaoImpressora)
        {
            string data = DtaReducao.ToString("dd/MM/yyyy");
            string sql = $@"delete from FAT_IMP_FISCAL_BASE 
                            where
                                EMPRESA = {Empresa} and
                                REVENDA = {Revenda} and
                                IMPRESSORA = {Impressora} and
                                DTA_REDUCAO = '{data}' and
                                POSICAO_IMPRESSORA = '{PosicaoImpressora?.Replace("'", "''")}'";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Returns true when a base row exists for the five values.
        /// PostFatImpFiscalBaseAliquotasFixas uses it to decide which positions still need a row.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Impressora, System.DateTime DtaReducao, string PosicaoImpressora)
        {
            string data = DtaReducao.ToString("dd/MM/yyyy");
            string sql = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and Impressora = {Impressora} and DTA_REDUCAO = '{data}' and POSICAO_IMPRESSORA = '{PosicaoImpressora?.Replace("'", "''")}'";

            var mntUsuario = Conexao.GetInstance().Obter<FatImpFiscalBaseModel>(sql);

            return mntUsuario is not null;
        }


        /// <summary>
        /// Used to read the printer positions from FAT_IMP_FISCAL_ALIQUOTA.
        /// </summary>
        private FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Overwritten on each PostFatImpFiscalBaseAliquotasFixas call. The empty DataSet it starts
        /// with is never read.
        /// </summary>
        private DataSet dataSet = new DataSet();
    }
}
