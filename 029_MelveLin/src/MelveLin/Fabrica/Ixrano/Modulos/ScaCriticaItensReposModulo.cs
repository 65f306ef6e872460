/*
 * Reads and writes rows of the SCA_CRITICA_ITENS_REPOS table through the DbContext member, using
 * SQL with colon-prefixed bind names. The reads fill ScaCriticaItensReposModel objects from column
 * aliases. They return all rows, the rows for one EMPRESA and REVENDA, or one row matched by the
 * four-column key EMPRESA, REVENDA, SCA_PEDIDO and CARACTERISTICA_PEDIDO. The writes return a
 * Portuguese message chosen from the affected-row count. Update and delete rethrow any exception
 * as BeltaroException, while insert lets exceptions through. Each method passes its optional
 * transaction on unchanged, so callers can group several calls in one unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using System.Linq.Expressions;
using MelveLin.SisLog;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Declares no fields of its own. Each call depends only on its arguments and the DbContext
    /// reached through this.
    /// </summary>
    public class ScaCriticaItensReposModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with default, which is null for the interface parameter,
        /// so the base receives a null context.
        /// </summary>
        public ScaCriticaItensReposModulo() : this(default) { }

        public ScaCriticaItensReposModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Método para obter lista de registros
        /// </summary>
        public List<ScaCriticaItensReposModel> ObterListaScaCriticaItensRepos(IDbTransaction transaction = default)
        {
            // Each column is aliased to a model property name so rows map onto
            // ScaCriticaItensReposModel. With no WHERE clause, the whole table is read.
            var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SEGMENTO Segmento,
						COD_ERRO1 CodErro1,
						SCA_PEDIDO ScaPedido,
						COD_ERRO2 CodErro2,
						CARACTERISTICA_PEDIDO CaracteristicaPedido,
						COD_ERRO3 CodErro3,
						VIA_TRANSPORTE ViaTransporte,
						COD_ERRO4 CodErro4,
						TRANSPORTADORA Transportadora,
						COD_ERRO5 CodErro5,
						NRO_OS NroOs,
						COD_ERRO6 CodErro6,
						CHASSI_MOTOR ChassiMotor,
						COD_ERRO7 CodErro7
					FROM SCA_CRITICA_ITENS_REPOS ";

            // Passes an empty anonymous object because the query has no bind names.
            return this.DbContext.ObterLista<ScaCriticaItensReposModel>(query, new { }, transaction);
        }


        /// <summary>
        /// Método para obter lista de registros
        /// </summary>
        public List<ScaCriticaItensReposModel> ObterListaScaCriticaItensRepos(int empresa, int revenda, IDbTransaction transaction = default)
        {
            var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SEGMENTO Segmento,
						COD_ERRO1 CodErro1,
						SCA_PEDIDO ScaPedido,
						COD_ERRO2 CodErro2,
						CARACTERISTICA_PEDIDO CaracteristicaPedido,
						COD_ERRO3 CodErro3,
						VIA_TRANSPORTE ViaTransporte,
						COD_ERRO4 CodErro4,
						TRANSPORTADORA Transportadora,
						COD_ERRO5 CodErro5,
						NRO_OS NroOs,
						COD_ERRO6 CodErro6,
						CHASSI_MOTOR ChassiMotor,
						COD_ERRO7 CodErro7
					FROM SCA_CRITICA_ITENS_REPOS
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The property names empresa and revenda match the :empresa and :revenda bind names.
            // For example, empresa 1 and revenda 2 return only rows with EMPRESA = 1 and REVENDA =
            // 2.
            return this.DbContext.ObterLista<ScaCriticaItensReposModel>(query, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Método para obter um registro por critério
        /// </summary>
        public ScaCriticaItensReposModel ObterRegistroScaCriticaItensRepos(ScaCriticaItensReposBaseModel identificadorRegistro, IDbTransaction transaction = default)
        {
            // All four key values are read from identificadorRegistro, so its Empresa, Revenda,
            // ScaPedido and CaracteristicaPedido must each be set.
            var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SEGMENTO Segmento,
						COD_ERRO1 CodErro1,
						SCA_PEDIDO ScaPedido,
						COD_ERRO2 CodErro2,
						CARACTERISTICA_PEDIDO CaracteristicaPedido,
						COD_ERRO3 CodErro3,
						VIA_TRANSPORTE ViaTransporte,
						COD_ERRO4 CodErro4,
						TRANSPORTADORA Transportadora,
						COD_ERRO5 CodErro5,
						NRO_OS NroOs,
						COD_ERRO6 CodErro6,
						CHASSI_MOTOR ChassiMotor,
						COD_ERRO7 CodErro7
					FROM SCA_CRITICA_ITENS_REPOS 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_PEDIDO = :ScaPedido
					AND CARACTERISTICA_PEDIDO = :CaracteristicaPedido";

            // What is returned when no row matches is decided by the context's Obter.
            return this.DbContext.Obter<ScaCriticaItensReposModel>(query, identificadorRegistro, transaction);
        }



        /// <summary>
        /// Método para gravar um registro
        /// </summary>
        public string CriaRegistroScaCriticaItensRepos(ScaCriticaItensReposModel registro, IDbTransaction transaction = default)
        {
            // The bind names equal the ScaCriticaItensReposModel property names, so registro
            // supplies all sixteen values directly.
            var query = @"INSERT INTO SCA_CRITICA_ITENS_REPOS (
					EMPRESA,
					REVENDA,
					SEGMENTO,
					COD_ERRO1,
					SCA_PEDIDO,
					COD_ERRO2,
					CARACTERISTICA_PEDIDO,
					COD_ERRO3,
					VIA_TRANSPORTE,
					COD_ERRO4,
					TRANSPORTADORA,
					COD_ERRO5,
					NRO_OS,
					COD_ERRO6,
					CHASSI_MOTOR,
					COD_ERRO7)
					VALUES (
					:Empresa,
					:Revenda,
					:Segmento,
					:CodErro1,
					:ScaPedido,
					:CodErro2,
					:CaracteristicaPedido,
					:CodErro3,
					:ViaTransporte,
					:CodErro4,
					:Transportadora,
					:CodErro5,
					:NroOs,
					:CodErro6,
					:ChassiMotor,
					:CodErro7)";

            var resultado = this.DbContext.Execute(query, registro, transaction);
            // Any positive count reports success, and zero gives the nothing-recorded message.
            // There is no try block, so database errors reach the caller as raised.
            if (resultado > 0) return $"Registro gravado com sucesso";
            return $"Nenhum registro foi gravado";
        }

        /// <summary>
        /// Método para atualizar um registro por critério
        /// </summary>
        public string AlteraRegistroScaCriticaItensRepos(ScaCriticaItensReposModel registro, ScaCriticaItensReposBaseModel identificadorRegistro, IDbTransaction transaction = default)
        {
            // The SET list rewrites the key columns too, so an update can move a row to a new key.
            // The Original-prefixed names in WHERE keep the old key apart from the new values.
            var query = @"UPDATE SCA_CRITICA_ITENS_REPOS SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						SEGMENTO = :Segmento,
						COD_ERRO1 = :CodErro1,
						SCA_PEDIDO = :ScaPedido,
						COD_ERRO2 = :CodErro2,
						CARACTERISTICA_PEDIDO = :CaracteristicaPedido,
						COD_ERRO3 = :CodErro3,
						VIA_TRANSPORTE = :ViaTransporte,
						COD_ERRO4 = :CodErro4,
						TRANSPORTADORA = :Transportadora,
						COD_ERRO5 = :CodErro5,
						NRO_OS = :NroOs,
						COD_ERRO6 = :CodErro6,
						CHASSI_MOTOR = :ChassiMotor,
						COD_ERRO7 = :CodErro7
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND SCA_PEDIDO = :OriginalScaPedido
					AND CARACTERISTICA_PEDIDO = :OriginalCaracteristicaPedido";

            try
            {
                // Merges the new values and the old key into one parameter object. It must expose
                // both the plain names and the Original-prefixed names the query uses.
                var beltaroUpdateModel = new ScaCriticaItensReposUpdateModel(registro, identificadorRegistro);
                var resultado = this.DbContext.Execute(query, beltaroUpdateModel, transaction);
                if (resultado > 0) return $"Registro atualizado com sucesso";
                return $"Nenhum registro foi atualizado";
            }
            catch (Exception erro)
            {
                // Any failure, including one while building the update model, is rethrown as
                // BeltaroException with the full text of the caught exception appended and the
                // number 412 passed along.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_CRITICA_ITENS_REPOS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro.ToString(), "", null, 412, "", null);
            }

        }




        /// <summary>
        /// Método para excluir um registro por critério
        /// </summary>
        public string ExcluiRegistroScaCriticaItensRepos(int Empresa, int Revenda, int ScaPedido, char CaracteristicaPedido, IDbTransaction transaction = default)
        {
            // Matches on the same four-column key as ObterRegistroScaCriticaItensRepos.
            var query = @"DELETE FROM SCA_CRITICA_ITENS_REPOS WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_PEDIDO = :ScaPedido
					AND CARACTERISTICA_PEDIDO = :CaracteristicaPedido";

            try
            {
                // The model only carries the four key values. Its other properties keep their
                // defaults, which the DELETE never reads.
                var resultado = this.DbContext.Execute(query,
                        new ScaCriticaItensReposModel
                        {
                            Empresa = Empresa
                            , Revenda = Revenda
                            , ScaPedido = ScaPedido
                            , CaracteristicaPedido = CaracteristicaPedido
                        }, transaction);

                // Reports the actual count, so a count of 1 gives "1 registro(s) excluído(s) com
                // sucesso".
                if (resultado > 0) return $"{resultado} registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception erro)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_CRITICA_ITENS_REPOS'." + erro.ToString(), null, 412, "", null);
            }
        }

    }
}
