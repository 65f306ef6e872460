/*
 * Describes a color registered for a company by code and description, plus several nullable
 * one-character flags and nullable integer codes that may be absent in the source data.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class GetCorModel
    {
        public int Empresa { get; set; }
        public string Cor { get; set; }
        public string DesCor { get; set; }
        public char? OcultarRegistro { get; set; }
        public string CodigoEstoqueveicMmc { get; set; }
        public int? CorDetran { get; set; }
        public int? IdIcarros { get; set; }
        public char? TipoPintura { get; set; }
        public char? CorClara { get; set; }
    }
}
