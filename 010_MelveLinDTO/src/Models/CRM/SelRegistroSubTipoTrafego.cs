namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Traffic sub-type selection request; OrigemTrafegoSelecionadas carries the chosen origins as
    /// one string, alongside this list's own Selecionados.
    /// </summary>
    public class SelRegistroSubTipoTrafego
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string OrigemTrafegoSelecionadas { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
