/*
 * Passes the caller's filter and optional transaction to ScaOrdemServicoRrModulo and returns its
 * list of results unchanged.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaOrdemServicoRrService
    {
        /// <summary>
        /// Created when the field is initialised, with no database context passed in.
        /// </summary>
        private ScaOrdemServicoRrModulo moduloBD = new ScaOrdemServicoRrModulo();

        public List<ScaFiltroOrdemServicoRrResult> SelecionaFiltroOrdemServicoRr(ScaFiltroOrdemServicoRrRequest filtro, IDbTransaction dbTransaction = null)
        {
            return moduloBD.SelecionaFiltroOrdemServicoRr(filtro, dbTransaction);
        }
    }
}
