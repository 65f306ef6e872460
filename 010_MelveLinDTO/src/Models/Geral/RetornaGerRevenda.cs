/*
 * Two single-char flags and a UF string. Unset chars read as '\0'.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RetornaGerRevenda
    {
        public char UsaPerAcrescimoPartilha { get; set; }
        public char FormaCalcImpostosNT2015 { get; set; }
        public string Uf { get; set; }
    }
}
