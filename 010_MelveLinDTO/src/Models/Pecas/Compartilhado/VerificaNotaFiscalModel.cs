namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Identifies a referenced nota fiscal by number, series, transaction, counter or
    /// ChaveAcessoNfe, all of them optional. It is scoped by Empresa and Revenda and carries an
    /// AjusteEstorno char.
    /// </summary>
    public class VerificaNotaFiscalModel
    {
        public long? NumeroReferenciada { get; set; }
        public string SerieReferenciada { get; set; }
        public string TransReferenciada { get; set; }
        public int? ContadorReferenciada { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char AjusteEstorno { get; set; }
        public string ChaveAcessoNfe { get; set; }
    }
}
