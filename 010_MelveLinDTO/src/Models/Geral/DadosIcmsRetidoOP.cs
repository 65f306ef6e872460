namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// ICMS retido da operação própria (SAC-6513): base e valor do ICMS retido calculados sobre
    /// a base da operação própria.
    /// </summary>
    public class DadosIcmsRetidoOP
    {
        public double BaseIcmsRetido { get; set; }
        public double ValorIcmsRetido { get; set; }
    }
}
