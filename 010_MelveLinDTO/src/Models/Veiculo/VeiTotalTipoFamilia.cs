/*
 * Holds a count per vehicle family, matching the six flags of VeiListaVerificacaoTipoFamilia.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiTotalTipoFamilia
    {
        public int QtdeAutomoveis { get; set; }
        public int QtdeCaminhoes { get; set; }
        public int QtdeMotos { get; set; }
        public int QtdeMaquinas { get; set; }
        public int QtdeTratores { get; set; }
        public int QtdeOnibus { get; set; }
    }
}
