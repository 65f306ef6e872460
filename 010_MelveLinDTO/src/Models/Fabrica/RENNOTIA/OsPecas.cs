namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Describes one part line. QtdOs and Quantidade are double while ValUnitario is decimal, so
    /// multiplying them needs an explicit conversion.
    /// </summary>
    public class OsPecas
    {
        public string DesItemEstoque { get; set; }
        public int Empresa { get; set; }
        public string ItemEdicao { get; set; }
        public int ItemEstoque { get; set; }
        public double QtdOs { get; set; }
        public double Quantidade { get; set; }
        public int Revenda { get; set; }
        public decimal ValUnitario { get; set; }
    }
}
