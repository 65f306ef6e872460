namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Holds twelve bool flags, one for each named field or button. As bools they all start false,
    /// so any flag the producer does not set reads false.
    /// </summary>
    public class OfiPecaDefeituosaInicializaTelaModel
    {
        public bool EdtNF { get; set; }
        public bool EdtDtaNotaFiscal { get; set; }
        public bool EdtNumRemessaAntecipada { get; set; }
        public bool DbEdtChave { get; set; }
        public bool NavManutencao { get; set; }
        public bool EdtNroSG { get; set; }
        public bool EdtConjunto { get; set; }
        public bool EdtDescricao { get; set; }
        public bool EdtQtde { get; set; }
        public bool EdtValor { get; set; }
        public bool EdtValorIPI { get; set; }
        public bool BtnProcuraItem { get; set; }
    }
}
