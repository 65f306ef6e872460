namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Replaces the option list (or the excluded-option list) of a bonus for a model. ListaOpcionais
    /// is comma-separated; of each item only the first ';'-separated field (the option code) is used.
    /// </summary>
    public class VeiRequestInsereOpcionais
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Modelo { get; set; }
        public string ListaOpcionais { get; set; }
    }
}
