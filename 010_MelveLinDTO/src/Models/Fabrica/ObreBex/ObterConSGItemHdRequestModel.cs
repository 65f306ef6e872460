/*
 * Filters by Empresa, Revenda and NroOs; Lancamento is passed as a string, not an int.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class ObterConSGItemHdRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string Lancamento { get; set; }
    }
}
