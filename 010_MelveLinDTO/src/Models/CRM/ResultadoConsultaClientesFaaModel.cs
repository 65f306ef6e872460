namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One customer search hit: Cliente code with Nome, Endereco and Municipio text.
    /// </summary>
    public class ResultadoConsultaClientesFaaModel
    {
        public int Cliente { get; set; }
        public string Endereco { get; set; }
        public string Municipio { get; set; }
        public string Nome { get; set; }
    }
}
