/*
 * Request parameters made of a model year, a nullable one-character Edicao, the contact's company,
 * a model code and a code string.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RequestCodigoDescricao
    {
        public int AnoMod { get; set; }
        public char? Edicao { get; set; }
        public int EmpresaContato { get; set; }
        public string CodModelo { get; set; }
        public string Codigo { get; set; }
    }
}
