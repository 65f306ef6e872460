namespace MelveLin.DTO.Models.CRM
{
    // Model para teste da url do serviço 
    public class TestaUrlServicoModel
    {
        /// <summary>
        /// Scopes the test to one company and branch.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Address to be tested. No format or length rule is declared on it.
        /// </summary>
        public string UrlServico { get; set; }
    }
}
