/*
 * Defines a checklist item row whose lower-case properties map to upper-case columns, and a
 * separate Empresa and Revenda pair carrying the chosen items as one string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiItensCheckListModel
    {
        /// <summary>
        /// The upper bound 2147483647 is int.MaxValue, so Range only rejects values below 1 for
        /// empresa and revenda.
        /// </summary>
        [Required]
        [Range(1, 2147483647)]
        [Column("EMPRESA")]
        public int empresa { get; set; }
        
        [Required]
        [Range(1, 2147483647)]
        [Column("REVENDA")]
        public int revenda { get; set; }
        
        [Required]
        [Range(1, 99999, ErrorMessage = "O campo checklist tem que ser de 1 a 99999")]
        [Column("CHECKLIST")]
        public int checklist { get; set; }

        /// <summary>
        /// Required also rejects empty or whitespace-only text.
        /// </summary>
        [Required]
        [MaxLength(40, ErrorMessage = "Descrição do Checklist tem que ser no máximo de 40 caracteres.")]
        [Column("DES_CHECKLIST")]
        public string desChecklist { get; set; }
    }

    #region VeiItensCheckList
    public class SelRegistroCheckListModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
     
    }
    #endregion VeiItensCheckList
}
