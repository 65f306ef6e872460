using MelveLin.DTO.Models.Mobile;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// The makers' vehicle types of the mobile apps (MOB_TIPO_VEICULO): ID is the row, ID_TIPO_VEICULO
    /// the maker's own code for the type within its brand (MARCA).
    /// </summary>
    public class MobTipoVeiculoModulo : BaseModulo
    {
        public MobTipoVeiculoModulo()
        {
        }

        public MobTipoVeiculoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Every vehicle type, by description.
        /// </summary>
        public List<MobTipoVeiculoSimplesModel> RetornaListaTipoVeiculo(IDbTransaction transaction = null)
        {
            string sql = @"SELECT MTV.ID AS Id,
                                  MTV.ID_TIPO_VEICULO AS IdTipoVeiculo,
                                  MTV.MARCA AS Marca,
                                  MTV.DESCRICAO AS Descricao
                             FROM MOB_TIPO_VEICULO MTV
                            ORDER BY MTV.DESCRICAO";

            return DbContext.ObterLista<MobTipoVeiculoSimplesModel>(sql, null, transaction);
        }

        /// <summary>
        /// The row (ID) of the brand's vehicle type with the maker's code idTipoVeiculo; 0 when the
        /// brand has no such type.
        /// </summary>
        public int ObterId(int idTipoVeiculo, string marca, IDbTransaction transaction = null)
        {
            string sql = @"SELECT MTV.ID
                             FROM MOB_TIPO_VEICULO MTV
                            WHERE MTV.ID_TIPO_VEICULO = :IdTipoVeiculo
                              AND MTV.MARCA = :Marca";

            return DbContext.ExecuteScalar<int>(sql, new { IdTipoVeiculo = idTipoVeiculo, Marca = marca }, transaction);
        }
    }
}
