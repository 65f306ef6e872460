/*
 * Extends the checklist key with the entry's content: the Checklist id, a required Status, the
 * descriptions, the Observacao, the Usuario who answered and when, and the Mecanico with service
 * start and end dates.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiPropostaCheckListModel : VeiPropostaCheckListBaseModel
    {
        public int? Checklist { get; set; }

        [Required]
        public char Status { get; set; }

        /// <summary>
        /// MaxLength limits only string length, here 40, and the two fields below allow 600 and
        /// 100; a null value passes.
        /// </summary>
        [MaxLength(40)]
        public string DesCheckListProposta { get; set; }

        [MaxLength(600)]
        public string DesCheckList { get; set; }

        [MaxLength(100)]
        public string Observacao { get; set; }

        public int? Usuario { get; set; }

        public string NomeUsuario { get; set; }

        public DateTime? DtaResposta { get; set; }

        public int? Mecanico { get; set; }
        public string NomeMecanico { get; set; }

        public DateTime? DtaInicioServ { get; set; }

        public DateTime? DtaConclusaoServ { get; set; }
    }
}
