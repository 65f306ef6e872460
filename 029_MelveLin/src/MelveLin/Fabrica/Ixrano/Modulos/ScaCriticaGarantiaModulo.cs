/*
 * Reads and writes rows of the SCA_CRITICA_GARANTIA table through the DbContext inherited from
 * BaseModulo. It offers a full list, a list filtered by EMPRESA and REVENDA, a single-row fetch,
 * and insert, update and delete. Here a row is identified by three columns: EMPRESA, REVENDA and
 * NRO_RECLAMACAO_MATRIZ. ANO_RECLAMACAO_MATRIZ is not part of that key, so two rows that differ
 * only in that year share the same identifier. Every method forwards its optional transaction
 * unchanged. Update and delete wrap failures in BeltaroException, while insert lets them pass
 * through.
 */
using System.Collections.Generic; 
using MelveLin.Infra.Modulos; 
using System.Data; 
using MelveLin.Infra.Interfaces; 
using System; 
using MelveLin.DTO.Models.Fabrica.Ixrano; 
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager; 
using MelveLin.Fabrica.Ixrano.Modulos;

 
namespace MelveLin.Fabrica.Ixrano.Modulos 
{
    public class ScaCriticaGarantiaModulo : BaseModulo 
    {
        /// <summary>
        /// Chains to the context-taking constructor, passing null.
        /// </summary>
        public ScaCriticaGarantiaModulo() : this(null) { }

        public ScaCriticaGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Unfiltered read of the whole table. The column aliases match the model's property names,
		/// and the empty anonymous object means no parameters.
		/// </summary>
		public List<ScaCriticaGarantiaModel> ObterListaScaCriticaGarantia(IDbTransaction transaction = null)
        {
			var sql = 
				$@"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
							   NRO_RECLAMACAO_MATRIZ NroReclamacaoMatriz,
							   ANO_RECLAMACAO_MATRIZ AnoReclamacaoMatriz,
							   NRO_RECLAMACAO_REVENDA NroReclamacaoRevenda,
							   ANO_RECLAMACAO_REVENDA AnoReclamacaoRevenda,
							   NRO_OS NroOs,
							   CHASSI Chassi,
							   MOTOR Motor,
							   COD_CRITICA CodCritica,
							   DESC_CRITICA DescCritica
					    FROM SCA_CRITICA_GARANTIA ";
				var retorno = DbContext.ObterLista<ScaCriticaGarantiaModel>(sql, new { }, transaction);
				return retorno;
        }

		/// <summary>
		/// Same columns as the full list, narrowed by :empresa and :revenda. Their values come from
		/// the anonymous object's lowercase properties.
		/// </summary>
		public List<ScaCriticaGarantiaModel> ObterListaScaCriticaGarantia(int empresa, int revenda, IDbTransaction transaction = null)
        {
			var sql = 
				$@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_RECLAMACAO_MATRIZ NroReclamacaoMatriz,
						ANO_RECLAMACAO_MATRIZ AnoReclamacaoMatriz,
						NRO_RECLAMACAO_REVENDA NroReclamacaoRevenda,
						ANO_RECLAMACAO_REVENDA AnoReclamacaoRevenda,
						NRO_OS NroOs,
						CHASSI Chassi,
						MOTOR Motor,
						COD_CRITICA CodCritica,
						DESC_CRITICA DescCritica
					FROM SCA_CRITICA_GARANTIA
					WHERE EMPRESA = :empresa 
					  AND REVENDA = :revenda ";
				var retorno = DbContext.ObterLista<ScaCriticaGarantiaModel>(sql, new { empresa, revenda }, transaction);
				return retorno;
        }

        /// <summary>
        /// Filters on only the three key columns. Rows sharing EMPRESA, REVENDA and
        /// NRO_RECLAMACAO_MATRIZ but differing in ANO_RECLAMACAO_MATRIZ all match this WHERE
        /// clause.
        /// </summary>
        public ScaCriticaGarantiaModel ObterRegistroScaCriticaGarantia(ScaCriticaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = 
                $@"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
							   NRO_RECLAMACAO_MATRIZ NroReclamacaoMatriz,
							   ANO_RECLAMACAO_MATRIZ AnoReclamacaoMatriz,
							   NRO_RECLAMACAO_REVENDA NroReclamacaoRevenda,
							   ANO_RECLAMACAO_REVENDA AnoReclamacaoRevenda,
							   NRO_OS NroOs,
							   CHASSI Chassi,
							   MOTOR Motor,
							   COD_CRITICA CodCritica,
							   DESC_CRITICA DescCritica	
					FROM SCA_CRITICA_GARANTIA
					WHERE EMPRESA = :Empresa
					  AND REVENDA = :Revenda 
					  AND NRO_RECLAMACAO_MATRIZ = :NroReclamacaoMatriz ";
			var retorno = DbContext.Obter<ScaCriticaGarantiaModel>(sql, identificadorRegistro, transaction);
			return retorno;
        }

        /// <summary>
        /// Inserts all eleven columns from registro's same-named properties. This method has no
        /// try/catch, so a failing insert reaches the caller as the DbContext's own exception.
        /// </summary>
        public string CriaRegistroScaCriticaGarantia(ScaCriticaGarantiaModel registro, IDbTransaction transaction = null)
        {
			var sql = 
				$@"INSERT INTO SCA_CRITICA_GARANTIA (
										EMPRESA,
										REVENDA,
									    NRO_RECLAMACAO_MATRIZ,
									    ANO_RECLAMACAO_MATRIZ,
									    NRO_RECLAMACAO_REVENDA,
									    ANO_RECLAMACAO_REVENDA,
									    NRO_OS,
									    CHASSI,
									    MOTOR,
									    COD_CRITICA,
									    DESC_CRITICA)
						VALUES (:Empresa,
								:Revenda,
								:NroReclamacaoMatriz,
							    :AnoReclamacaoMatriz,
							    :NroReclamacaoRevenda,
							    :AnoReclamacaoRevenda,
							    :NroOs,
							    :Chassi,
							    :Motor,
							    :CodCritica,
							    :DescCritica)";
				// Any positive count counts as success; zero gives "Nenhum registro foi gravado".
				if (DbContext.Execute(sql, registro, transaction) > 0)
				{
					return "Registro gravado com sucesso";
                }
                else
				{
					return "Nenhum registro foi gravado";
				}
        }

        /// <summary>
        /// The new values for all eleven columns come from registro, including the three key
        /// columns, so an update can re-key a row. The OriginalEmpresa, OriginalRevenda and
        /// OriginalNroReclamacaoMatriz parameters pick the existing row.
        /// ScaCriticaGarantiaUpdateModel is built from both arguments so that one object supplies
        /// both sets of names.
        /// </summary>
        public string AlteraRegistroScaCriticaGarantia(ScaCriticaGarantiaModel registro, ScaCriticaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			var sql = 
				$@"UPDATE SCA_CRITICA_GARANTIA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_RECLAMACAO_MATRIZ = :NroReclamacaoMatriz,
						ANO_RECLAMACAO_MATRIZ = :AnoReclamacaoMatriz,
						NRO_RECLAMACAO_REVENDA = :NroReclamacaoRevenda,
						ANO_RECLAMACAO_REVENDA = :AnoReclamacaoRevenda,
						NRO_OS = :NroOs,
						CHASSI = :Chassi,
						MOTOR = :Motor,
						COD_CRITICA = :CodCritica,
						DESC_CRITICA = :DescCritica
					WHERE EMPRESA = :OriginalEmpresa
					  AND REVENDA = :OriginalRevenda
					  AND NRO_RECLAMACAO_MATRIZ = :OriginalNroReclamacaoMatriz";
            try
            {
				if (DbContext.Execute(sql, new ScaCriticaGarantiaUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
                }
                else
				{
					return "Nenhum registro foi atualizado";
				}  
			}
            catch (Exception ex)
            {
				// Wraps any failure in BeltaroException, with the original exception's full text
				// appended to the message.
				throw new BeltaroException($@"Erro ao atualizar registro na tabela 'SCA_CRITICA_GARANTIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "");
            }              
        }

		/// <summary>
		/// Deletes by the same three-column key as the fetch. With identical EMPRESA, REVENDA and
		/// NRO_RECLAMACAO_MATRIZ but different years, every matching row is removed.
		/// </summary>
		public string ExcluiRegistroScaCriticaGarantia(int Empresa, int Revenda, int NroReclamacaoMatriz, IDbTransaction transaction = null)
        {
			var sql = $@"DELETE FROM SCA_CRITICA_GARANTIA 
						WHERE EMPRESA = :Empresa
						  AND REVENDA = :Revenda
						  AND NRO_RECLAMACAO_MATRIZ = :NroReclamacaoMatriz ";
            try
            {
				// Builds a model with only the three key properties set, used just to carry the
				// named parameters.
				var retorno = DbContext.Execute(sql, new ScaCriticaGarantiaModel 
						{
				Empresa = Empresa,
				Revenda = Revenda,
				NroReclamacaoMatriz = NroReclamacaoMatriz,
			}
, transaction);
				// The message includes the count. If three rows share the key, the result is "3
				// registro(s) excluído(s) com sucesso".
				if (retorno > 0)
					return retorno + " registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
				throw new BeltaroException($@"Erro ao excluir registro na tabela 'SCA_CRITICA_GARANTIA'.{ex.ToString()}");
            }              
        }
    }
}
