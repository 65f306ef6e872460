/*
 * Implements IScaOfiTipoServicoModulo over ScaOfiTipoServicoModulo and adds validation before
 * writes. Both create and update resolve and check the warranty type through
 * ScaCadTipoGarantiaService, default GoodWill to 'N', and reject a key that already exists. Update
 * runs the duplicate check only when the key changes. Reads and deletes go to the module without
 * checks.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaOfiTipoServicoService : IScaOfiTipoServicoModulo
    {
        private ScaOfiTipoServicoModulo bdModulo = new ScaOfiTipoServicoModulo();
        /// <summary>
        /// Used only by VerificaCodigos, to turn CodTipoGarantia into an id and then verify that
        /// id.
        /// </summary>
        private ScaCadTipoGarantiaService garantiaModulo = new ScaCadTipoGarantiaService();


        public List<ScaOfiTipoServicoModel> ObterListaScaOfiTipoServicoRevenda(int empresa, int revenda)
        {
            return bdModulo.ObterListaScaOfiTipoServicoRevenda(empresa, revenda, null);
        }

        public List<ScaOfiTipoServicoModel> ObterListaScaOfiTipoServico()
        {
            return bdModulo.ObterListaScaOfiTipoServico(null);
        }

        public ScaOfiTipoServicoModel ObterRegistroScaOfiTipoServico(ScaOfiTipoServicoBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaOfiTipoServico(identificadorRegistro, null);
        }

        public string CriaRegistroScaOfiTipoServico(ScaOfiTipoServicoModel registro)
        {
            VerificaCodigos(registro);
            // Runs after VerificaCodigos, so an invalid warranty type is reported before a
            // duplicate key.
            ValidaChavePrimaria(registro);
            if (!registro.GoodWill.HasValue)
            {
                registro.GoodWill = 'N';
            }

            return bdModulo.CriaRegistroScaOfiTipoServico(registro, null);
        }

        public string AlteraRegistroScaOfiTipoServico(ScaOfiTipoServicoModel registro, ScaOfiTipoServicoBaseModel identificadorRegistro)
        {
            VerificaCodigos(registro);

            if (!registro.GoodWill.HasValue)
            {
                registro.GoodWill = 'N';
            }

            // Example: changing TipoServico from "A" to "B" for the same Empresa and Revenda
            // checks whether "B" already exists. Saving with an unchanged key skips the check,
            // since the lookup would find the row being edited.
            if (registro.Empresa != identificadorRegistro.Empresa ||
                registro.Revenda != identificadorRegistro.Revenda ||
                registro.TipoServico != identificadorRegistro.TipoServico)
            {
                ValidaChavePrimaria(registro);
            }

            return bdModulo.AlteraRegistroScaOfiTipoServico(registro, identificadorRegistro, null);
        }

        public string ExcluiRegistroScaOfiTipoServico(int Empresa, int Revenda, string TipoServico)
        {
            return bdModulo.ExcluiRegistroScaOfiTipoServico(Empresa, Revenda, TipoServico, null);
        }

        /// <summary>
        /// Throws BeltaroException with HTTP 412 when a record with the same Empresa, Revenda and
        /// TipoServico is found. If no record is found, the key is free and the method returns
        /// normally.
        /// </summary>
        private void ValidaChavePrimaria(ScaOfiTipoServicoModel registro)
        {
            ScaOfiTipoServicoBaseModel identificadorRegistro = new ScaOfiTipoServicoBaseModel()
            {
                Empresa = registro.Empresa,
                Revenda = registro.Revenda,
                TipoServico = registro.TipoServico
            };

            var registroModel = ObterRegistroScaOfiTipoServico(identificadorRegistro);

            if (registroModel != null)
            {
                throw new BeltaroException("Já existe um tipo de serviço para essa empresa e revenda.",
                    null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Requires either IdTipoGarantia or CodTipoGarantia. When a code is given, its looked-up
        /// id replaces any id already on registro, and the resulting id is then passed to
        /// VerificaTipoGarantia.
        /// </summary>
        private void VerificaCodigos(ScaOfiTipoServicoModel registro)
        {
            if (!registro.IdTipoGarantia.HasValue && string.IsNullOrEmpty(registro.CodTipoGarantia))
            {
                throw new BeltaroException("Favor preencher identificador do tipo de garantia", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            if (!string.IsNullOrEmpty(registro.CodTipoGarantia))
            {
                registro.IdTipoGarantia = this.garantiaModulo.ObterIdTipoGarantia(registro.CodTipoGarantia, null);
            }
            garantiaModulo.VerificaTipoGarantia(registro.IdTipoGarantia.Value, null);

        }

    }
}
