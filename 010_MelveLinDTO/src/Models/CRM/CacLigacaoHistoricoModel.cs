/*
 * Extends the four-part key with the data of one record.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacLigacaoHistoricoModel : CacLigacaoHistoricoBaseModel
    {
        public string ArquivoGravacao { get; set; }
        public string CausaLiberacao { get; set; }
        /// <summary>
        /// A string here, unlike the int CentralTelefonica of CacLigacaoCentralBaseModel.
        /// </summary>
        public string CentralTelefonica { get; set; }
        public string Contato { get; set; }
        public string DispositivoAcao { get; set; }
        public string DispositivoAssociado { get; set; }
        public string DispositivoOnhook { get; set; }
        /// <summary>
        /// Both times are non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DtaHoraFinal { get; set; }
        public DateTime DtaHoraInicial { get; set; }
        public string EntSai { get; set; }
        public string FalhasXml { get; set; }
        public int Id { get; set; }
        public string Mensagem { get; set; }
    }
}
