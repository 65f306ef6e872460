using System.Data;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Renault.Modulo
{
    /// <summary>
    /// The brand's additional data of a sold vehicle (REN_DADO_ADICIONAL, one row per company and
    /// vehicle). The table and its columns are made out from the names (module, model and
    /// MatchNamesWithUnderscores): no file shows them.
    /// </summary>
    public class RenDadoAdicionalModulo : BaseModulo
    {
        public RenDadoAdicionalModulo(IMelveLinDbContext _dbContext = null) : base(_dbContext) { }

        /// <summary>
        /// Inserts the row; the columns are the model's [Column] names, the values bound from the
        /// model.
        /// </summary>
        public void IncluirDadoAdicional(RenDadoAdicionalModel registro, IDbTransaction transaction = null)
        {
            var sql = CNPUtils.MontaSQLInsert(registro, "REN_DADO_ADICIONAL", true);

            base
                .DbContext
                .Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Deletes the row of the vehicle, if there is one.
        /// </summary>
        public void ExcluirDadoAdicional(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            var sql = @"delete from REN_DADO_ADICIONAL
                         where EMPRESA = :empresa
                           and VEICULO = :veiculo";

            base
                .DbContext
                .Execute(sql, new { empresa, veiculo }, transaction);
        }
    }
}
