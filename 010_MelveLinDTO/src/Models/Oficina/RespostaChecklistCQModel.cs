/*
 * Checklist answer response: an order-closed flag, two permission booleans and the stored
 * checklist entry.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina
{
    public class RespostaChecklistCQModel
    {
        public char OsEncerrada { get; set; }
        public bool PermiteOsEncerrada { get; set; }
        public bool PermiteAlterar { get; set; }
        public ChecklistCQModel Checklist { get; set; }
    }

    public class ChecklistCQModel
    {
        public DateTime? DtaRealizacao { get; set; }
        public char? Situacao { get; set; }
        public string Observacao { get; set; }
        public char? AjusteFeito { get; set; }
        public string UsuarioCQ { get; set; }
        /// <summary>
        /// JsonIgnore drops the numeric user id from Newtonsoft output, while the UsuarioCQ string
        /// is still sent.
        /// </summary>
        [JsonIgnore]
        public int? UsuarioID { get; set; }
        /// <summary>
        /// Nullable, so an entry can have no rework reason or mechanic.
        /// </summary>
        public int? MotivoRetrabalho { get; set; }
        public int? Mecanico { get; set; }
    }
}
