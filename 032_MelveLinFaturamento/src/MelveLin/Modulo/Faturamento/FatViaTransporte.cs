/*
 * Keeps the FAT_VIA_TRANSPORTE table of transport modes, where each row holds a numeric code, a
 * description, a modal code and a type code. The two static methods build SQL by splicing values
 * into the text, doubling single quotes in the description, and run it through the Conexao
 * singleton. ObterViaTransporte reuses GravaDefault to create a RODOVIARIO mode when no such mode
 * exists. The instance methods run colon-bound parameter queries through the DbContext given to
 * the constructor, optionally inside a caller's transaction. They report writes as Portuguese
 * message strings.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Modulo.Faturamento
{
    public class FatViaTransporte : BaseModulo
    {
        public FatViaTransporte() : this(null) { }

        public FatViaTransporte(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Replaces one mode row by deleting the row that matches all four values and then
        /// inserting those same values. Either statement failing makes it return false instead of
        /// throwing.
        /// </summary>
        public static bool GravaDefault(int via_transporte, string descricao_via_transporte, int cod_modal_anp, int tipo_via_transporte_di)
        {
            try
            {
                // Doubling each quote keeps a description like D'AGUA inside its SQL literal as
                // 'D''AGUA'. A null description stays null here and interpolates as an empty
                // literal ''.
                string descricao = descricao_via_transporte?.Replace("'", "''");

                // The delete filters on all four values, which the insert below also writes, so a
                // second call with the same values replaces the row it inserted earlier.
                string SQL = $"DELETE FROM FAT_VIA_TRANSPORTE WHERE VIA_TRANSPORTE = {via_transporte} " +
                            $"AND DES_VIA_TRANSPORTE = '{descricao}' " +
                            $"AND COD_MODAL_ANP = {cod_modal_anp} " +
                            $"AND TIPO_VIA_TRANSPORTE_DI = {tipo_via_transporte_di}";

                Conexao.GetInstance().ManipulasiData(SQL);

                SQL = $"INSERT INTO FAT_VIA_TRANSPORTE (VIA_TRANSPORTE, DES_VIA_TRANSPORTE, COD_MODAL_ANP, TIPO_VIA_TRANSPORTE_DI)" +
                    $"VALUES ({via_transporte}, '{descricao}', {cod_modal_anp}, {tipo_via_transporte_di})";

                Conexao.GetInstance().ManipulasiData(SQL);

                return true;

            }
            catch
            {
                // Any exception from the delete or the insert ends here and reaches the caller
                // only as false, even when the delete has already run.
                return false;
            }
        }

        /// <summary>
        /// Looks up a mode by code, description and type code. It returns the stored description of
        /// the first matching row, or an empty string when none matches. Query errors are not
        /// caught here.
        /// </summary>
        public static string ObterDefault(int via_transporte, string descricao_via_transporte, int cod_modal_anp, int tipo_via_transporte)
        {
            // Uses the same quote doubling as GravaDefault, so a description written there is
            // compared as the same text here.
            string descricao = descricao_via_transporte?.Replace("'", "''");

            string SQL = $"SELECT VIA_TRANSPORTE, DES_VIA_TRANSPORTE, TIPO_VIA_TRANSPORTE_DI FROM FAT_VIA_TRANSPORTE " +
                            $"WHERE VIA_TRANSPORTE = {via_transporte} " +
                            $"AND DES_VIA_TRANSPORTE = '{descricao}' " +
                            $"AND TIPO_VIA_TRANSPORTE_DI = {tipo_via_transporte}";

            DataSet dataSet = Conexao.GetInstance().GetData(SQL);

            // Only the first row is read when several rows match.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                return dataSet.Tables[0]?.Rows[0]["DES_VIA_TRANSPORTE"]?.ToString() ?? "";
            }

            return "";
        }

        #region :: Novos Métodos do CRUD :: 

        /// <summary>
        /// Returns the code of a mode whose description starts with ROD, and creates a RODOVIARIO
        /// row when the table has none.
        /// </summary>
        public int ObterViaTransporte()
        {
            int viaTransporte = 0;
            // Takes the lowest matching code. For example, with rows 3 RODOVIARIO and 8
            // RODO-FERROVIARIO, the result is 3.
            string sql = @"select min(fvt.VIA_TRANSPORTE)
                             from FAT_VIA_TRANSPORTE fvt
                            where fvt.DES_VIA_TRANSPORTE like 'ROD%'";

            viaTransporte = this.DbContext.ExecuteScalar<int>(sql);

            // A result of zero or less is treated as no ROD mode found.
            if (viaTransporte <= 0)
            {
                // The new code is the highest existing mode code plus one, so it does not collide
                // with a mode of another kind.
                viaTransporte = this.DbContext.ExecuteScalar<int>(@"select coalesce(max(fvt.VIA_TRANSPORTE), 0)
                                                                      from FAT_VIA_TRANSPORTE fvt") + 1;
                // Writes description RODOVIARIO, modal code 0 and type code 7 through the static
                // Conexao path rather than this DbContext, and a failed write turns the result
                // into 0. For example, with codes 1, 2 and 5 and none starting with ROD, code 6 is
                // created, and later calls then find it through the ROD filter.
                viaTransporte = GravaDefault(viaTransporte, "RODOVIARIO", 0, 7) ? viaTransporte : 0;
            }

            return viaTransporte;
        }

        /// <summary>
        /// Returns every mode row. The aliases give the columns the model's property names, and the
        /// empty anonymous object means the query has no parameters.
        /// </summary>
        public List<DTO.Models.Faturamento.FatViaTransporteModel> ObterListaFatViaTransporte(IDbTransaction transaction = null)
        {
            string sql = @" select VIA_TRANSPORTE ViaTransporte,
                                   DES_VIA_TRANSPORTE DesViaTransporte,
                                   COD_MODAL_ANP CodModalAnp,
                                   TIPO_VIA_TRANSPORTE_DI TipoViaTransporteDi
                              from FAT_VIA_TRANSPORTE ";

            return this.DbContext.ObterLista<DTO.Models.Faturamento.FatViaTransporteModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Fetches rows by code only. :ViaTransporte comes from the ViaTransporte value of
        /// identificadorRegistro, so that key is the only value it needs.
        /// </summary>
        public DTO.Models.Faturamento.FatViaTransporteModel ObterRegistroFatViaTransporte(DTO.Models.Faturamento.FatViaTransporteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @" select VIA_TRANSPORTE ViaTransporte,
                                   DES_VIA_TRANSPORTE DesViaTransporte,
                                   COD_MODAL_ANP CodModalAnp,
                                   TIPO_VIA_TRANSPORTE_DI TipoViaTransporteDi
                              from FAT_VIA_TRANSPORTE 
                             where VIA_TRANSPORTE = :ViaTransporte ";

            return this.DbContext.Obter<DTO.Models.Faturamento.FatViaTransporteModel>(sql, identificadorRegistro, transaction);
        }

        public string CriaRegistroFatViaTransporte(DTO.Models.Faturamento.FatViaTransporteModel registro, IDbTransaction transaction = null)
        {
            string sql = @" insert into FAT_VIA_TRANSPORTE (VIA_TRANSPORTE,
                                                            DES_VIA_TRANSPORTE,
                                                            COD_MODAL_ANP,
                                                            TIPO_VIA_TRANSPORTE_DI)
                                                   values (:ViaTransporte,
                                                           :DesViaTransporte,
                                                           :CodModalAnp,
                                                           :TipoViaTransporteDi) ";

            // Execute's affected row count decides the message: zero gives "Nenhum registro foi
            // gravado". Database errors are not caught here and reach the caller.
            if (this.DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Can change the code itself. The parameter object is built from both registro and
        /// identificadorRegistro, and the WHERE uses :OriginalViaTransporte, so the row is found by
        /// its old code while every column, code included, takes the new values.
        /// </summary>
        public string AlteraRegistroFatViaTransporte(DTO.Models.Faturamento.FatViaTransporteModel registro, DTO.Models.Faturamento.FatViaTransporteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @" update FAT_VIA_TRANSPORTE
                               set VIA_TRANSPORTE = :ViaTransporte,
                                   DES_VIA_TRANSPORTE = :DesViaTransporte,
                                   COD_MODAL_ANP = :CodModalAnp,
                                   TIPO_VIA_TRANSPORTE_DI = :TipoViaTransporteDi
                             where VIA_TRANSPORTE = :OriginalViaTransporte ";
            try
            {
                if (this.DbContext.Execute(sql, new DTO.Models.Faturamento.FatViaTransporteUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any failure, such as a foreign key blocking the change of code, is rethrown as
                // BeltaroException with 412 and the full text of the original exception appended.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'FAT_VIA_TRANSPORTE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        public string ExcluiRegistroFatViaTransporte(int ViaTransporte, IDbTransaction transaction = null)
        {
            string sql = @" delete FROM FAT_VIA_TRANSPORTE
                             where VIA_TRANSPORTE = :ViaTransporte ";
            try
            {
                // A model is built only to carry the code as the :ViaTransporte parameter.
                int CountRegistros = this.DbContext.Execute(sql, new DTO.Models.Faturamento.FatViaTransporteModel()
                {
                    ViaTransporte = ViaTransporte
                }, transaction);

                if (CountRegistros > 0)
                {
                    // Every row with that code is removed and their count is reported, for example
                    // "1 registro(s) excluído(s) com sucesso".
                    return CountRegistros.ToString() + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                // Errors are wrapped as in the update, here through the three-argument constructor
                // and without the table-in-use hint.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'FAT_VIA_TRANSPORTE'." + ex.ToString(), null, 412);
            }
        }

        #endregion

    }
}
