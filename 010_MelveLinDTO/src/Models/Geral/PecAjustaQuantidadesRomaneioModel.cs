/*
 * Request to adjust romaneio quantities: the ListaRomaneio object, the ItensParaAjuste list (null
 * unless set) and Empresa.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Geral
{
    public class PecAjustaQuantidadesRomaneioModel
    {
        public PecTipoRomaneioModel ListaRomaneio { get; set; }
        public List<PecAjustaQuantidadeItensRomaneioModel> ItensParaAjuste { get; set; }
        public int Empresa { get; set; }
    }
}
