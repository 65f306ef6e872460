/*
 * Extends PecParametrosDMSModel with an integer price selector and three boolean flags, adding no
 * logic of its own.
 */
namespace MelveLin.Pecas.Model
{
    public class PecParametrosDMSPrecoModel : PecParametrosDMSModel
    {
        public int PrecoAConsiderar { get; set; }
        public bool exibeRentabilidade { get; set; }
        public bool ColunaDrtRennotiaVisible { get; set; }
        public bool ColunaOficinaAlocacaoAtendimento { get; set; }
    }
}
