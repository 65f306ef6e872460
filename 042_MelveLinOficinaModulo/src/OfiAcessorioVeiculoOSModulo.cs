/*
 * Removes every accessory link of one service order that matches the company, dealer and order
 * number, optionally inside the caller's transaction.
 */
namespace MelveLin.Oficina.Modulo
{
    using System.Data.Common;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.Infra;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;

    public class OfiAcessorioVeiculoOSModulo : BaseModulo
    {
        public OfiAcessorioVeiculoOSModulo() : this(null)
        {
        }

        public OfiAcessorioVeiculoOSModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Takes a DbTransaction, which also satisfies the IDbTransaction parameter of
        /// InsereAcessorioOs, so one transaction can first clear and then rebuild an order's
        /// accessory list.
        /// </summary>
        public void ExcluirPorOs(int empresa, int revenda, int nroOs, DbTransaction transaction = null)
        {
            string deleteString = @"Delete from OFI_ACESSORIO_VEICULO_OS
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";

            this.DbContext.Execute(deleteString, new { empresa, revenda, nroOs }, transaction);
        }
    }
}
