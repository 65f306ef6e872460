/*
 * Plain holder pairing Empresa, Revenda and NroOS with a NroLancamento and LabourId; it carries no
 * validation.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaServicoOSModel
{
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NroOS { get; set; }
        public int NroLancamento { get; set; }
        public string LabourId { get; set; }
}
