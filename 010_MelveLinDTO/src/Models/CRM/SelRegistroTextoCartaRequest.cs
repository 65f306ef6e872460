namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Letter text selection request: Empresa, MultiplaEscolha flag and Selecionados string.
    /// </summary>
    public class SelRegistroTextoCartaRequest
    {
        public int Empresa { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
