/*
 * Full brand record: marca and nomeMarca, an Inativa flag, LogoMarca, Sistematica, and codes for
 * several other systems, some strings and some ints. Integer codes read zero when unset.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerMarcaModel
    {
        public string marca { get; set; }
        public string nomeMarca { get; set; }
        public string CdMarcaRimDrabetix { get; set; }
        public int CodMarcaRalretor { get; set; }
        public int CodigoAbrac { get; set; }
        public int CodigoEstoqueveicMmc { get; set; }
        public int IdMarcaH3s { get; set; }
        public string Inativa { get; set; }
        public string LogoMarca { get; set; }
        public string MarcaSiga { get; set; }
        public string MarcaWebmotors { get; set; }
        public string Sistematica { get; set; }
    }
}
