/*
 * Adds an integer cliente code to the members inherited from BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteContatoSelRegistro : BuscaSelRegistro
    {
        public int cliente { get; set; }
    }
}
