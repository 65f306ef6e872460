/*
 * Reads, inserts, updates and deletes rows of OFI_TIPO_SEGURO through the DbContext that
 * BaseModulo provides, and logs each write through FuncoesGerais. All reads share one select that
 * aliases the columns onto the model's property names. Update and delete load the current row
 * first, so the log gets the row as it stood before the change.
 */
#region Usings
using System.Linq;
using System.Collections.Generic;
using Dapper;
using System.Transactions;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
#endregion

namespace MelveLin.Oficina.Modulo
{
    public class OfiTipoSeguroModulo : BaseModulo
    {
        #region Propertys
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        #endregion

        public List<OfiTipoSeguroModel> GetTipoSeguro()
        {
            // Returns every row, ordered by the type key.
            return DbContext.ObterLista<OfiTipoSeguroModel>(GetSelectString() + " order by TIPO_SEGURO");
        }

        /// <summary>
        /// The aliases match OfiTipoSeguroModel's properties so the mapper fills them. The trailing
        /// space lets callers append "where" or "order by" directly.
        /// </summary>
        private static string GetSelectString()
        => @"select 
                        TIPO_SEGURO as TipoSeguro,
                        DES_TIPO_SEGURO as DesTipoSeguro
                    from OFI_TIPO_SEGURO ";



        public void PostTipoSeguro(OfiTipoSeguroModel model)
        {
            // Despite the "$", nothing is interpolated here: :TipoSeguro and :DesTipoSeguro are
            // bound from the model's properties.
            var sql = $@"insert into OFI_TIPO_SEGURO 
                                        (TIPO_SEGURO, DES_TIPO_SEGURO)
                                values
                                        (:TipoSeguro, :DesTipoSeguro)";

            DbContext.Execute(sql, model);
            // The log is written only after Execute returns, so a failed insert leaves no log
            // entry. The model is passed as both the before and after state.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "OFI_TIPO_SEGURO", model.TipoSeguro.ToString(), model, model);
        }


        public void PutTipoSeguro(OfiTipoSeguroModel model, int TipoSeguro)
        {
            // The row is keyed by the TipoSeguro parameter, not by model.TipoSeguro, because the
            // update may change the key itself. The log entry then uses the new key.
            var modelUpdate = DbContext.Obter<OfiTipoSeguroModel>(GetSelectString() + $" where TIPO_SEGURO = {TipoSeguro}");
            var sql = $@"update OFI_TIPO_SEGURO set
                                    TIPO_SEGURO = :TipoSeguro,
                                    DES_TIPO_SEGURO = :DesTipoSeguro
                                where
                                    TIPO_SEGURO = {TipoSeguro}";

            DbContext.Execute(sql, model);
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "OFI_TIPO_SEGURO", model.TipoSeguro.ToString(), modelUpdate, model);
        }



        public void DeleteTipoSeguro(int TipoSeguro)
        {
            // The deleted row is read first, and that single snapshot is logged as both the before
            // and after state.
            var modelUpdate = DbContext.Obter<OfiTipoSeguroModel>(GetSelectString() + $" where TIPO_SEGURO = {TipoSeguro}");
            var sql = $@"delete from OFI_TIPO_SEGURO 
                                where
                                    TIPO_SEGURO = {TipoSeguro}";

            DbContext.Execute(sql);
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "OFI_TIPO_SEGURO", TipoSeguro.ToString(), modelUpdate, modelUpdate);
        }

    }
}
