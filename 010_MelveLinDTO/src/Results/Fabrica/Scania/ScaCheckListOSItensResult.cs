/*
 * One checklist line with four nullable char marks (Ok, MaisOuMenos, NaoOk, NaoSeAplica) and a
 * note; a mark that is not set stays null.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaCheckListOSItensResult
    {
        public int NroLinha { get; set; }
        public string Descricao { get; set; }
        public char? Ok { get; set; }
        public char? MaisOuMenos { get; set; }
        public char? NaoOk { get; set; }
        public char? NaoSeAplica { get; set; }
        public string Observacao { get; set; }
    }
}
