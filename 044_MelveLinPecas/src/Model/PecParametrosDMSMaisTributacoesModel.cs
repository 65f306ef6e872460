/*
 * Plain data carrier holding only an Empresa and Revenda pair, with no behavior.
 */
namespace MelveLin.Pecas.Model
{
    public class PecParametrosDMSMaisTributacoesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
