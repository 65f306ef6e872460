namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// Local brand (GER_MARCA) with its catalogue link (FRA_MARCA).
    /// </summary>
    public class FraMarcaVinculada
    {
        public string MarcaCod { get; set; }
        public string MarcaNome { get; set; }
        public int IdFraMarca { get; set; }
        public string FraMarcaId { get; set; }
        public string FraMarcaNome { get; set; }
    }
}
