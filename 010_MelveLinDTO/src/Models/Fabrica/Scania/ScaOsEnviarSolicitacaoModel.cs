/*
 * Describes a request record keyed by SEQUENCIA and the shape used to update it. The update model
 * copies all four columns from the new data and keeps the old key in OriginalSequencia, so an
 * update can also change the key itself.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Holds only the key column, so a caller can identify a row without supplying Contato,
    /// NroSolicitacao or Acao.
    /// </summary>
    public class ScaOsEnviarSolicitacaoBaseModel
    {
        [Column("SEQUENCIA"), Required()]
        public long Sequencia { get; set; }
    }

    public class ScaOsEnviarSolicitacaoModel : ScaOsEnviarSolicitacaoBaseModel
    {
        [Column("CONTATO"), Required()]
        public long Contato { get; set; }

        [Column("NRO_SOLICITACAO"), Required()]
        public int NroSolicitacao { get; set; }

        [Column("ACAO"), Required()]
        public int Acao { get; set; }
    }

    public class ScaOsEnviarSolicitacaoUpdateModel : ScaOsEnviarSolicitacaoModel
    {
        public long OriginalSequencia { get; set; }

        public ScaOsEnviarSolicitacaoUpdateModel(ScaOsEnviarSolicitacaoModel registroBase, ScaOsEnviarSolicitacaoBaseModel registroOriginal)
        {
            // For example, moving row 5 to key 8 gives OriginalSequencia 5 and Sequencia 8,
            // letting the row be found by its old key and rewritten with the new one.
            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;
            Contato = registroBase.Contato;
            NroSolicitacao = registroBase.NroSolicitacao;
            Acao = registroBase.Acao;
        }
    }
    
    public class ScaOsEnviarSolicitacaoEstruturaUpdateModel
    {
        public ScaOsEnviarSolicitacaoModel NovosDadosRegistro { get; set; }
        public ScaOsEnviarSolicitacaoBaseModel IdentificadorRegistro { get; set; }
    }
}
