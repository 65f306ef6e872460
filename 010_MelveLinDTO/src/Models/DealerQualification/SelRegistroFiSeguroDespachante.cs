namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Filter of the return-type picker (insurance / dispatcher) of one company.
    /// </summary>
    public class SelRegistroFiSeguroDespachante
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
