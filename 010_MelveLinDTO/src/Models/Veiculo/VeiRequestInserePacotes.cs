namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Replaces the package list of a bonus. ListaPacotes is comma-separated; of each item only the
    /// first ';'-separated field (the package code) is used.
    /// </summary>
    public class VeiRequestInserePacotes
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string ListaPacotes { get; set; }
    }
}
