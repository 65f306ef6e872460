namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Service type selection request: MultiplaEscolha flag, Selecionados text, Empresa code.
    /// </summary>
    public class SelRegistroCacTipoAtendimentoRequest
    {
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
        public int Empresa { get; set; }
    }
}
