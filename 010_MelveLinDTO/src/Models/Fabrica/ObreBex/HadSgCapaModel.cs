namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgCapaModel : HadSgCapaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public DateTime DtaConclusao { get; set; }
        public DateTime DtaInicio { get; set; }
        public int NumeroSolicitacao { get; set; }
        public string Processada { get; set; }
        public string UltimoLancamento { get; set; }
    }
}
