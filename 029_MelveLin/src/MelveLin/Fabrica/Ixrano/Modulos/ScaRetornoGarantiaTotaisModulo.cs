using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// ScaRetornoGarantiaTotais, Modulo (Módulo) responsável pelas ações de banco de dados para
    /// o registro 'ScaRetornoGarantiaTotaisModel' (Tabela SCA_RETORNO_GARANTIA_TOTAIS)
    /// </summary>
    public class ScaRetornoGarantiaTotaisModulo : BaseModulo
    {
        /// <summary>
        /// Construtor padrão para criar instancias de 'ScaRetornoGarantiaTotais'
        /// </summary>
        public ScaRetornoGarantiaTotaisModulo() : this(default) { }

        /// <summary>
        /// Construtor que recebe conexão 'DbContext' para uso interno (em transaction)
        /// </summary>
        /// <param name="dbContext"></param>
        public ScaRetornoGarantiaTotaisModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Retorna IEnumerable de todos os registros na tabela 'SCA_RETORNO_GARANTIA_TOTAIS'
        /// </summary>
        public List<ScaRetornoGarantiaTotaisModel> ObterListaScaRetornoGarantiaTotais(System.Data.IDbTransaction transaction = null)
        {
            // The aliases must match the property names of ScaRetornoGarantiaTotaisModel for the
            // mapping to work. The query returns every total for every return, with no filter or
            // ordering.
            string sql = @"SELECT 
						ID_RETORNO_GARANTIA_TOTAIS IdRetornoGarantiaTotais,
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						TIPO_CUSTO_PECA TipoCustoPeca,
						VLR_TOTAL_RECL_PECA VlrTotalReclPeca,
						VLR_TOTAL_APROVADA_PECA VlrTotalAprovadaPeca
					FROM SCA_RETORNO_GARANTIA_TOTAIS";

            // The query has no placeholders, so an empty anonymous object is passed as the
            // parameter set.
            return DbContext.ObterLista<ScaRetornoGarantiaTotaisModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Obtem registro da tabela 'SCA_RETORNO_GARANTIA_TOTAIS' baseado no modelo recebido
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        public ScaRetornoGarantiaTotaisModel ObterRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // The lookup uses only ID_RETORNO_GARANTIA_TOTAIS, which is bound by name from
            // identificadorRegistro.
            string sql = @"SELECT 
						ID_RETORNO_GARANTIA_TOTAIS IdRetornoGarantiaTotais,
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						TIPO_CUSTO_PECA TipoCustoPeca,
						VLR_TOTAL_RECL_PECA VlrTotalReclPeca,
						VLR_TOTAL_APROVADA_PECA VlrTotalAprovadaPeca
					FROM SCA_RETORNO_GARANTIA_TOTAIS 
					WHERE 
						ID_RETORNO_GARANTIA_TOTAIS = :IdRetornoGarantiaTotais";

            return DbContext.Obter<ScaRetornoGarantiaTotaisModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Cria registro na tabela 'SCA_RETORNO_GARANTIA_TOTAIS'
        /// </summary>
        /// <param name="registro"></param>
        public string CriaRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisModel registro, System.Data.IDbTransaction transaction = null)
        {
            // Both ids come from the caller: the total's own id, and IdRetornoGarantia, the return
            // it belongs to. No id is generated here.
            string sql = @"INSERT INTO SCA_RETORNO_GARANTIA_TOTAIS (
					ID_RETORNO_GARANTIA_TOTAIS,
					ID_RETORNO_GARANTIA,
					TIPO_CUSTO_PECA,
					VLR_TOTAL_RECL_PECA,
					VLR_TOTAL_APROVADA_PECA)
					VALUES (
					:IdRetornoGarantiaTotais,
					:IdRetornoGarantia,
					:TipoCustoPeca,
					:VlrTotalReclPeca,
					:VlrTotalAprovadaPeca)";

            // This call is not wrapped in try/catch, so a database error reaches the caller as the
            // original exception.
            int linhasAfetadas = DbContext.Execute(sql, registro, transaction);

            // Zero affected rows is reported as a message, not as an exception.
            if (linhasAfetadas > 0)
            {
                return $"Registro gravado com sucesso";
            }

            return $"Nenhum registro foi gravado";
        }

        /// <summary>
        /// Atualiza registro na tabela 'SCA_RETORNO_GARANTIA_TOTAIS'
        /// </summary>
        /// <param name="registro"></param>
        public string AlteraRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisModel registro, ScaRetornoGarantiaTotaisBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // The SET list can change the total's id and move it to another return. The row is
            // located by ':OriginalIdRetornoGarantiaTotais', which comes from
            // identificadorRegistro.
            string sql = @"UPDATE SCA_RETORNO_GARANTIA_TOTAIS SET 
						ID_RETORNO_GARANTIA_TOTAIS = :IdRetornoGarantiaTotais,
						ID_RETORNO_GARANTIA = :IdRetornoGarantia,
						TIPO_CUSTO_PECA = :TipoCustoPeca,
						VLR_TOTAL_RECL_PECA = :VlrTotalReclPeca,
						VLR_TOTAL_APROVADA_PECA = :VlrTotalAprovadaPeca
					WHERE
						ID_RETORNO_GARANTIA_TOTAIS = :OriginalIdRetornoGarantiaTotais";

            try
            {
                // ScaRetornoGarantiaTotaisUpdateModel supplies the new values and the original id
                // as separate parameters.
                int linhasAfetadas = DbContext.Execute(sql, new ScaRetornoGarantiaTotaisUpdateModel(registro, identificadorRegistro), transaction);

                if (linhasAfetadas > 0)
                {
                    return $"Registro atualizado com sucesso";
                }

                return $"Nenhum registro foi atualizado";
            }
            catch (Exception exc)
            {
                // Every failure is rethrown as BeltaroException with code 412, with the full
                // original exception text appended.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_RETORNO_GARANTIA_TOTAIS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exc.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Remove registro na tabela 'SCA_RETORNO_GARANTIA_TOTAIS' baseado no código
        /// </summary>
        /// <param name="IdRetornoGarantiaTotais"></param>
        public string ExcluiRegistroScaRetornoGarantiaTotais(long IdRetornoGarantiaTotais, System.Data.IDbTransaction transaction = null)
        {
            string sql = "DELETE FROM SCA_RETORNO_GARANTIA_TOTAIS WHERE ID_RETORNO_GARANTIA_TOTAIS = :IdRetornoGarantiaTotais";

            try
            {
                // A model holding only the id is built so that the ':IdRetornoGarantiaTotais'
                // placeholder binds by name.
                int linhasAfetadas = DbContext.Execute(sql, new ScaRetornoGarantiaTotaisModel { IdRetornoGarantiaTotais = IdRetornoGarantiaTotais }, transaction);

                if (linhasAfetadas > 0)
                {
                    return linhasAfetadas + " registro(s) excluído(s) com sucesso";
                }

                return $"Nenhum registro foi excluído.";
            }
            catch (Exception exc)
            {
                // Failures are rethrown as BeltaroException with code 412 and the original
                // exception text appended.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_RETORNO_GARANTIA_TOTAIS'." + exc.ToString(), null, 412, "", null);
            }
        }

        /// <summary>
        /// Verifica existencia de registro na tabela 'SCA_RETORNO_GARANTIA_TOTAIS' baseado no código
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        public ScaRetornoGarantiaTotaisBaseModel ObterIdGarantiaTotaisScaRetornoGarantiaTotais(ScaRetornoGarantiaItensBuscaTotaisRequest identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Only the id column is selected, so every other property of the returned object keeps
            // its default value. The row is found by the pair of parent return id and part-cost
            // type.
            string sql = @"SELECT 
						ID_RETORNO_GARANTIA_TOTAIS IdRetornoGarantiaTotais
					FROM SCA_RETORNO_GARANTIA_TOTAIS 
					WHERE 
						ID_RETORNO_GARANTIA = :IdRetornoGarantia AND TIPO_CUSTO_PECA = :TipoCustoPeca";

            // The result is read as ScaRetornoGarantiaTotaisModel but returned as the base-model
            // type. Callers should use only IdRetornoGarantiaTotais from it.
            return DbContext.Obter<ScaRetornoGarantiaTotaisModel>(sql, identificadorRegistro, transaction);
        }
    }
}
