namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    /// <summary>
    /// The model whose build/model year and fuel the negotiation screen reads.
    /// </summary>
    public class DadosModeloNegociado
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
    }
}
