/*
 * Carries a narrower view of the NFe parameters: the paired Pro and Hom service endpoints, the
 * version string, the sync type and an int NfeTipoSvc. No member is required, so an empty instance
 * passes validation. Each endpoint is limited to 400 characters and Versao to 10, the same limits
 * that ConsultaParametrosNfeModel uses.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaParametrosNfeWsModel
    {
        [MaxLength(400)]
        public string? ProNferecepcao { get; set; }
        [MaxLength(400)]
        public string? ProNferetrecepcao { get; set; }
        [MaxLength(400)]
        public string? ProNfecancelamento { get; set; }
        [MaxLength(400)]
        public string? ProNfeinutilizacao { get; set; }
        [MaxLength(400)]
        public string? ProNfeconsultaprotocolo { get; set; }
        [MaxLength(400)]
        public string? ProNfestatusservico { get; set; }
        [MaxLength(400)]
        public string? ProNfeevento { get; set; }
        [MaxLength(400)]
        public string? ProCartaCorrecao { get; set; }
        [MaxLength(400)]
        public string? HomNferecepcao { get; set; }
        [MaxLength(400)]
        public string? HomNferetrecepcao { get; set; }
        [MaxLength(400)]
        public string? HomNfecancelamento { get; set; }
        [MaxLength(400)]
        public string? HomNfeinutilizacao { get; set; }
        [MaxLength(400)]
        public string? HomNfeconsultaprotocolo { get; set; }
        [MaxLength(400)]
        public string? HomNfestatusservico { get; set; }
        [MaxLength(400)]
        public string? HomNfeevento { get; set; }
        [MaxLength(400)]
        public string? HomCartaCorrecao { get; set; }
        [MaxLength(10)]
        public string? Versao { get; set; }
        public char? TipoSincronia { get; set; }
        /// <summary>
        /// NfeTipoSvc exists only in this model, not in the full parameter model.
        /// </summary>
        public int? NfeTipoSvc { get; set; }
    }
}
