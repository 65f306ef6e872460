/*
 * Options for building a transmission. They name the company and dealer and give the date and
 * work-order ranges for each kind of data. Boolean switches select which kinds are included.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaMontaTransmissaoInformacoesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// These ranges are nullable and may be left unset.
        /// </summary>
        public DateTime? EdtDtaIniPlanilhaOs { get; set; }
        public DateTime? EdtDtaFimPlanilhaOs { get; set; }
        public int? GbxSolicitacaoGarantia { get; set; }
        public DateTime? EdtDtaIniCsi { get; set; }
        public DateTime? EdtDtaFimCsi { get; set; }
        public int? EdtOSInicial { get; set; }
        public int? EdtOsFinal { get; set; }
        public bool CkbSolGarantiaVega { get; set; }
        /// <summary>
        /// The warranty-request and closed-work-order ranges are non-nullable, so an unsent date
        /// reads as DateTime.MinValue.
        /// </summary>
        public DateTime EdtDtaIniSolGarantia { get; set; }
        public DateTime EdtDtaFimSolGarantia { get; set; }
        public DateTime EdtDtaIniEncOsSolGarantia { get; set; }
        public DateTime EdtDtaFimEncOsSolGarantia { get; set; }
        public string EdtAutorizacao { get; set; }
        /// <summary>
        /// Each switch defaults to false when not sent.
        /// </summary>
        public bool CkbCupomRevisao { get; set; }
        public bool CkbCsi { get; set; }
        public bool CkbPecasOnLine { get; set; }
        public bool CkbSolGarantia { get; set; }
        public bool CkRecompra { get; set; }
        public bool CkbPlanilhaOs { get; set; }
        public bool CkbPlanilhaOsVans { get; set; }
    }
}
