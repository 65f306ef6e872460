/*
 * Holds a Cliente's DesMotivo and DtaMotivo, with the user given as both the Usuario id and the
 * Login.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class MotivoListaNegraClienteUsuarioModel
    {
        public int Cliente { get; set; }
        public string DesMotivo { get; set; }
        /// <summary>
        /// When unset, this reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime DtaMotivo { get; set; }
        public string Login { get; set; }
        public int Usuario { get; set; }
    }
}
