/*
 * Reads and writes rows of FAT_ICMS_SIMPLES_NACIONAL, which hold one PCT_ICMS value per EMPRESA,
 * REVENDA, ANO and MES. Each method builds its SQL text and runs it on the object returned by
 * Conexao.GetInstance(). The select methods share GetSelectString, whose aliases map columns onto
 * FatIcmsSimplesNacionalModel. VerificaBanco tells whether a row with a given four-part key
 * already exists.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatIcmsSimplesNacionalModulo
    {
        /// <summary>
        /// Returns the rows of every period for one EMPRESA and REVENDA, in no set order. The two
        /// values go straight into the WHERE text, while insert and update bind ':' parameters from
        /// the model.
        /// </summary>
        public List<FatIcmsSimplesNacionalModel> GetFatMntPctICMSSimplesNacional(int Empresa, int Revenda)
        {
            string sql = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda}";

            var result = Conexao.GetInstance().ObterLista<FatIcmsSimplesNacionalModel>(sql);

            return result;
        }

        /// <summary>
        /// Each alias matches a model property name, which is how a row maps onto the model. The
        /// trailing space keeps callers' appended clauses apart from the table name.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select
                        EMPRESA as Empresa,  
                        REVENDA as Revenda,
                        ANO as Ano,
                        MES as Mes,
                        PCT_ICMS as PctIcms
                    from FAT_ICMS_SIMPLES_NACIONAL ";
        }

        public void PostFatMntPctICMSSimplesNacional(FatIcmsSimplesNacionalModel model)
        {
            string sql = @"insert into FAT_ICMS_SIMPLES_NACIONAL 
                                    (EMPRESA, REVENDA, ANO, MES, PCT_ICMS)
                                values
                                    (:Empresa, :Revenda, :Ano, :Mes, :PctIcms)";

            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Ano and Mes find the stored row, while model.Ano and model.Mes supply the new values, so
        /// one call can move a row to another period. EMPRESA and REVENDA come from the model and
        /// are only used to match.
        /// </summary>
        public void PutFatMntPctICMSSimplesNacional(FatIcmsSimplesNacionalModel model, int Ano, int Mes)
        {
            string sql = $@"update FAT_ICMS_SIMPLES_NACIONAL set
                                    ANO = :Ano,
                                    MES = :Mes,
                                    PCT_ICMS = :PctIcms
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    ANO = {Ano} and
                                    MES = {Mes}";

            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// There is no model to bind here, so all four key values are placed in the text and the
        /// statement runs through ManipulasiData.
        /// </summary>
        public void DeleteFatMntPctICMSSimplesNacional(int Empresa, int Revenda, int Ano, int Mes)
        {
            string sql = $@"Delete from FAT_ICMS_SIMPLES_NACIONAL where EMPRESA = {Empresa}
                                                                    and REVENDA = {Revenda} 
                                                                    and ANO = {Ano}
                                                                    and MES = {Mes}";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        public bool VerificaBanco(int Empresa, int Revenda, int Ano, int Mes)
        {
            string sql = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and ANO = {Ano} and MES = {Mes} ";

            // Obter returns null when no row matches, which becomes false.
            var mntUsuario = Conexao.GetInstance().Obter<FatIcmsSimplesNacionalModel>(sql);

            return mntUsuario is not null;
        }
    }
}
