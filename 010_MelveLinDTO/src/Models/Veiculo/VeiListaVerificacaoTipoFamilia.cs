/*
 * Holds one S or N flag per vehicle family, in the same six families counted by
 * VeiTotalTipoFamilia. Each flag starts as 'N', so a new instance marks no family and already
 * passes every pattern check; any other character fails.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiListaVerificacaoTipoFamilia
    {
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim / N -> Não")]
        public char Automoveis { get; set; } = 'N';
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim / N -> Não")]
        public char Caminhoes { get; set; } = 'N';
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim / N -> Não")]
        public char Motos { get; set; } = 'N';
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim / N -> Não")]
        public char Maquinas { get; set; } = 'N';
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim / N -> Não")]
        public char Tratores { get; set; } = 'N';
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim / N -> Não")]
        public char Onibus { get; set; } = 'N';
}
}
