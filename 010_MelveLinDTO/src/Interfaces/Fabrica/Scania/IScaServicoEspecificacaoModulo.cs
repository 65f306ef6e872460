/*
 * Gets, creates and changes Scania service specification records, keyed by a base model.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Interfaces.Fabrica.Scania
{
    public interface IScaServicoEspecificacaoModulo
    {
        ScaServicoEspecificacaoCodModel ObterRegistroScaServicoEspecificacao(ScaServicoEspecificacaoBaseModel identificadorRegistro, IDbTransaction transaction = null);
        /// <summary>
        /// Create and Alter both return a string rather than the model; Alter takes the new data
        /// and the key as separate arguments.
        /// </summary>
        string CriaRegistroScaServicoEspecificacao(ScaServicoEspecificacaoCodModel registro, IDbTransaction transaction = null);
        string AlteraRegistroScaServicoEspecificacao(ScaServicoEspecificacaoCodModel registro, ScaServicoEspecificacaoBaseModel identificadorRegistro, IDbTransaction transaction = null);
    }
}
