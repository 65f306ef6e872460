/*
 * Defines bands: each row gives a classe or subClasse with the start and end of its demand or
 * frequency range.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{   
    public class ToyPlanilhaPecasEstoqueDemandaModel 
    {
        public string classe { get; set; }
        public double demandaIni { get; set; }
        public double demandaFim { get; set; }
    }
    
    public class ToyPlanilhaPecasEstoqueFrequenciaModel 
    {
        public int subClasse { get; set; }
        public double frequenciaIni { get; set; }
        public double frequenciaFim { get; set; }
    }
}
