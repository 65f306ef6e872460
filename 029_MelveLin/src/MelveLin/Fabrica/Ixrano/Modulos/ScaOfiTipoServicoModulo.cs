using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Classe de módulo de persistência das informações da tabela SCA_OFI_TIPO_SERVICO
    /// </summary>
    public class ScaOfiTipoServicoModulo : BaseModulo
    {
        /// <summary>
        /// Construtor sem parametros, repassa null para mais nova conexão do MelveLinDbContext
        /// </summary>
        public ScaOfiTipoServicoModulo() : this(null) { }

        /// <summary>
        /// Construtor recebendo um MelveLinDbContext como parametro
        /// que vai ser usado para todas as operações, sem criar uma nova conexão
        /// </summary>
        /// <param name="dbContext"></param>
        public ScaOfiTipoServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Obter lista de ScaOfiTipoServico
		/// </summary>
		/// <param name="transaction">Transação com banco de dados</param>
		/// <returns>Retorna uma lista de ScaOfiTipoServicoModel</returns>
		public List<ScaOfiTipoServicoModel> ObterListaScaOfiTipoServicoRevenda(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// The inner join drops any service type whose ID_TIPO_GARANTIA has no row in
			// SCA_CAD_TIPO_GARANTIA, so such mappings never appear in the lists or the lookup.
			string sql = @"SELECT 
						sots.EMPRESA Empresa,
						sots.REVENDA Revenda,
						sots.TIPO_SERVICO TipoServico,
						sots.ID_TIPO_GARANTIA IdTipoGarantia,
						sots.GOOD_WILL GoodWill,
						stg.COD_TIPO_GARANTIA CodTipoGarantia
					FROM SCA_OFI_TIPO_SERVICO sots
						JOIN SCA_CAD_TIPO_GARANTIA stg ON
							stg.ID_TIPO_GARANTIA = sots.ID_TIPO_GARANTIA
						 WHERE sots.EMPRESA = :empresa AND sots.REVENDA = :revenda";

			// Anonymous properties empresa and revenda bind to the lowercase :empresa and :revenda
			// placeholders.
			return DbContext.ObterLista<ScaOfiTipoServicoModel>(sql, new
			{
				empresa,
				revenda
			}, transaction);
		}
		/// <summary>
		/// Obter lista de ScaOfiTipoServico
		/// </summary>
		/// <param name="transaction">Transação com banco de dados</param>
		/// <returns>Retorna uma lista de ScaOfiTipoServicoModel</returns>
		public List<ScaOfiTipoServicoModel> ObterListaScaOfiTipoServico(IDbTransaction transaction = null)
        {
            // Lists the mappings of every company and dealer; use the Revenda overload to restrict
            // to one dealer.
            string sql = @"SELECT 
						sots.EMPRESA Empresa,
						sots.REVENDA Revenda,
						sots.TIPO_SERVICO TipoServico,
						sots.ID_TIPO_GARANTIA IdTipoGarantia,
						sots.GOOD_WILL GoodWill,
						stg.COD_TIPO_GARANTIA CodTipoGarantia
					FROM SCA_OFI_TIPO_SERVICO sots
						JOIN SCA_CAD_TIPO_GARANTIA stg ON
							stg.ID_TIPO_GARANTIA = sots.ID_TIPO_GARANTIA";

            return DbContext.ObterLista<ScaOfiTipoServicoModel>(sql, new { }, transaction);
        }



        /// <summary>
        /// Obter registro de ScaOfiTipoServico
        /// </summary>
        /// <param name="identificadorRegistro">Propriedades (chave(s) primário(s)) formadoras do identificador único do registro: Empresa, Revenda, TipoServico</param>
        /// <param name="transaction">Transação com banco de dados</param>
        /// <returns>Retorna uma ScaOfiTipoServicoModel</returns>
        public ScaOfiTipoServicoModel ObterRegistroScaOfiTipoServico(ScaOfiTipoServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key is the triple Empresa, Revenda, TipoServico; all three must be set in
            // identificadorRegistro.
            string sql = @"SELECT 
						sots.EMPRESA Empresa,
						sots.REVENDA Revenda,
						sots.TIPO_SERVICO TipoServico,
						sots.ID_TIPO_GARANTIA IdTipoGarantia,
						sots.GOOD_WILL GoodWill,
						stg.COD_TIPO_GARANTIA CodTipoGarantia
					FROM SCA_OFI_TIPO_SERVICO sots
						JOIN SCA_CAD_TIPO_GARANTIA stg ON
							stg.ID_TIPO_GARANTIA = sots.ID_TIPO_GARANTIA
					WHERE 
						sots.EMPRESA = :Empresa
					AND sots.REVENDA = :Revenda
					AND sots.TIPO_SERVICO = :TipoServico";

            return DbContext.Obter<ScaOfiTipoServicoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Criar novo registro na tabela SCA_OFI_TIPO_SERVICO
        /// </summary>
        /// <param name="registro">Registro que será gravado: Empresa, Revenda, TipoServico</param>
        /// <param name="transaction">Transação com banco de dados que essa operação deve ser executada</param>
        /// <returns>Retorna mensagem de sucesso ou de que nenhum registro foi gravado</returns>
        public string CriaRegistroScaOfiTipoServico(ScaOfiTipoServicoModel registro, IDbTransaction transaction = null)
        {
            // CodTipoGarantia is not stored here; it is only read through the join with
            // SCA_CAD_TIPO_GARANTIA.
            string sql = @"INSERT INTO SCA_OFI_TIPO_SERVICO (
					EMPRESA,
					REVENDA,
					TIPO_SERVICO,
					ID_TIPO_GARANTIA,
					GOOD_WILL)
					VALUES (
					:Empresa,
					:Revenda,
					:TipoServico,
					:IdTipoGarantia,
					:GoodWill)";

            var result = this.DbContext.Execute(sql, registro, transaction);

            // A zero count returns a message instead of throwing, so callers must check the
            // returned text to detect that nothing was written.
            if (result > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Alterar registro na tabela SCA_OFI_TIPO_SERVICO
        /// </summary>
        /// <param name="identificadorRegistro">Identificador do registro que será alterado: Empresa, Revenda, TipoServico</param>
        /// <param name="transaction">Transação com banco de dados que essa operação deve ser executada</param>
        /// <returns>Retorna mensagem de sucesso ou disparar uma exception caso aconteça algum erro</returns>
        public string AlteraRegistroScaOfiTipoServico(ScaOfiTipoServicoModel registro, ScaOfiTipoServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // All three key columns can be changed by the update, while the Original values locate
            // the existing row.
            string sql = @"UPDATE SCA_OFI_TIPO_SERVICO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TIPO_SERVICO = :TipoServico,
						ID_TIPO_GARANTIA = :IdTipoGarantia,
						GOOD_WILL = :GoodWill
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND TIPO_SERVICO = :OriginalTipoServico";

            // Zero rows updated only returns a message; only database errors raise an exception.
            try
            {
                var result = this.DbContext.Execute(sql, new ScaOfiTipoServicoUpdateModel(registro, identificadorRegistro), transaction);

                if (result > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {

                // The message hints at rows in use or foreign keys because changing the key
                // columns can be refused by related tables.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_OFI_TIPO_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
            }
        }

        /// <summary>
        /// Excluir registro na tabela SCA_OFI_TIPO_SERVICO
        /// </summary>
        /// <param name="Empresa">Empresa do registro que será deletado</param>
        /// <param name="Revenda">Revenda do registro que será deletado</param>
        /// <param name="TipoServico">Tipo de serviço do registro que será deletado</param>
        /// <param name="transaction">Transação com banco de dados que essa operação deve ser executada</param>
        /// <returns>Retorna mensagem de sucesso ou disparar uma exception caso aconteça algum erro</returns>
        public string ExcluiRegistroScaOfiTipoServico(int Empresa, int Revenda, string TipoServico, IDbTransaction transaction = null)
        {
            // Deletes by the full composite key, so at most the mapping of one service type per
            // dealer is removed.
            string sql = @"DELETE FROM SCA_OFI_TIPO_SERVICO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TIPO_SERVICO = :TipoServico";

            try
            {
                // A model with only the key set is reused as the parameter object because only
                // those three placeholders are bound.
                var RowsAfectados = this.DbContext.Execute(sql, new ScaOfiTipoServicoModel { Empresa = Empresa, Revenda = Revenda, TipoServico = TipoServico }, transaction);

                if (RowsAfectados > 0)
                {
                    return RowsAfectados.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {

                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OFI_TIPO_SERVICO'." + e.ToString());
            }
        }
    }
}
