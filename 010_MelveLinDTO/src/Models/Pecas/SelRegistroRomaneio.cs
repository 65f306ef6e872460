using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Filter of the selection of the packing lists of one contact; Selecionados (from the base)
    /// holds the keys already chosen.
    /// </summary>
    public class SelRegistroRomaneio : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
