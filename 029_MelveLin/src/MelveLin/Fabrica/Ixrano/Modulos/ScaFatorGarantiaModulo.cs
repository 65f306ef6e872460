using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Warranty factors are kept per company and dealership (EMPRESA, REVENDA); COD_FATOR_GARANTIA
	/// numbers the factors within that pair.
	/// </summary>
	public class ScaFatorGarantiaModulo : BaseModulo
	{
		public ScaFatorGarantiaModulo() : this(null) { }
		public ScaFatorGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Obter lista de Scafatorgarantiamodel
		/// </summary>
		/// <returns>Lista de scafatorgarantiamodel</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public List<ScaFatorGarantiaModel> ObterListaScaFatorGarantia(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_FATOR_GARANTIA CodFatorGarantia,
						TIPO_SERVICO TipoServico,
						FATOR_GARANTIA FatorGarantia
					FROM sca_fator_garantia
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<ScaFatorGarantiaModel>(query, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Consulta lista de fatores de garantia por tipo de serviço
		/// </summary>
		/// <returns>Lista de fatores de garantia do tipo de serviço informado</returns>
		public List<ScaFatorGarantiaModel> ListaFatorGarantiaPorTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_FATOR_GARANTIA CodFatorGarantia,
						TIPO_SERVICO TipoServico,
						FATOR_GARANTIA FatorGarantia
					FROM sca_fator_garantia
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND TIPO_SERVICO = :tipoServico";

			return DbContext.ObterLista<ScaFatorGarantiaModel>(query, new { empresa, revenda, tipoServico }, transaction);
		}


		/// <summary>
		/// Obter registro da entidade Scafatorgarantiamodel
        /// <param name="identificadorRegistro">Objeto que identifica o registro a ser obtido</param>
		/// </summary>
		/// <returns>Scafatorgarantiamodel</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public ScaFatorGarantiaModel ObterRegistroScaFatorGarantia(ScaFatorGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_FATOR_GARANTIA CodFatorGarantia,
						TIPO_SERVICO TipoServico,
						FATOR_GARANTIA FatorGarantia
					FROM sca_fator_garantia 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_FATOR_GARANTIA = :CodFatorGarantia";

			return DbContext.Obter<ScaFatorGarantiaModel>(query, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Gravar registro de Scafatorgarantia
        /// <param name="registro">Objeto da classe Scafatorgarantiamodel</param>
		/// </summary>
		/// <returns>String que indica se o registro foi gravado</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public string CriaRegistroScaFatorGarantia(ScaFatorGarantiaModel registro, IDbTransaction transaction = null )
		{

            // Any code supplied by the caller is overwritten. The lookup runs within the
            // transaction, so it sees rows that earlier writes in the same transaction have
            // not committed.
            registro.CodFatorGarantia = RetornaProximoCodFatorGarantia(registro.Empresa, registro.Revenda, transaction);

            string script = @"INSERT INTO sca_fator_garantia (
					EMPRESA,
					REVENDA,
					COD_FATOR_GARANTIA,
					TIPO_SERVICO,
					FATOR_GARANTIA)
					VALUES (
					:Empresa,
					:Revenda,
					:CodFatorGarantia,
					:TipoServico,
					:FatorGarantia)";

			if (DbContext.Execute(script, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Altera registro de Scafatorgarantia
        /// <param name="registro">Objeto da classe Scafatorgarantiamodel</param>
        /// <param name="identificadorRegistro">Objeto que identifica o registro a ser alterado</param>
		/// </summary>
		/// <returns>String que indica se o registro foi alterado</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public string AlteraRegistroScaFatorGarantia(ScaFatorGarantiaModel registro, ScaFatorGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			
			// All three key columns may change, so the row is found by the Original* values.
			string script = @"UPDATE sca_fator_garantia SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						COD_FATOR_GARANTIA = :CodFatorGarantia,
						TIPO_SERVICO = :TipoServico,
						FATOR_GARANTIA = :FatorGarantia
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND COD_FATOR_GARANTIA = :OriginalCodFatorGarantia";

			try
			{
				if (DbContext.Execute(script, new ScaFatorGarantiaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'sca_fator_garantia'. Verifique se a tabela est� em uso, ou se h� alguma FK vinculada."+ex.ToString());
			}
		}

		/// <summary>
		/// Exclui registro de Scafatorgarantia
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <param name="CodFatorGarantia">CodFatorGarantia</param>
		/// </summary>
		/// <returns>String que indica se o registro foi exclu�do</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public string ExcluiRegistroScaFatorGarantia(int Empresa, int Revenda, int CodFatorGarantia, IDbTransaction transaction = null)
		{
			string script = @"DELETE FROM sca_fator_garantia WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_FATOR_GARANTIA = :CodFatorGarantia";
			try
			{
				int retorno = DbContext.Execute(script, new  ScaFatorGarantiaModel {Empresa = Empresa, Revenda = Revenda, CodFatorGarantia = CodFatorGarantia}, transaction);

				if (retorno > 0)
				{
					return retorno.ToString() + " registro(s) exclu�do(s) com sucesso";
				}
				return "Nenhum registro foi exclu�do.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'sca_fator_garantia'."+ex.ToString());
			}
		}

        /// <summary>
        /// Next code is the highest existing code plus one, for example 7 when codes 1 to 7 exist
        /// gives 8. With no rows, max returns null and the result depends on how
        /// ObterScalar&lt;int&gt; converts a null.
        /// </summary>
        public int RetornaProximoCodFatorGarantia(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
			string query = @"select max(COD_FATOR_GARANTIA) + 1 ProximoCodFatorGarantia 
                          from SCA_FATOR_GARANTIA
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda";
            return DbContext.ObterScalar<int>(query, new { Empresa, Revenda }, transaction);
        }

        /// <summary>
        /// Builds and runs the picker; the key is the factor code, at column index 0.
        /// </summary>
        public SelRegistro SelRegistroScaFatorGarantia(SelRegistroScaFatorGarantiaRequest pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Fator Garantia (%)",
                fCampoDescricao = "Fator Garantia (%)",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[3] { "Código", "Tipo Serviço", "Fator Garantia (%)" },
                fCommandText = @"SELECT COD_FATOR_GARANTIA, TIPO_SERVICO, FATOR_GARANTIA 
                                    FROM SCA_FATOR_GARANTIA
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda
                                    " + (!string.IsNullOrEmpty(pFiltro.TipoServico) ?" AND TIPO_SERVICO = :TipoServico " : " ") 
									+ " ORDER BY COD_FATOR_GARANTIA",
                fIndice = 0,
                Parameters = pFiltro,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }
	}
}
