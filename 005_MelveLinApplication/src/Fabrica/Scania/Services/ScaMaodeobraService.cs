/*
 * Exposes list, read, create, update and delete operations for ScaMaodeobra records by forwarding
 * each call to one ScaMaodeobraModulo held in a field, always passing null as that module's final
 * argument. Nothing is validated or transformed here, so results and exceptions come straight from
 * the module.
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
    public class ScaMaodeobraService
    {
        /// <summary>
        /// Created by the field initializer with the parameterless constructor, so every call on
        /// the same service shares this one module instance.
        /// </summary>
        private readonly ScaMaodeobraModulo bdModulo = new ScaMaodeobraModulo();
        public List<ScaMaodeobraModel> ObterListaScaMaodeobra(int Empresa)
        {
            return bdModulo.ObterListaScaMaodeobra(Empresa, null);
        }

        public ScaMaodeobraModel ObterRegistroScaMaodeobra(ScaMaodeobraBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaMaodeobra(identificadorRegistro, null);
        }

        public string CriaRegistroScaMaodeobra(ScaMaodeobraModel registro)
        {
            return bdModulo.CriaRegistroScaMaodeobra(registro, null);
        }

        public string AlteraRegistroScaMaodeobra(ScaMaodeobraModel registro, ScaMaodeobraBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaMaodeobra(registro, identificadorRegistro, null);
        }

        /// <summary>
        /// Deletion is keyed by Empresa and the Maodeobra code directly, unlike the read and update
        /// methods, which take a base model.
        /// </summary>
        public string ExcluiRegistroScaMaodeobra(int Empresa, string Maodeobra)
        {
            return bdModulo.ExcluiRegistroScaMaodeobra(Empresa, Maodeobra, null);
        }
    }
}
