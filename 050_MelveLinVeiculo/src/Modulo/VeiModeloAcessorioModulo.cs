/*
 * Maintains VEI_MODELO_ACESSORIO, which links an accessory to a vehicle model within a company,
 * with list, insert, update and delete operations. Every query reuses GetSelectString for its
 * column list. Each successful write is followed by a GravaLogAlteracao call on the shared
 * FuncoesGerais instance. Update and delete first read the current row by its full key, so the log
 * receives the values as they were before the change.
 */
#region USING
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
#endregion

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModeloAcessorioModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new();

        /// <summary>
        /// Returns every link of the company, ordered by accessory and then by model.
        /// </summary>
        public List<VeiModeloAcessorioModel> GetVeiModeloAcessorio(int Empresa)
        {
            string sql = GetSelectString() + " where EMPRESA = :Empresa ORDER BY ACESSORIO,MODELO";
            var candidateson = DbContext.ObterLista<VeiModeloAcessorioModel>(sql, new { Empresa });
            return candidateson;

        }

        /// <summary>
        /// The column aliases match the model's property names, so rows map onto
        /// VeiModeloAcessorioModel. The trailing space lets a WHERE clause be appended directly.
        /// </summary>
        private static string GetSelectString() => @"SELECT 
                        EMPRESA as Empresa,
                        ACESSORIO as Acessorio,
                        MODELO as Modelo
                     FROM VEI_MODELO_ACESSORIO ";

        public string PostVeiModeloAcessorio(VeiModeloAcessorioModel model)
        {
            var strSql = @"insert into VEI_MODELO_ACESSORIO 
                                (EMPRESA, ACESSORIO, MODELO)
                            values
                                (:Empresa, :Acessorio, :Modelo)";

            DbContext.Execute(strSql, model);
            // The log key joins company, accessory and model with dashes: company 3, accessory
            // "TAPETE" and model "M1" give "3-TAPETE-M1". The inserted model is passed as both the
            // old and the new value.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_MODELO_ACESSORIO", $"{model.Empresa}-{model.Acessorio}-{model.Modelo}", model, model);
            return "Gravação realizada com sucesso";
        }

        /// <summary>
        /// Acessorio and Modelo are the row's current key values. The model argument carries the
        /// new accessory and model, and its Empresa selects the company, which is never changed.
        /// </summary>
        public string PutVeiModeloAcessorio(VeiModeloAcessorioModel model, string Acessorio, string Modelo)
        {
            var modelOld = DbContext.Obter<VeiModeloAcessorioModel>(GetSelectString() +
                   " where ACESSORIO = :Acessorio AND EMPRESA = :Empresa AND MODELO = :Modelo ", new
                   {
                       Acessorio,
                       model.Empresa,
                       Modelo
                   });

            var strSql = @"update VEI_MODELO_ACESSORIO set
                                 ACESSORIO = :Acessorio,
                                 MODELO = :Modelo
                            where
                                 EMPRESA = :Empresa and
                                 ACESSORIO = :acessorioOriginal and
                                 MODELO = :modeloOriginal ";


            // acessorioOriginal and modeloOriginal keep the current key apart from the new values,
            // which are bound under :Acessorio and :Modelo.
            var rows = DbContext.Execute(strSql, new
            {
                model.Acessorio,
                model.Modelo,
                model.Empresa,
                acessorioOriginal = Acessorio,
                modeloOriginal = Modelo
            });
            // When no row matched, status 412 is thrown and no log entry is written.
            if (rows > 0)
            {
                _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_MODELO_ACESSORIO", $"{model.Empresa}-{model.Acessorio}-{model.Modelo}", modelOld, model);
                return "Alteração Realizada com Sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
            }
        }

        public string DeleteVeiModeloAcessorio(int Empresa, string Acessorio, string Modelo)
        {
            // The row is read before the delete so the log can record the values being removed.
            var modelOld = DbContext.Obter<VeiModeloAcessorioModel>(GetSelectString() +
                   " where ACESSORIO = :Acessorio AND EMPRESA = :Empresa AND MODELO = :Modelo ", new
                   {
                       Acessorio,
                       Empresa,
                       Modelo
                   });
            var strSql = @"delete from VEI_MODELO_ACESSORIO 
                             where
                                 EMPRESA = :Empresa and
                                 ACESSORIO = :Acessorio and
                                 MODELO = :Modelo ";

            DbContext.Execute(strSql, new
            {
                Empresa,
                Acessorio,
                Modelo
            });

            _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_MODELO_ACESSORIO", $"{Empresa}-{Acessorio}-{Modelo}", modelOld, modelOld);
            return "Exclusão Realizada com Sucesso";
        }
    }
}
