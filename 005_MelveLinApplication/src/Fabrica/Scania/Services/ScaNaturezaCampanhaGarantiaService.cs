/*
 * Forwards calls for ScaNaturezaCampanhaGarantia records to one ScaNaturezaCampanhaGarantiaModulo,
 * passing null as the module's last argument on every call. There are two list overloads: one with
 * no filter and one narrowed by empresa and revenda, and both return the module's list unchanged.
 * Reads and updates identify a record through a base model, while deletion takes the Empresa,
 * Revenda and Natureza numbers directly.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaNaturezaCampanhaGarantiaService
    {
        /// <summary>
        /// Built by the field initializer, so the service needs no constructor arguments and all of
        /// its methods share this instance.
        /// </summary>
        private readonly ScaNaturezaCampanhaGarantiaModulo bdModulo = new ScaNaturezaCampanhaGarantiaModulo();
        public List<ScaNaturezaCampanhaGarantiaModel> ObterListaScaNaturezaCampanhaGarantia()
        {
            return bdModulo.ObterListaScaNaturezaCampanhaGarantia(null);
        }

        public List<ScaNaturezaCampanhaGarantiaModel> ObterListaScaNaturezaCampanhaGarantia(int empresa, int revenda)
        {
            return bdModulo.ObterListaScaNaturezaCampanhaGarantia(empresa, revenda, null);
        }

        public ScaNaturezaCampanhaGarantiaModel ObterRegistroScaNaturezaCampanhaGarantia(ScaNaturezaCampanhaGarantiaBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaNaturezaCampanhaGarantia(identificadorRegistro, null);
        }

        public string CriaRegistroScaNaturezaCampanhaGarantia(ScaNaturezaCampanhaGarantiaModel registro)
        {
            return bdModulo.CriaRegistroScaNaturezaCampanhaGarantia(registro, null);
        }

        /// <summary>
        /// registro carries the new values and identificadorRegistro selects the row to change.
        /// Both are passed on as given, with no check here that they agree.
        /// </summary>
        public string AlteraRegistroScaNaturezaCampanhaGarantia(ScaNaturezaCampanhaGarantiaModel registro, ScaNaturezaCampanhaGarantiaBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaNaturezaCampanhaGarantia(registro, identificadorRegistro, null);
        }

        public string ExcluiRegistroScaNaturezaCampanhaGarantia(int Empresa, int Revenda, int Natureza)
        {
            return bdModulo.ExcluiRegistroScaNaturezaCampanhaGarantia(Empresa, Revenda, Natureza, null);
        }
    }
}
