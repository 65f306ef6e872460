using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// Identifies PEC_INTEGRACOES_SFTP rows: every row of the integration when IdIntegracao is
    /// above zero (for reads and updates only when IdIntsfpt is not), otherwise the row IdIntsfpt.
    /// </summary>
    public class PecIntegracoesSftpBaseModel
    {
        [Column("ID_INTSFPT")]
        public int IdIntsfpt { get; set; }

        [Column("ID_INTEGRACAO")]
        public int IdIntegracao { get; set; }

        /// <summary>
        /// The rule reads and updates share: every row of the integration when IdIntegracao is
        /// above zero and IdIntsfpt is not, otherwise the row IdIntsfpt.
        /// </summary>
        public bool SelecionaPorIntegracao() => IdIntegracao > 0 && !(IdIntsfpt > 0);
    }
}
