namespace MelveLin.DTO.Models.CRM
{
    public class CacConsultaRespostaQuestionarioResquest
    {
        public int Empresa { get; set; }
        public int? Questionario { get; set; }
        public int? Cliente { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        /// <summary>'S' (as its char code) keeps only answers with a reason; anything else only those without.</summary>
        public int? ClientesComMotivo { get; set; }
    }
}
