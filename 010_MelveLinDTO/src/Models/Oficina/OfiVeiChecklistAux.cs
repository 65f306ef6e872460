/*
 * Pairs a ListaVerificacao code and description with a Checklist item code and its description of
 * up to 600 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiVeiChecklistAux
    {
        [Required][Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int ListaVerificacao { get; set; }
        [Required] [MaxLength(40)] public string DesListaVerificacao { get; set; }
        /// <summary>
        /// Ordem is the only optional field, and null leaves the position unspecified.
        /// </summary>
        public int? Ordem { get; set; }
        [Required] [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Checklist { get; set; }
        [Required] [MaxLength(600)] public string DesCheckList { get; set; }
    }
}
