namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Which count round (1 to 4) of an inventory item the user may edit; at most one is set, the
    /// item's current round.
    /// </summary>
    public class PecAltContagemInventarioPermissaoEdicao
    {
        public bool ContagemEstoqueBoutique1 { get; set; }
        public bool ContagemEstoqueBoutique2 { get; set; }
        public bool ContagemEstoqueBoutique3 { get; set; }
        public bool ContagemEstoqueBoutique4 { get; set; }
    }
}
