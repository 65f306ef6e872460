/*
 * Declares list, read, create, alter and delete operations for service-type records, keyed by
 * empresa, revenda and service-type code.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    public interface IScaOfiTipoServicoModulo
    {
        List<ScaOfiTipoServicoModel> ObterListaScaOfiTipoServicoRevenda(int empresa, int revenda);

        List<ScaOfiTipoServicoModel> ObterListaScaOfiTipoServico();
        ScaOfiTipoServicoModel ObterRegistroScaOfiTipoServico(ScaOfiTipoServicoBaseModel identificadorRegistro);
        string CriaRegistroScaOfiTipoServico(ScaOfiTipoServicoModel registro);
        /// <summary>
        /// The identifier locates the existing record separately from the new values, so its key
        /// may differ from registro's.
        /// </summary>
        string AlteraRegistroScaOfiTipoServico(ScaOfiTipoServicoModel registro, ScaOfiTipoServicoBaseModel identificadorRegistro);
        string ExcluiRegistroScaOfiTipoServico(int Empresa, int Revenda, string TipoServico);
    }
}
