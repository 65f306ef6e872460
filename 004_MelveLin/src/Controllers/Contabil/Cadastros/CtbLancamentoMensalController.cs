/*
 * Provides POST lookup endpoints for the monthly entry screen. Each one takes a filter module from
 * the body, gets a SelRegistro from a factory, runs execute and returns that object as the
 * response body. The código contábil and centro de custo lookups come in pairs that differ only in
 * the boolean passed to the factory: true on the Multipla routes and false on the Unica routes. No
 * action catches exceptions, so failures reach the framework's error handling.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;
using MelveLin.Geral.Compartilhado;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Route("Contabilidade/Cadastros/LancamentoMensal")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public partial class CtbLancamentoMensalController : ControllerBase
    {
        #region SelRegistro
        [AcceptVerbs("POST")]
        [Route("SelRegistroCodigoContabilMultipla")]
        public SelRegistro SelRegistroCodigoContabilMultipla(FatCodigoContabilModulo pFiltro)
        {
            SelRegistro vSelRegistro;

            // true here and false in SelRegistroCodigoContabilUnica is the only difference between
            // the two endpoints.
            vSelRegistro = FatCodigoContabilModulo.SelRegistroCodigoContabil(pFiltro, true);
            vSelRegistro.execute();

            return vSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroCentroCustoMultipla")]
        public SelRegistro SelRegistroCentroCustoMultipla(CtbCentroCustoModulo pFiltro)
        {
            SelRegistro vSelRegistro;

            // true here and false in SelRegistroCentroCustoUnica, the same pairing as the código
            // contábil lookups.
            vSelRegistro = CtbCentroCustoModulo.SelRegistroCentroCusto(pFiltro, true);
            vSelRegistro.execute();

            return vSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroCodigoContabilUnica")]
        public SelRegistro SelRegistroCodigoContabilUnica(FatCodigoContabilModulo pFiltro)
        {
            SelRegistro vSelRegistro;

            vSelRegistro = FatCodigoContabilModulo.SelRegistroCodigoContabil(pFiltro, false);
            vSelRegistro.execute();

            return vSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroCentroCustoUnica")]
        public SelRegistro SelRegistroCentroCustoUnica(CtbCentroCustoModulo pFiltro)
        {
            SelRegistro vSelRegistro;

            vSelRegistro = CtbCentroCustoModulo.SelRegistroCentroCusto(pFiltro, false);
            vSelRegistro.execute();

            return vSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroGerRevenda")]
        public SelRegistro SelRegistroGerRevenda(GerRevendaModulo pFiltro)
        {
            // Unlike the other lookups, this one needs a module instance built from the filter's
            // own Empresa and Revenda. The same filter is then passed again to
            // SelRegistroGerRevenda together with 2 and false.
            GerRevendaModulo vModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            SelRegistro vSelRegistro;

            vSelRegistro = vModulo.SelRegistroGerRevenda(pFiltro, 2, false);
            vSelRegistro.execute();

            return vSelRegistro;
        }
        #endregion
    }
}
