/*
 * Carries three plain ints and two nullable ints; the nullable ones stay null when the caller
 * omits them.
 */
namespace MelveLin.DTO.Requests.Geral
{
    public class AtualizarUsuarioRomaneioRequest
    {
        public int Usuario { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int? RomaneioFerramenta { get; set; }
        public int? RomaneioPecas { get; set; }
    }
}
