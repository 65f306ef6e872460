namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Access channel selection request; Empresa is optional and Selecionados is text.
    /// </summary>
    public class SelRegistroCacCanalAcessoRequest
    {
        public int? Empresa { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
