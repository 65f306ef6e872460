using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One questionnaire answered by the customer (CAC_RESPOSTA with its CAC_QUESTIONARIO
    /// description), for the customer's history.
    /// </summary>
    public class ReturnMostraQuestionarios
    {
        public long Questionario { get; set; }
        public string DesQuestionario { get; set; }
        public DateTime? DtaResposta { get; set; }
        public int Cliente { get; set; }
        public int Usuario { get; set; }
        public long Resposta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
