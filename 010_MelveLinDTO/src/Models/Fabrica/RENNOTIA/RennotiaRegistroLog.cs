using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// One entry of the Portal de Clientes integration log (RENNOTIA_PORTAL_CLIENTES_LOG), kept in
    /// a list while an OS is processed and written with RennotiaPortalClientesLogModulo.GravaLog.
    /// The coded fields hold the MensagemDirecao, MensagemStatus and MensagemTipo values.
    /// </summary>
    public class RennotiaRegistroLog
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Sucesso { get; set; }
        public DateTime DtaLog { get; set; }
        public string LogDescricao { get; set; }
        public int Canonico { get; set; }
        public int MensagemDirecao { get; set; }
        public int MensagemStatus { get; set; }
        public int MensagemTipo { get; set; }
        public string Stacktrace { get; set; }
        public string InnerException { get; set; }
        public string MessageException { get; set; }
        public string JsonRequest { get; set; }
        public string JsonResponse { get; set; }
    }
}
