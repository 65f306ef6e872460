using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaTipoCampanhaModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoCampanhaService
    {
        private readonly ScaTipoCampanhaModulo bdModulo;

        public ScaTipoCampanhaService()
        {
            bdModulo = new ScaTipoCampanhaModulo();
        }

        public ScaTipoCampanhaService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoCampanhaModulo(dbContext);
        }

        public string SelRegistroScaTipoCampanha()
        {
            return bdModulo.SelRegistroScaTipoCampanha();
        }

        public int ObterIdTipoCampanaha(string CodTipoCampanha, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdTipoCampanaha(CodTipoCampanha, transaction);
        }
    }
}
