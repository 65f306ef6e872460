/*
 * Identifies one item by six values, Empresa, Revenda, NroOs, CodigoBac, Lancamento and Sequencia,
 * all of them integers except the text CodigoBac.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGwmSgItemBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string CodigoBac { get; set; }
        public int Lancamento { get; set; }
        public int Sequencia { get; set; }
    }
}
