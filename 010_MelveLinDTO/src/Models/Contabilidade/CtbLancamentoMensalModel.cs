namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Monthly posting entry for a Dia, with Empresa, Revenda and LancamentoMensal text.
    /// </summary>
    public class CtbLancamentoMensalModel
    {
        public int Dia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string LancamentoMensal { get; set; }
    }
}
