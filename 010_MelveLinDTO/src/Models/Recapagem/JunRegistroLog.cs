using System;

namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// One entry of the retreading integration log (JUN_LOG), kept in a list while a record is
    /// processed and written after it. The property names are the SQL parameter names.
    /// </summary>
    public class JunRegistroLog
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// "S" when the step succeeded, "N" when it failed.
        /// </summary>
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
