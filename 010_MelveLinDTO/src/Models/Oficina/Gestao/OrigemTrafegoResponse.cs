namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Pairs an int OrigemTrafego code with its DesOrigemTrafego text.
    /// </summary>
    public class OrigemTrafegoResponse
    {
        public int OrigemTrafego { get; set; }

        public string DesOrigemTrafego { get; set; }
    }
}
