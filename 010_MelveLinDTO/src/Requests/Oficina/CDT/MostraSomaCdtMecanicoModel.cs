namespace MelveLin.DTO.Requests.Oficina.CDT
{
    /// <summary>
    /// Three double totals, TotalReal, TotalTpr and TotalCobrado, each 0 when unset.
    /// </summary>
    public class MostraSomaCdtMecanicoModel
    {
        public double TotalReal { get; set; }

        public double TotalTpr { get; set; }

        public double TotalCobrado { get; set; }
    }
}
