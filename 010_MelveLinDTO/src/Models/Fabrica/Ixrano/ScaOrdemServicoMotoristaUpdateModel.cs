/*
 * Flattens an edited ScaOrdemServicoMotoristaModel and its loaded key, Empresa, Revenda and
 * Contato, into one parameter object, so that key can change in the same update.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaOrdemServicoMotoristaUpdateModel : ScaOrdemServicoMotoristaModel
    {
        /// <summary>
        /// Together, these three are the key as loaded; moving Contato from 100 to 101 leaves
        /// OriginalContato at 100 and Contato at 101.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException. NroOs and
        /// the driver fields come only from registroBase, and any property left out keeps its type
        /// default.
        /// </summary>
        public ScaOrdemServicoMotoristaUpdateModel(ScaOrdemServicoMotoristaModel registroBase, ScaOrdemServicoMotoristaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalContato = registroOriginal.Contato;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            Motorista = registroBase.Motorista;
            MotoristaAusente = registroBase.MotoristaAusente;
            MotivoAusencia = registroBase.MotivoAusencia;
            NroOs = registroBase.NroOs;
        }
    }
}
