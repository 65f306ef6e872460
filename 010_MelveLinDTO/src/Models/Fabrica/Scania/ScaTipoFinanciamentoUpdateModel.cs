/*
 * Carries an update to a financing-type record by holding the new values and the record's original
 * identifying values in one object. The structure class below carries the same two parts as
 * separate properties, typed to match the constructor's two parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaTipoFinanciamentoUpdateModel : ScaTipoFinanciamentoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalTipoFinanciamento { get; set; }

        /// <summary>
        /// Throws NullReferenceException if either argument is null.
        /// </summary>
        public ScaTipoFinanciamentoUpdateModel(ScaTipoFinanciamentoModel registroBase, ScaTipoFinanciamentoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalTipoFinanciamento = registroOriginal.TipoFinanciamento;
            TipoFinanciamento = registroBase.TipoFinanciamento;
            Descricao = registroBase.Descricao;
        }
    }

    public class ScaTipoFinanciamentoEstruturaUpdateModel
    {
        public ScaTipoFinanciamentoModel NovosDadosRegistro { get; set; }
        public ScaTipoFinanciamentoBaseModel IdentificadorRegistro { get; set; }
    }
}
