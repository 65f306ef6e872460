namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// CAC_PARAMETRO settings read by the management summary (ResumoGeral): the contact-form codes
    /// (phone, in person, web) and the traffic origins of leads and of the workshop, each a comma
    /// list of codes that the summary SQL puts into IN (...) clauses.
    /// </summary>
    public class ParametrosCAC
    {
        public string RseFormatel { get; set; }

        public string RseFormapre { get; set; }

        public string RseFormaWeb { get; set; }

        public string RseOrigemLead { get; set; }

        public string RseOrigemOficina { get; set; }

        public string UsuarioResgate { get; set; }
    }
}
