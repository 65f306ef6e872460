using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.VW.Modulo
{
    /// <summary>
    /// Keeps the per-vehicle notes shown on the vehicle website, each note identified by company,
    /// vehicle and timestamp.
    /// </summary>
    public class VwbVeicSitecarclickModulo : BaseModulo
    {
        #region Métodos de leitura

        /// <summary>
        /// Retorna os observações do carclick
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="veiculo">Chassi do veículo</param>
        /// <returns>Retorna as observações</returns>
        public List<ObservacaoCarClickModel> ConsultaObservacaoCarClick(int empresa, string veiculo)
        {
            // The left join keeps notes whose user is not found in ger_usuario, with Usuario and
            // Nome coming back null; Exibe turns the 'S' flag into "Sim" and anything else into
            // "Não".
            var sql = @"select 
							EMPRESA Empresa, 
							VEICULO Veiculo, 
							DATA_HORA DataHora,
							OBSERVACAO Observacao, 
							EXIBE_CARCLICK ExibeCarclick,
							g.USUARIO Usuario,
							g.NOME Nome,
							CASE EXIBE_CARCLICK when 'S' 
								  then 'Sim'
								  else 'Não' end Exibe
						from
							   VWB_VEIC_SITECARCLICK  
	   left outer join ger_usuario g on g.usuario = VWB_VEIC_SITECARCLICK.Usuario
						 WHERE EMPRESA = :empresa
						   AND VEICULO = :veiculo ";

            var argumentos = new
            {
                empresa,
                veiculo
            };

            return DbContext.ObterLista<ObservacaoCarClickModel>(sql, argumentos);
        }
        #endregion

        #region Métodos de escrita

        /// <summary>
        /// Criação de um novo registro na tabela global VWB_VEIC_SITECARCLICK
        /// </summary>
        /// <param name="registro">Registro com as informações que serão criadas na tabela</param>
        public void CriaRegistroVwbVeicSitecarclick(VwbVeicSitecarclickModel registro)
        {
            // DATA_HORA is part of the key used by update and delete, so a note without a
            // timestamp is stamped with the current local time before insert.
            if (!registro.DataHora.HasValue)
            {
                registro.DataHora = System.DateTime.Now;
            }
            var sql = @"INSERT INTO VWB_VEIC_SITECARCLICK (
					EMPRESA,
					VEICULO,
					DATA_HORA,
					USUARIO,
					OBSERVACAO,
					EXIBE_CARCLICK)
					VALUES (
					:Empresa,
					:Veiculo,
					:DataHora,
					:Usuario,
					:Observacao,
					:ExibeCarclick)";

            DbContext.Execute(sql, registro, ignoreLog: true, queryLog: false);
        }

        /// <summary>
        /// Altera um registro na tabela global VWB_VEIC_SITECARCLICK
        /// </summary>
        /// <param name="identificadorRegistro">Identifica qual registro será atualizado</param>
        /// <param name="registro">Alterações a serem realizadas no registro</param>
        public void AlteraRegistroVwbVeicSitecarclick(VwbVeicSitecarclickModel registro, VwbVeicSitecarclickBaseModel identificadorRegistro)
        {
            // The record is found by its original key values, so the key columns themselves are
            // never changed by this update.
            var sql = @"UPDATE VWB_VEIC_SITECARCLICK SET 
						USUARIO = :Usuario,
						OBSERVACAO = :Observacao,
						EXIBE_CARCLICK = :ExibeCarclick
					WHERE
						EMPRESA = :OriginalEmpresa
					AND VEICULO = :OriginalVeiculo
					AND DATA_HORA = :OriginalDataHora";

            var qtdUpdated = DbContext.Execute(sql, new VwbVeicSitecarclickUpdateModel(registro, identificadorRegistro), ignoreLog: true, queryLog: false);

            // No matching row, for example one already deleted or a different timestamp, is
            // reported as an error with code 412 instead of passing silently.
            if (qtdUpdated == 0)
                throw new ExceptionManager.BeltaroException("Nenhum registro foi atualizado", null, 412);
        }

        /// <summary>
        /// Exclui um registro na tabela global VWB_VEIC_SITECARCLICK com base em Empresa e sua PK
        /// </summary>
        /// <param name="identificadorRegistro">Informações de empresa e PK para exclusão do registro</param>
        public void ExcluiRegistroVwbVeicSitecarclick(VwbVeicSitecarclickBaseModel identificadorRegistro)
        {
            var sql = @"DELETE FROM VWB_VEIC_SITECARCLICK WHERE EMPRESA = :Empresa
					AND VEICULO = :Veiculo
					AND DATA_HORA = :DataHora";

            // Deleting a key that does not exist affects no rows and raises no error, unlike the
            // update.
            DbContext.Execute(sql, identificadorRegistro, ignoreLog: true, queryLog: false);
        }

        #endregion
    }
}
