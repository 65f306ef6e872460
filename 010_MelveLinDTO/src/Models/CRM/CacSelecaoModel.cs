/*
 * Extends the four-part key with the values of one record.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSelecaoModel : CacSelecaoBaseModel
    {
        public string DesSelecao { get; set; }
        /// <summary>
        /// The char flags are not nullable, so unset ones read '\0' rather than null.
        /// </summary>
        public char TipoSelecao { get; set; }
        public DateTime DtaSelecao { get; set; }
        public char CartaEnviada { get; set; }
        public char EmailEnviado { get; set; }
        public int Usuario { get; set; }
        public char PossibilidadeSms { get; set; }
    }
}
