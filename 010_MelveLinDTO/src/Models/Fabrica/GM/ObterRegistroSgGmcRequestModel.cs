/*
 * Identifies one record by Empresa, Revenda, NroOs, ScLinha, Lancamento and NumeroDn, with ScLinha
 * and NumeroDn sent as text.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ObterRegistroSgGmcRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string ScLinha { get; set; }
        public int Lancamento { get; set; }
        public string NumeroDn { get; set; }
    }
}
