/*
 * Reads and maintains rows of GMC_GSA_MODELO, keyed by EMPRESA and the string CODIGO_GSA, through
 * the DbContext inherited from BaseModulo, and also serves a filtered search over the same table.
 * Parameters are bound by name from the object passed, so ':' names in the SQL must match its
 * properties. Inserts and key-changing updates call ValidaRegistro first, which uses the
 * single-row lookup to reject a key already in use. ObterModeloGSA builds its WHERE clause step by
 * step from whichever filter fields are filled and binds them all from the filter object itself.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.GM.Modulo
{
    /// <summary>
    /// Módulo para a tabela 'GMC_GSA_MODELO'
    /// </summary>
    public class ManutencaoModelosGsaModulo : BaseModulo
    {
		public ManutencaoModelosGsaModulo() : this(null)
		{
		}

		public ManutencaoModelosGsaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

        /// <summary>
        /// Obter lista de registros de 'GMC_GSA_MODELO'
        /// </summary>
        public List<GmcGsaModeloModel> ObterListaGmcGsaModelo(int empresa, IDbTransaction transaction = null)
        {
            List<GmcGsaModeloModel> lRetorno = new List<GmcGsaModeloModel>();

            string sql = @"SELECT 
						EMPRESA Empresa,
						CODIGO_GSA CodigoGsa,
						ID_MODELO IdModelo,
						ANO_MODELO AnoModelo,
						DESC_MODELO DescModelo,
						PLATAFORMA Plataforma,
						LETRA_VIN LetraVin,
						TIPO_MODELO TipoModelo,
						DTA_MODIFICACAO DtaModificacao
					FROM GMC_GSA_MODELO
						 WHERE EMPRESA = :empresa ";
                    
            // Only :empresa restricts the query; rows come back unordered.
            lRetorno = DbContext.ObterLista<GmcGsaModeloModel>(sql, new { empresa = empresa }, transaction);

            return lRetorno;
        }

        /// <summary>
        /// Obter objeto de 'GMC_GSA_MODELO' a partir da PK
        /// </summary>
		public GmcGsaModeloModel ObterRegistroGmcGsaModelo(GmcGsaModeloBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            GmcGsaModeloModel lRetorno = null;

            string sql = @"SELECT 
						EMPRESA Empresa,
						CODIGO_GSA CodigoGsa,
						ID_MODELO IdModelo,
						ANO_MODELO AnoModelo,
						DESC_MODELO DescModelo,
						PLATAFORMA Plataforma,
						LETRA_VIN LetraVin,
						TIPO_MODELO TipoModelo,
						DTA_MODIFICACAO DtaModificacao
					FROM GMC_GSA_MODELO 
					WHERE 
						EMPRESA = :Empresa
					AND CODIGO_GSA = :CodigoGsa";

            // The key object provides :Empresa and :CodigoGsa; ValidaRegistro reads any non-null
            // result as a duplicate key.
            lRetorno = DbContext.Obter<GmcGsaModeloModel>(sql, identificadorRegistro, transaction);

			return lRetorno;
        }

        /// <summary>
        /// Persistir um registro novo em GMC_GSA_MODELO
        /// </summary>
		public string CriaRegistroGmcGsaModelo(GmcGsaModeloModel registro, IDbTransaction transaction = null)
		{
			// Runs before the INSERT so a repeated EMPRESA/CODIGO_GSA pair fails with a message
			// naming the code.
			ValidaRegistro(registro.Empresa, registro.CodigoGsa);
			string sql = @"INSERT INTO GMC_GSA_MODELO (
					EMPRESA,
					CODIGO_GSA,
					ID_MODELO,
					ANO_MODELO,
					DESC_MODELO,
					PLATAFORMA,
					LETRA_VIN,
					TIPO_MODELO,
					DTA_MODIFICACAO)
					VALUES (
					:Empresa,
					:CodigoGsa,
					:IdModelo,
					:AnoModelo,
					:DescModelo,
					:Plataforma,
					:LetraVin,
					:TipoModelo,
					:DtaModificacao)";

			int regsAfetados = DbContext.Execute(sql, registro, transaction);
			if (regsAfetados > 0)
				return $"Registro gravado com sucesso";
			
			throw new BeltaroException("Nenhum registro foi gravado");
		}

        /// <summary>
        /// Alterar um registro em GMC_GSA_MODELO
        /// </summary>
		public string AlteraRegistroGmcGsaModelo(GmcGsaModeloModel registro, GmcGsaModeloBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            // Only a changed key is validated, since the unchanged key belongs to the row being
            // edited; CodigoGsa uses ordinal, case-sensitive string equality.
            if(registro.Empresa != identificadorRegistro.Empresa || registro.CodigoGsa != identificadorRegistro.CodigoGsa)
            {
                ValidaRegistro(registro.Empresa, registro.CodigoGsa);
            }

			string sql = @"UPDATE GMC_GSA_MODELO SET 
						EMPRESA = :Empresa,
						CODIGO_GSA = :CodigoGsa,
						ID_MODELO = :IdModelo,
						ANO_MODELO = :AnoModelo,
						DESC_MODELO = :DescModelo,
						PLATAFORMA = :Plataforma,
						LETRA_VIN = :LetraVin,
						TIPO_MODELO = :TipoModelo,
						DTA_MODIFICACAO = :DtaModificacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CODIGO_GSA = :OriginalCodigoGsa";

			try 
			{
				// Besides the new values, the update model supplies :OriginalEmpresa and
				// :OriginalCodigoGsa, so the WHERE clause finds the row by its old key even when
				// the key columns are being rewritten.
				int regsAfetados = DbContext.Execute(sql, new GmcGsaModeloUpdateModel(registro, identificadorRegistro), transaction);
				if (regsAfetados > 0)
					return $"Registro atualizado com sucesso";
				
				throw new BeltaroException("Nenhum registro foi atualizado");
			}
			catch (System.Exception ex)
			{
				// The zero-rows exception thrown above is caught here too and rethrown wrapped,
				// with the table name and the inner exception text.
				throw new BeltaroException(ex, @"Erro ao atualizar registro na tabela 'GMC_GSA_MODELO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
			}
		}

        /// <summary>
        /// Excluír um registro em GMC_GSA_MODELO
        /// </summary>
		public string ExcluiRegistroGmcGsaModelo(int empresa, string codigoGsa, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMC_GSA_MODELO WHERE EMPRESA = :Empresa
					AND CODIGO_GSA = :CodigoGsa";

			try 
			{
				// A model instance only carries :Empresa and :CodigoGsa for the DELETE.
				int regsAfetados = DbContext.Execute(sql, new GmcGsaModeloModel(){Empresa = empresa, CodigoGsa = codigoGsa}, transaction);
				if (regsAfetados > 0)
					return $"{regsAfetados.ToString()} registro(s) excluído(s) com sucesso";
				
				throw new BeltaroException("Nenhum registro foi excluído.");
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException(ex, @"Erro ao excluir registro na tabela 'GMC_GSA_MODELO'." + ex.ToString(), ex.Message);
			}
		}

        /// <summary>
        /// Faz a validação de um registro para inclusão e alteração
        /// </summary>
        public void ValidaRegistro(int empresa, string codigoGsa)
		{
            if (ObterRegistroGmcGsaModelo(new GmcGsaModeloBaseModel() { Empresa = empresa, CodigoGsa = codigoGsa }) != null)
			    throw new BeltaroException($"Já existe um registro com o Código {codigoGsa} nessa empresa.");

    	}

        /// <summary>
        /// Returns a projection of GMC_GSA_MODELO filtered by the request fields, sorted by code.
        /// </summary>
        public List<ObterModeloGSAResponseModel> ObterModeloGSA(ObterModeloGSARequestModel pFiltro)
        {            
            // Company zero is rejected up front, since every search is scoped to one company.
            if(pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");
                
            string sql = @"SELECT CODIGO_GSA CodigoGSA
	                            ,DESC_MODELO DescricaoModelo
	                            ,ANO_MODELO AnoModelo
	                            ,TIPO_MODELO TipoModelo
                            FROM GMC_GSA_MODELO
                            WHERE EMPRESA = :Empresa";

            // Each optional filter adds an AND clause only when its field is set; null or empty
            // fields leave the query wider, so a filter holding only Empresa lists the whole
            // company.
            if(!string.IsNullOrEmpty(pFiltro.ModeloGSA))
                sql += " AND CODIGO_GSA = :ModeloGSA";

            if(pFiltro.AnoModeloGSA != null)
                sql += " AND ANO_MODELO = :AnoModeloGSA";

            if(pFiltro.TipoModelo != null)
                sql += " AND TIPO_MODELO = :TipoModelo";

            if(!string.IsNullOrEmpty(pFiltro.DescricaoModelo)){
                // I: busca inicia com o texto informado no filtro
                // M: busca contém qualquer parte do texto informado no filtro
                // F: busca termina com o texto informado no filtro
                switch (pFiltro.ProcurarPelo.ToString().ToUpper()){
                    case "I" :
                        pFiltro.DescricaoModelo = pFiltro.DescricaoModelo + "%";
                        sql += " AND DESC_MODELO LIKE :DescricaoModelo ";
                        break;
                    case "M" :
                        pFiltro.DescricaoModelo = "%" + pFiltro.DescricaoModelo + "%";
                        sql += " AND DESC_MODELO LIKE :DescricaoModelo ";
                        break;
                    case "F" :
                        pFiltro.DescricaoModelo = "%" + pFiltro.DescricaoModelo;
                        sql += " AND DESC_MODELO LIKE :DescricaoModelo ";
                        break;
                }
            }
            
            // Appended last so it follows every optional WHERE clause.
            sql += " ORDER BY CODIGO_GSA";
                
            // The filter object is the parameter source, so :ModeloGSA, :AnoModeloGSA, :TipoModelo
            // and the rewritten :DescricaoModelo all come from its properties.
            return DbContext.ObterLista<ObterModeloGSAResponseModel>(sql,pFiltro);
        
        }
    }
}
