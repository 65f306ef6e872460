/*
 * Builds an update record that pairs new field values with the key of the row being replaced, so
 * Sequencia itself can change in one update.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOsEnviarServicoUpdateModel : ScaOsEnviarServicoModel
    {
        public long OriginalSequencia { get; set; }

        public ScaOsEnviarServicoUpdateModel(ScaOsEnviarServicoModel registroBase, ScaOsEnviarServicoModel registroOriginal)
        {
            // Only Sequencia is read from registroOriginal; its other fields are ignored, so an
            // instance holding just the key is enough.
            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;
            NroSolicitacao = registroBase.NroSolicitacao;
            NroLancamento = registroBase.NroLancamento;
            Acao = registroBase.Acao;
        }
    }

    public class ScaOsEnviarServicoEstruturaUpdateModel
    {
        public ScaOsEnviarServicoModel NovosDadosRegistro { get; set; }
        public ScaOsEnviarServicoModel IdentificadorRegistro { get; set; }
    }
}
