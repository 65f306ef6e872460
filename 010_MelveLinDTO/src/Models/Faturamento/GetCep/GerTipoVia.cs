/*
 * Pairs a TipoVia code with DesTipoVia and an int Cod_OPV that reads 0 until set.
 */
namespace MelveLin.DTO.Models.Faturamento.GetCep
{
    public class GerTipoVia
    {
        public string TipoVia { get; set; }
        public string DesTipoVia { get; set; }
        public int Cod_OPV { get; set; }
    }
}
