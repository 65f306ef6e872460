/*
 * Import layout settings: start and end integers for the part code, quantity and value, a
 * ValorUtilizar choice, default directory and extension, a LinhasCabecalho count, an identifier
 * for part records, and a LayoutImportacaoSelrozo flag.
 */
using MelveLin.DTO.Models.Compartilhados;

namespace MelveLin.DTO.Models.Geral
{
    public class PecParametroIceModel : PecParametroIceBaseModel
    {
        public int CodigoPecaInicio { get; set; }
        public int QuantidadeInicio { get; set; }
        public int ValorInicio { get; set; }
        public bool LayoutImportacaoSelrozo { get; set; }
        public int CodigoPecaFim { get; set; }
        public int QuantidadeFim { get; set; }
        public int ValorFim { get; set; }
        public char ValorUtilizar { get; set; }
        public string DiretorioPadrao { get; set; }
        public string IdentificadorRegistroPecas { get; set; }
        public int LinhasCabecalho { get; set; }
        public string ExtensaoPadrao { get; set; }
    }
}
