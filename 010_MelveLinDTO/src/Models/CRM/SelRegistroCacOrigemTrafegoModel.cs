namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Traffic origin selection request, with a MultiplaEscolha flag and the Selecionados items as
    /// one string.
    /// </summary>
    public class SelRegistroCacOrigemTrafegoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
