/*
 * Record returned for that request. ScLinha is an int here although the request sends it as text,
 * Conjunto is a single char that defaults to '\0', and prices are decimals.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ObterRegistroSgGmcResponseModel
    {
        public int QuantidadeDefeituosa { get; set; }
        public int ScLinha { get; set; }
        public int ItemEstoque { get; set; }
        public int NroOs { get; set; }
        public char Conjunto { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public string Transacao { get; set; }
        public string NumeroDn { get; set; }
        public int Lancamento { get; set; }
    }
}
