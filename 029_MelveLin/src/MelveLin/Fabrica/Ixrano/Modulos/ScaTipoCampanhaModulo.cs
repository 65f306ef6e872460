/*
 * Works with SCA_CAD_TIPO_CAMPANHA in two ways: one method only builds the list query text for a
 * caller to run, and the other looks up a campaign type's ID_TIPO_CAMPANHA by its code through the
 * inherited DbContext.
 */
namespace MelveLin.Fabrica.Ixrano.Modulos
    {
    using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;

    using System.Data;

    #region Obter Listas

	#endregion



	#region Obter Registros

	public class ScaTipoCampanhaModulo : BaseModulo
		{
		#region construtores

		public ScaTipoCampanhaModulo() : this(null) { }
		public ScaTipoCampanhaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		#endregion

		public string SelRegistroScaTipoCampanha()
			{
			string sql = @"SELECT 
					COD_TIPO_CAMPANHA CodTipoCampanha,
					DESC_TIPO_CAMPANHA DescTipoCampanha
					FROM SCA_CAD_TIPO_CAMPANHA";

			// Nothing is executed here; the caller receives SQL text whose columns are already
			// aliased to property names.
			return sql;
			}

		public int ObterIdTipoCampanaha(string CodTipoCampanha, IDbTransaction transaction = null)
			{
			string sql = @"SELECT ID_TIPO_CAMPANHA IdTipoCampanha
					FROM SCA_CAD_TIPO_CAMPANHA
					WHERE COD_TIPO_CAMPANHA = :CodTipoCampanha";

			return DbContext.ExecuteScalar<int>(sql, new { CodTipoCampanha = CodTipoCampanha }, transaction);
			}


		}
        #endregion
    }
