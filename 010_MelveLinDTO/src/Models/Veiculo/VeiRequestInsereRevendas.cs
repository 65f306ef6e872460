namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Replaces the dealership list of a bonus. ListaRevendas is comma-separated; of each item only
    /// the first ';'-separated field (the dealership code) is used.
    /// </summary>
    public class VeiRequestInsereRevendas
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string ListaRevendas { get; set; }
    }
}
